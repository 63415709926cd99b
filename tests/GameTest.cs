using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: each starts with an empty scene, its own PlayerPrefs file, game service file
/// and data folder, and the game's and stand-ins' static state as it was when the first test began;
/// the scenes are those the host builds, and the game service answers through http_proxy.
/// </summary>
public abstract class GameTest : IDisposable
{
	static Dictionary<FieldInfo, object> m_snapshot;
	readonly string m_folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("GAMESERVICE_PATH", Path.Combine(m_folder, "gameservice.json"));
		if (m_snapshot == null)
		{
			Environment.SetEnvironmentVariable("http_proxy", GameService.Start());
			m_snapshot = new Dictionary<FieldInfo, object>();
			foreach (FieldInfo l_field in StaticFields())
				m_snapshot[l_field] = Copy(l_field.GetValue(null));
		}
		foreach (KeyValuePair<FieldInfo, object> l_entry in m_snapshot)
			Restore(l_entry.Key, l_entry.Value);
		Unibiller.Reset();
		GoogleMobileAd.Reset();
		Facebook.FB.Reset();
		GoogleAnalytics.Reset();
		GameService.Reset();
		Player.Reset();
		Player.Quiet = true;
		Directory.CreateDirectory(m_folder);
		Player.PrefsPath = Path.Combine(m_folder, "prefs.json");
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Path.Combine(m_folder, "data"));
		Scenes.RegisterAll();
	}

	public void Dispose()
	{
		Player.Reset();
		Directory.Delete(m_folder, true);
	}

	static IEnumerable<FieldInfo> StaticFields()
	{
		foreach (Assembly l_assembly in new Assembly[] { typeof(GameManagerScript).Assembly, typeof(Player).Assembly })
			foreach (Type l_type in l_assembly.GetTypes())
				if (!l_type.ContainsGenericParameters)
					foreach (FieldInfo l_field in l_type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!l_field.IsLiteral)
							yield return l_field;
	}

	/// <summary>A list or dictionary is kept with a copy of its items, refilled in place.</summary>
	static object Copy(object p_value)
	{
		if (p_value is IList && !(p_value is Array))
			return new KeyValuePair<object, ArrayList>(p_value, new ArrayList((IList)p_value));
		if (p_value is IDictionary)
			return new KeyValuePair<object, ArrayList>(p_value, new ArrayList((IDictionary)p_value));
		return p_value;
	}

	static void Restore(FieldInfo p_field, object p_saved)
	{
		object l_value = p_saved;
		if (p_saved is KeyValuePair<object, ArrayList>)
		{
			KeyValuePair<object, ArrayList> l_saved = (KeyValuePair<object, ArrayList>)p_saved;
			l_value = l_saved.Key;
			if (l_value is IList)
			{
				((IList)l_value).Clear();
				foreach (object l_item in l_saved.Value)
					((IList)l_value).Add(l_item);
			}
			else
			{
				((IDictionary)l_value).Clear();
				foreach (DictionaryEntry l_item in l_saved.Value)
					((IDictionary)l_value)[l_item.Key] = l_item.Value;
			}
		}
		if (!p_field.IsInitOnly)
			p_field.SetValue(null, l_value);
	}

	protected void Load(string p_scene) { Player.LoadScene(p_scene); }
	protected void Run(float p_seconds) { Player.Run(p_seconds); }
	protected void Press(string p_path, string p_method, int? p_arg = null) { Commands.Press(p_path, p_method, p_arg); }
	protected void Tap(string p_path) { Commands.Tap(p_path); }
	/// <summary>The active object of that name or path, null when there is none.</summary>
	protected GameObject Find(string p_path) { return GameObject.Find(p_path); }
	protected string ScreenText { get { return Commands.ScreenText(); } }
}
