/*
 * Keeps no state of its own: each method toggles a referenced GameObject, writes a label or hands
 * the call to one of the component fields, so the game manager can call them in any order once the
 * references are wired.
 */
using UnityEngine;

/// <summary>
/// The in-level HUD: joins the bonus holder, the star gauge, the score pop-ups, the tutorial arrow
/// and the ad banner. HudRoot holds everything but StarPanel, which the berry party shows alone.
/// </summary>
public class InGameUIPanelScript : MonoBehaviour {

	public GameObject HudRoot;
	/// <summary>
	/// Star gauge, score label and limit counter.
	/// </summary>
	public GameObject StarPanel;
	public GameObject PauseButton;
	public GameObject LimitCounter;
	public UILabel LimitTitleLabel;
	public UILabel LimitValueLabel;
	public GameObject NoLimit;
	public GameObject NoSpawnIcon;
	public UILabel ScoreLabel;

	public PowerUpHolderScript PowerUpHolder;
	public StarFillerScript StarFiller;
	public ScoreUIManagerScript ScoreUIManager;
	public TutorialArrowScript TutorialArrow;
	public AdBannerManagerScript AdBanner;

	public void DisplayHud()
	{
		HudRoot.SetActive(true);
		// StarPanel sits outside HudRoot, so it must be switched on separately or the score and
		// limit would stay hidden.
		StarPanel.SetActive(true);
	}

	public void HideHud()
	{
		HudRoot.SetActive(false);
		StarPanel.SetActive(false);
	}

	public void DisplayStarPanel()
	{
		StarPanel.SetActive(true);
	}

	public void ShowAd()
	{
		AdBanner.ShowAd();
	}

	public void HideAd()
	{
		AdBanner.HideAd();
	}

	public void DisplayPauseButton()
	{
		PauseButton.SetActive(true);
	}

	public void HidePauseButton()
	{
		PauseButton.SetActive(false);
	}

	/// <summary>
	/// LimitCounter and NoLimit are mutually exclusive; SetupLimit and SetupNoLimit each turn one
	/// on and the other off.
	/// </summary>
	public void SetupLimit(string p_title, string p_value)
	{
		LimitCounter.SetActive(true);
		NoLimit.SetActive(false);
		LimitTitleLabel.text = p_title;
		LimitValueLabel.text = p_value;
	}

	public void SetupNoLimit()
	{
		LimitCounter.SetActive(false);
		NoLimit.SetActive(true);
	}

	/// <summary>
	/// Only the value changes, and the title from SetupLimit stays; BerryPartyManagerScript calls
	/// this on each step with the remaining count, such as "7" after a step from 8.
	/// </summary>
	public void UpdateGameLimitLeft(string p_value)
	{
		LimitValueLabel.text = p_value;
	}

	public void SetNoSpawnIcon(bool p_visible)
	{
		NoSpawnIcon.SetActive(p_visible);
	}

	public void UpdateBonusHolder(LevelData.LevelType p_levelType)
	{
		PowerUpHolder.Setup(p_levelType);
	}

	public void SelectBonus(int p_slotIndex)
	{
		PowerUpHolder.SelectSlot(p_slotIndex);
	}

	public void UnselectBonus()
	{
		PowerUpHolder.UnselectSlot();
	}

	public bool IsBonusSelected(int p_slotIndex)
	{
		return PowerUpHolder.IsBonusSelected(p_slotIndex);
	}

	/// <summary>
	/// The gauge and the score label are updated together, and the label shows the plain integer,
	/// so 1250 reads "1250".
	/// </summary>
	public void UpdateStarsProgress(int p_score, int[] p_starsScoreRequirements)
	{
		StarFiller.UpdateProgress(p_score, p_starsScoreRequirements);
		ScoreLabel.text = p_score.ToString();
	}

	public bool IsStarProgressFillingOver()
	{
		return StarFiller.IsFillingOver;
	}

	public void DisplayScore(int p_score, Vector3 p_position)
	{
		ScoreUIManager.DisplayScore(p_score, p_position);
	}

	public void DisplayCombo(int p_comboMultiplicator, Vector3 p_position)
	{
		ScoreUIManager.DisplayCombo(p_comboMultiplicator, p_position);
	}

	public void SetupTutorialArrow(Vector3 p_position)
	{
		TutorialArrow.SetupAndShow(p_position);
	}

	/// <summary>
	/// Hides by deactivating the arrow's GameObject directly instead of going through the arrow
	/// script.
	/// </summary>
	public void HideTutorialArrow()
	{
		TutorialArrow.gameObject.SetActive(false);
	}

	/// <summary>
	/// Score back to 0, star gauge empty, no bonus selected.
	/// </summary>
	public void ResetHud()
	{
		// Writes "0" directly instead of going through UpdateStarsProgress, so the star gauge is
		// reset only by StarFiller.Reset.
		ScoreLabel.text = "0";
		StarFiller.Reset();
		PowerUpHolder.UnselectSlot();
	}
}
