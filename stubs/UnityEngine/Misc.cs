// Stand-in for Unity's Input, Time, Screen, Application, PlayerPrefs, Resources, Debug and small helper types.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { Escape = 27 }

	public enum TextAnchor { LowerCenter }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>Fed by Player.PressKey/SetTouch/SetMouse for the next frame.</summary>
	public static class Input
	{
		internal static HashSet<KeyCode> m_pendingKeys = new HashSet<KeyCode>(), m_keys = new HashSet<KeyCode>();
		internal static Touch? m_fedTouch, m_touch;
		internal static bool m_wantDown, m_down, m_wasDown;
		public static Vector3 mousePosition;

		internal static void BeginFrame()
		{
			m_keys = m_pendingKeys;
			m_pendingKeys = new HashSet<KeyCode>();
			m_wasDown = m_down;
			m_down = m_wantDown;
			if (m_fedTouch.HasValue)
			{
				m_touch = m_fedTouch;
				m_fedTouch = null;
			}
		}

		internal static void EndFrame()
		{
			m_keys.Clear();
			if (!m_touch.HasValue) return;
			Touch t = m_touch.Value;
			if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) m_touch = null;
			else
			{
				t.phase = TouchPhase.Stationary;
				m_touch = t;
			}
		}

		internal static void Reset()
		{
			m_pendingKeys.Clear();
			m_keys.Clear();
			m_fedTouch = m_touch = null;
			m_wantDown = m_down = m_wasDown = false;
			mousePosition = Vector3.zero;
		}

		public static int touchCount { get { return m_touch.HasValue ? 1 : 0; } }
		/// <summary>
		/// The index is ignored and at most one touch is ever held, unlike Unity, which tracks
		/// several touches at once.
		/// </summary>
		public static Touch GetTouch(int p_index) { return m_touch.Value; }
		public static bool GetKeyDown(KeyCode p_key) { return m_keys.Contains(p_key); }
		public static bool GetMouseButton(int p_button) { return p_button == 0 && m_down; }
		public static bool GetMouseButtonUp(int p_button) { return p_button == 0 && !m_down && m_wasDown; }
	}

	public static class Time
	{
		/// <summary>
		/// Both deltaTime and smoothDeltaTime give the fixed Player.Step. In Unity, deltaTime is
		/// the measured frame time and smoothDeltaTime a smoothed average of it.
		/// </summary>
		public static float deltaTime { get { return Player.Step; } }
		public static float smoothDeltaTime { get { return Player.Step; } }
		public static float time { get { return (float)Player.m_time; } }
	}

	public static class Screen
	{
		/// <summary>
		/// These are settable fields with a fixed size of 640 by 960 in this stub. In Unity, they
		/// are read-only properties taken from the actual display.
		/// </summary>
		public static int width = 640;
		public static int height = 960;
	}

	public static class Application
	{
		/// <summary>Loads the scene at the end of the current frame.</summary>
		public static void LoadLevel(string p_name) { Player.m_pendingLevel = p_name; }
		public static void OpenURL(string p_url)
		{
			if (!Player.Quiet) Console.WriteLine("OpenURL: " + p_url);
			Player.OpenedUrls.Add(p_url);
		}
		public static void Quit() { Player.QuitRequested = true; }
		/// <summary>Env UNITY_DATA_PATH, else a folder under the temp folder; created.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "unity-data");
				Directory.CreateDirectory(path);
				return path;
			}
		}
	}

	/// <summary>Keys kept in a JSON file at Player.PrefsPath, written on every change.</summary>
	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> m_data;

		static Dictionary<string, string> Data
		{
			get
			{
				if (m_data == null)
					m_data = File.Exists(Player.PrefsPath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Player.PrefsPath)) : new Dictionary<string, string>();
				return m_data;
			}
		}

		static string Get(string p_key, char p_type)
		{
			string v;
			return Data.TryGetValue(p_key, out v) && v[0] == p_type ? v.Substring(2) : null;
		}
		static void Set(string p_key, char p_type, string p_value)
		{
			Data[p_key] = p_type + ":" + p_value;
			Save();
		}

		public static string GetString(string p_key, string p_default = "") { return Get(p_key, 's') ?? p_default; }
		public static int GetInt(string p_key, int p_default = 0) { string v = Get(p_key, 'i'); return v == null ? p_default : int.Parse(v, CultureInfo.InvariantCulture); }
		public static void SetString(string p_key, string p_value) { Set(p_key, 's', p_value); }
		public static void SetInt(string p_key, int p_value) { Set(p_key, 'i', p_value.ToString(CultureInfo.InvariantCulture)); }
		public static bool HasKey(string p_key) { return Data.ContainsKey(p_key); }
		public static void Save()
		{
			string dir = Path.GetDirectoryName(Path.GetFullPath(Player.PrefsPath));
			Directory.CreateDirectory(dir);
			File.WriteAllText(Player.PrefsPath, JsonSerializer.Serialize(Data));
		}
	}

	public class TextAsset : Object
	{
		public string text;
		public byte[] bytes;
	}

	/// <summary>Reads Resources/&lt;name&gt;.&lt;any extension&gt; beside the running program as a TextAsset.</summary>
	public static class Resources
	{
		public static Object Load(string p_name, Type p_type)
		{
			// Only text assets can be loaded in this stub, and a request for any other type gives
			// null.
			if (!p_type.IsAssignableFrom(typeof(TextAsset))) return null;
			string path = Path.Combine(AppContext.BaseDirectory, "Resources", p_name);
			string dir = Path.GetDirectoryName(path);
			if (!Directory.Exists(dir)) return null;
			string[] files = Directory.GetFiles(dir, Path.GetFileName(path) + ".*");
			if (files.Length == 0) return null;
			Array.Sort(files, StringComparer.Ordinal);
			byte[] bytes = File.ReadAllBytes(files[0]);
			TextAsset t = new TextAsset { bytes = bytes, text = File.ReadAllText(files[0]) };
			t.m_name = Path.GetFileName(p_name);
			return t;
		}
	}

	public static class Debug
	{
		public static void Log(object p_message) { Print("", p_message); }
		public static void LogError(object p_message) { Print("Error: ", p_message); }
		static void Print(string p_prefix, object p_message) { if (!Player.Quiet) Console.WriteLine(p_prefix + p_message); }
	}

	public class GUIContent
	{
		public string text;
		public GUIContent() { }
		public GUIContent(string p_text) { text = p_text; }
	}

	/// <summary>Copy puts the content's text on Player.Clipboard.</summary>
	public class TextEditor
	{
		public GUIContent content = new GUIContent();
		public void SelectAll() { }
		public void Copy() { Player.Clipboard = content.text; }
	}

	public struct LayerMask
	{
		static readonly string[] m_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "NGUI" };
		public static int NameToLayer(string p_name) { return p_name == "" ? -1 : Array.IndexOf(m_names, p_name); }
	}
}
