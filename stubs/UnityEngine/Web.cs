// Stand-in for Unity's WWW: a real HTTP request (HttpClient), sent and awaited in the constructor; file:// URLs read from disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	/// <summary>GET, or POST when postData is given; http URLs go through the proxy in env http_proxy/HTTP_PROXY when set.</summary>
	public class WWW
	{
		static Dictionary<string, HttpClient> m_clients = new Dictionary<string, HttpClient>();

		public string url;
		public string error;
		public byte[] bytes = new byte[0];
		public bool isDone;

		public WWW(string p_url) : this(p_url, null, null) { }
		public WWW(string p_url, byte[] p_postData, Dictionary<string, string> p_headers)
		{
			url = p_url;
			try
			{
				if (p_url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) bytes = File.ReadAllBytes(new Uri(p_url).LocalPath);
				else Send(p_postData, p_headers);
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			// The request is sent and awaited inside the constructor, so isDone is already true on
			// return. Unity's WWW finishes in the background while a coroutine yields on it.
			isDone = true;
		}

		void Send(byte[] p_postData, Dictionary<string, string> p_headers)
		{
			HttpRequestMessage request = new HttpRequestMessage(p_postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (p_postData != null) request.Content = new ByteArrayContent(p_postData);
			if (p_headers != null)
				foreach (KeyValuePair<string, string> h in p_headers)
					if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null) request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
			HttpResponseMessage response = Client(request.RequestUri).Send(request);
			bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
			if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
		}

		static HttpClient Client(Uri p_uri)
		{
			string proxy = p_uri.Scheme == "http" ? Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY") ?? "" : "";
			HttpClient client;
			if (!m_clients.TryGetValue(proxy, out client))
			{
				HttpClientHandler handler = new HttpClientHandler { UseProxy = proxy != "" };
				if (proxy != "") handler.Proxy = new WebProxy(proxy);
				client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) };
				m_clients[proxy] = client;
			}
			return client;
		}

		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(bytes);
				return t;
			}
		}
	}
}
