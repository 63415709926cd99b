/*
 * Fills the level-lost popup with the level title, its shadow copy and the lost reason, then shows
 * it at once or after a delay through the inherited ShowUp. Setup also removes one life and
 * reports the loss, so every call costs a life.
 */
using UnityEngine;

public class LevelLostPanelScript : MyUIPanelScript {

	public GameObject TitleLabel;
	public GameObject TitleShadowLabel;
	public GameObject LostReasonLabel;

	// Use this for initialization
	void Start () {
		DisableBackKey = true;
	}

	public void SetupAndShowWithDelay(int p_levelIndex, string p_lostReason, float p_delay)
	{
		Setup(p_levelIndex, p_lostReason);
		ShowUpWithDelay(p_delay);
	}

	public void SetupAndShow(int p_levelIndex, string p_lostReason)
	{
		Setup(p_levelIndex, p_lostReason);
		ShowUp();
	}

	public void Setup(int p_levelIndex, string p_lostReason)
	{
		TitleLabel.GetComponent<UILabel>().text = Localization.Get("Level") + " " + p_levelIndex;
		TitleShadowLabel.GetComponent<UILabel>().text = Localization.Get("Level") + " " + p_levelIndex;
		LostReasonLabel.GetComponent<UILabel>().text = p_lostReason;

		// If user is premium, remove the lost live text
		if (UserData.Current.IsPremium)
		{
			// Only the label is hidden; RemoveLife below still runs for premium users.
			transform.FindChild("LostLifeLabel").gameObject.SetActive(false);
		}
		UserData.Current.RemoveLife();

		// Reports p_levelIndex minus one while the title shows p_levelIndex itself.
		AnalyticManagerScript.LevelLost(p_levelIndex-1);
	}
}
