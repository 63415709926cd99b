/*
 * Start places the map camera once per scene load, either panning toward a just-unlocked level or
 * jumping to the last unlocked one, while the click handlers gate access by unlock progress and
 * open panels or load scenes.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The map: starts unlocked levels and the slot machine, opens the map's panels and places the
/// camera on the last unlocked level.
/// </summary>
public class LevelSelectionManagerScript : MonoBehaviour
{
	public static LevelSelectionManagerScript Instance;

	/// <summary>
	/// Indexed by level index.
	/// </summary>
	public List<GameObject> LevelButtons;
	public GameObject LoadingPanel;
	public GameObject LivesCounter;
	public GameObject AdBanner;
	public GameObject AboutPanel;
	public GameObject GoPremiumPanel;
	public GameObject BuyBerryCoinsPanel;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		LevelSelectionCameraManagerScript l_camera = Camera.main.GetComponent<LevelSelectionCameraManagerScript>();
		// A value of 0 or more marks a level unlocked since the last visit; the pan uses index
		// minus one as its start, so this path relies on a value of at least 1.
		int l_newLevel = SessionData.Current.NewLevelUnlocked;
		if(l_newLevel >= 0)
		{
			l_camera.SetTarget(LevelButtons[l_newLevel - 1].transform.position, LevelButtons[l_newLevel].transform.position);
			// Cleared so that the next visit to the map places the camera without panning.
			SessionData.Current.NewLevelUnlocked = -1;
		}
		else
		{
			l_camera.SetPosition(LevelButtons[UserData.Current.LastUnlockedLevel].transform.position);
		}
	}

	/// <summary>
	/// Premium mode removes the lives counter and the ad banner from the map.
	/// </summary>
	public void SetPremiumMode()
	{
		LivesCounter.SetActive(false);
		AdBanner.GetComponent<AdBannerManagerScript>().HideAd();
	}

	/// <summary>
	/// Locked levels are ignored.
	/// </summary>
	public void LevelClick(int p_levelIndex)
	{
		// Levels up to and including LastUnlockedLevel can be played, so with LastUnlockedLevel 4,
		// indexes 0 to 4 open.
		if(p_levelIndex <= UserData.Current.LastUnlockedLevel)
		{
			SessionData.Current.CurrentlyPlayedLevelIndex = p_levelIndex;
			// The loading panel is shown before the scene change so it covers the load.
			LoadingPanel.SetActive(true);
			Application.LoadLevel("Game");
		}
	}

	public void SlotMachineClick()
	{
		if(UserData.Current.LastUnlockedLevel >= DesignConstants.SLOT_MACHINE_UNLOCK_LEVEL)
		{
			LoadingPanel.SetActive(true);
			Application.LoadLevel("SlotMachine");
		}
	}

	/// <summary>
	/// Each panel click opens its panel and logs a matching analytics view.
	/// </summary>
	public void AboutClick()
	{
		AboutPanel.GetComponent<AboutPanelScript>().ShowUp();
		AnalyticManagerScript.ViewAbout();
	}

	public void GoPremiumClick()
	{
		GoPremiumPanel.GetComponent<GoPremiumPanelScript>().ShowUp();
		AnalyticManagerScript.ViewPremiumOffer();
	}

	public void BuyBerryCoinsClick()
	{
		BuyBerryCoinsPanel.GetComponent<BuyBerryCoinsPanelScript>().ShowUp();
		AnalyticManagerScript.ViewBeesPurchase();
	}
}
