// Stand-in for the Google Mobile Ads plugin: banners and interstitials that "load" a moment later and only print.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ad calls run on Player.Schedule: a created banner shows itself LOAD_DELAY seconds later if
/// ShowOnLoad is set, and LoadInterstitialAd sends "on_interstitial_ad_loaded" to the listeners on
/// controller after the same delay; ShowInterstitialAd only counts.
/// </summary>
public enum GADBannerSize
{
	SMART_BANNER
}

public class GoogleMobileAdBanner
{
	public bool ShowOnLoad = true;
	public bool IsVisible;

	public void Show()
	{
		Debug.Log("Ads: banner shown");
		IsVisible = true;
	}

	public void Hide()
	{
		Debug.Log("Ads: banner hidden");
		IsVisible = false;
	}
}

public class GoogleMobileAdController
{
	Dictionary<string, List<Action>> m_listeners = new Dictionary<string, List<Action>>();

	public void addEventListener(string p_event, Action p_listener)
	{
		if (!m_listeners.ContainsKey(p_event))
			m_listeners[p_event] = new List<Action>();
		m_listeners[p_event].Add(p_listener);
	}

	public void dispatch(string p_event)
	{
		Debug.Log("Ads: " + p_event);
		if (m_listeners.ContainsKey(p_event))
			foreach (Action l_listener in new List<Action>(m_listeners[p_event]))
				l_listener();
	}
}

public static class GoogleMobileAd
{
	const float LOAD_DELAY = 1f;

	public static GoogleMobileAdController controller = new GoogleMobileAdController();
	/// <summary>For tests: every banner created, the interstitials shown.</summary>
	public static List<GoogleMobileAdBanner> Banners = new List<GoogleMobileAdBanner>();
	public static int InterstitialsShown;

	/// <summary>The banner loads a moment later and shows itself then if ShowOnLoad.</summary>
	public static GoogleMobileAdBanner CreateAdBanner(TextAnchor p_anchor, GADBannerSize p_size)
	{
		Debug.Log("Ads: banner created (" + p_anchor + ", " + p_size + ")");
		GoogleMobileAdBanner l_banner = new GoogleMobileAdBanner();
		Banners.Add(l_banner);
		Player.Schedule(LOAD_DELAY, delegate
		{
			Debug.Log("Ads: banner loaded");
			if (l_banner.ShowOnLoad)
				l_banner.Show();
		});
		return l_banner;
	}

	public static void LoadInterstitialAd()
	{
		Debug.Log("Ads: loading an interstitial");
		Player.Schedule(LOAD_DELAY, delegate { controller.dispatch("on_interstitial_ad_loaded"); });
	}

	public static void ShowInterstitialAd()
	{
		InterstitialsShown++;
		Debug.Log("Ads: interstitial shown");
	}

	public static void AddTestDevice(string p_deviceId)
	{
		Debug.Log("Ads: test device " + p_deviceId);
	}

	/// <summary>For tests: no listeners, banners or interstitials.</summary>
	public static void Reset()
	{
		controller = new GoogleMobileAdController();
		Banners.Clear();
		InterstitialsShown = 0;
	}
}
