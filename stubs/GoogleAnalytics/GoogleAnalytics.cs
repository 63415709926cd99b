// Stand-in for the Google Analytics plugin: prints each hit and keeps it in Hits.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalytics
{
	public class Hit
	{
		public string Category;
		public string Action;
		public string Label;
		public int Value;
		public string Screen;
	}

	public static GoogleAnalytics Client = new GoogleAnalytics();
	/// <summary>For tests: every hit sent, oldest first.</summary>
	public static List<Hit> Hits = new List<Hit>();

	public static void StartTracking()
	{
		Debug.Log("Analytics: tracking started");
	}

	public void SendEventHit(string p_category, string p_action, string p_label, int p_value)
	{
		Debug.Log("Analytics: event " + p_category + " / " + p_action + " / " + p_label + " / " + p_value);
		Hits.Add(new Hit { Category = p_category, Action = p_action, Label = p_label, Value = p_value });
	}

	public void SendScreenHit(string p_screen)
	{
		Debug.Log("Analytics: screen " + p_screen);
		Hits.Add(new Hit { Screen = p_screen });
	}

	/// <summary>For tests: no hits.</summary>
	public static void Reset()
	{
		Hits.Clear();
	}
}
