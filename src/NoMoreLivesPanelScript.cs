/*
 * Updates a countdown label every frame. While lives are below the maximum it shows the time to
 * the next life as zero-padded minutes and seconds, otherwise a localized full-lives text.
 */
using UnityEngine;

public class NoMoreLivesPanelScript : MyUIPanelScript {

	public GameObject TimerLabel;

	// Use this for initialization
	void Start () {
	
	}
		
	// Update is called once per frame
	protected override void Update () {
		if (UserData.Current.CurrentLives < DesignConstants.MAX_LIVES)
		{
			// Only Minutes and Seconds are shown, padded to two digits, e.g. 4 minutes 7 seconds
			// becomes 04:07.
			TimerLabel.GetComponent<UILabel>().text =
				(UserData.Current.TimeBeforeNewLife.Minutes < 10 ?"0" + UserData.Current.TimeBeforeNewLife.Minutes :  UserData.Current.TimeBeforeNewLife.Minutes.ToString())
					+":"
					+ (UserData.Current.TimeBeforeNewLife.Seconds < 10 ? "0" + UserData.Current.TimeBeforeNewLife.Seconds :  UserData.Current.TimeBeforeNewLife.Seconds.ToString());
		}
		else
		{
			TimerLabel.GetComponent<UILabel>().text = Localization.Get("Lives_Full");
		}
	
		base.Update();
	}
}
