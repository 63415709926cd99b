// Stand-in for the game's score web service: a loopback HTTP/1.1 server, reached by pointing http_proxy at it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using Facebook.MiniJSON;

public static class GameService
{
	static readonly object m_lock = new object();
	static string m_url;
	static string m_path;
	static Dictionary<string, List<string>> m_friends = new Dictionary<string, List<string>>();
	/// <summary>Best score by level, then by user id.</summary>
	static Dictionary<string, Dictionary<string, long>> m_scores = new Dictionary<string, Dictionary<string, long>>();

	/// <summary>Starts the listener on 127.0.0.1 once; returns its address, the http_proxy value.</summary>
	public static string Start()
	{
		lock (m_lock)
		{
			if (m_url == null)
			{
				Load();
				TcpListener l_listener = new TcpListener(IPAddress.Loopback, 0);
				l_listener.Start();
				m_url = "http://127.0.0.1:" + ((IPEndPoint)l_listener.LocalEndpoint).Port;
				Thread l_thread = new Thread(delegate () { Serve(l_listener); });
				l_thread.IsBackground = true;
				l_thread.Start();
				Console.WriteLine("GameService: listening at " + m_url);
			}
			return m_url;
		}
	}

	/// <summary>For tests: reads the users and scores again, as at a start.</summary>
	public static void Reset()
	{
		lock (m_lock)
			Load();
	}

	/// <summary>Reads the users and scores from the file: env GAMESERVICE_PATH, else ~/.gameservice.json.</summary>
	static void Load()
	{
		m_path = Environment.GetEnvironmentVariable("GAMESERVICE_PATH") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".gameservice.json");
		m_friends.Clear();
		m_scores.Clear();
		if (!File.Exists(m_path))
			return;
		JsonElement l_root = JsonSerializer.Deserialize<JsonElement>(File.ReadAllText(m_path));
		m_friends = l_root.GetProperty("friends").Deserialize<Dictionary<string, List<string>>>();
		m_scores = l_root.GetProperty("scores").Deserialize<Dictionary<string, Dictionary<string, long>>>();
	}

	static void Serve(TcpListener p_listener)
	{
		while (true)
		{
			using (TcpClient l_client = p_listener.AcceptTcpClient())
			{
				try
				{
					l_client.ReceiveTimeout = 5000;
					Handle(l_client.GetStream());
				}
				catch (Exception e)
				{
					Console.WriteLine("GameService: " + e.Message);
				}
			}
		}
	}

	static void Handle(NetworkStream p_stream)
	{
		StringBuilder l_head = new StringBuilder();
		while (!l_head.ToString().EndsWith("\r\n\r\n"))
		{
			int l_byte = p_stream.ReadByte();
			if (l_byte < 0)
				return;
			l_head.Append((char)l_byte);
		}
		string[] l_lines = l_head.ToString().Split("\r\n");
		Dictionary<string, string> l_headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		for (int i = 1; i < l_lines.Length; i++)
		{
			int l_colon = l_lines[i].IndexOf(':');
			if (l_colon > 0)
				l_headers[l_lines[i].Substring(0, l_colon).Trim()] = l_lines[i].Substring(l_colon + 1).Trim();
		}
		string l_value;
		byte[] l_body = new byte[l_headers.TryGetValue("Content-Length", out l_value) ? int.Parse(l_value) : 0];
		p_stream.ReadExactly(l_body);
		Uri l_url = new Uri(new Uri("http://localhost"), l_lines[0].Split(' ')[1]);
		string l_api;
		l_headers.TryGetValue("api", out l_api);
		string l_answer;
		lock (m_lock)
			l_answer = Answer(l_api, l_url, Encoding.UTF8.GetString(l_body));
		Console.WriteLine("GameService: " + l_api + " -> " + (l_answer ?? "400"));
		byte[] l_bytes = Encoding.UTF8.GetBytes(l_answer ?? "{\"error\":\"bad request\"}");
		string l_status = l_answer != null ? "200 OK" : "400 Bad Request";
		byte[] l_response = Encoding.ASCII.GetBytes("HTTP/1.1 " + l_status + "\r\nContent-Type: application/json\r\nContent-Length: "
			+ l_bytes.Length + "\r\nConnection: close\r\n\r\n").Concat(l_bytes).ToArray();
		p_stream.Write(l_response, 0, l_response.Length);
	}

	static void Save()
	{
		File.WriteAllText(m_path, JsonSerializer.Serialize(new { friends = m_friends, scores = m_scores }));
	}

	/// <summary>The JSON answer to the api call, null for a bad request.</summary>
	static string Answer(string p_api, Uri p_url, string p_body)
	{
		try
		{
			switch (p_api)
			{
				case "ping":
					return "{}";
				case "createUserIfNeeded":
					Dictionary<string, object> l_user = (Dictionary<string, object>)((Dictionary<string, object>)Json.Deserialize(p_body))["user"];
					m_friends[l_user["id"].ToString()] = ((List<object>)l_user["friends"]).Select(x => x.ToString()).ToList();
					Save();
					return "{}";
				case "setScore":
					Dictionary<string, object> l_score = (Dictionary<string, object>)((Dictionary<string, object>)Json.Deserialize(p_body))["score"];
					string l_level = l_score["level"].ToString();
					string l_userId = l_score["user_id"].ToString();
					long l_value = Convert.ToInt64(l_score["value"]);
					if (!m_scores.ContainsKey(l_level))
						m_scores[l_level] = new Dictionary<string, long>();
					long l_best;
					if (!m_scores[l_level].TryGetValue(l_userId, out l_best) || l_value > l_best)
						m_scores[l_level][l_userId] = l_value;
					Save();
					return "{}";
				case "getScores":
					string l_id = p_url.Query.TrimStart('?').Split('&').First(x => x.StartsWith("user_id=")).Substring(8);
					l_id = Uri.UnescapeDataString(l_id);
					List<string> l_friendIds;
					List<string> l_ids = m_friends.TryGetValue(l_id, out l_friendIds) ? new List<string>(l_friendIds) : new List<string>();
					l_ids.Add(l_id);
					Dictionary<string, object> l_levels = new Dictionary<string, object>();
					foreach (KeyValuePair<string, Dictionary<string, long>> l_entry in m_scores)
					{
						Dictionary<string, object> l_best3 = l_entry.Value.Where(x => l_ids.Contains(x.Key)).OrderByDescending(x => x.Value)
							.Take(3).ToDictionary(x => x.Key, x => (object)x.Value);
						if (l_best3.Count > 0)
							l_levels[l_entry.Key] = l_best3;
					}
					return Json.Serialize(new Dictionary<string, object> { { "scores", l_levels } });
				default:
					return null;
			}
		}
		catch (Exception e)
		{
			Console.WriteLine("GameService: bad request: " + e.Message);
			return null;
		}
	}
}
