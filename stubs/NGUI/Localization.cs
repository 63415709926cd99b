// Stand-in for NGUI's Localization: texts from the "Localization" resource (CSV, a column per language).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	/// <summary>The current language; one the file lacks reads the first language column.</summary>
	public static string language = "English";
	static List<string> m_languages;
	static Dictionary<string, List<string>> m_texts;

	/// <summary>The key's text in the current language, the key itself when missing.</summary>
	public static string Get(string p_key)
	{
		if (m_texts == null)
			Load();
		List<string> l_row;
		if (!m_texts.TryGetValue(p_key, out l_row))
			return p_key;
		int l_column = Mathf.Max(1, m_languages.IndexOf(language));
		return l_column < l_row.Count ? l_row[l_column] : p_key;
	}

	static void Load()
	{
		m_texts = new Dictionary<string, List<string>>();
		m_languages = new List<string>();
		TextAsset l_asset = (TextAsset)Resources.Load("Localization", typeof(TextAsset));
		if (l_asset == null)
			return;
		foreach (string l_line in l_asset.text.Replace("\r", "").Split('\n'))
		{
			if (l_line.Length == 0)
				continue;
			List<string> l_fields = Split(l_line);
			if (m_languages.Count == 0)
				m_languages = l_fields;
			else
				m_texts[l_fields[0]] = l_fields;
		}
	}

	static List<string> Split(string p_line)
	{
		List<string> l_fields = new List<string>();
		StringBuilder l_field = new StringBuilder();
		bool l_quoted = false;
		for (int i = 0; i < p_line.Length; i++)
		{
			char c = p_line[i];
			if (l_quoted && c == '"' && i + 1 < p_line.Length && p_line[i + 1] == '"')
			{
				l_field.Append(c);
				i++;
			}
			else if (c == '"')
				l_quoted = !l_quoted;
			else if (c == ',' && !l_quoted)
			{
				l_fields.Add(l_field.ToString().Replace("\\n", "\n"));
				l_field.Clear();
			}
			else
				l_field.Append(c);
		}
		l_fields.Add(l_field.ToString().Replace("\\n", "\n"));
		return l_fields;
	}
}
