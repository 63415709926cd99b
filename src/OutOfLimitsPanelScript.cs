/*
 * Offers extra moves or extra time when a level's limit runs out. SetupAndShow picks the texts and
 * price by level kind and then shows the panel. Update rewrites the bee balance every frame, so a
 * change shows at once.
 */
using UnityEngine;

public class OutOfLimitsPanelScript : MyUIPanelScript {

	public GameObject TitleLabel;
	public GameObject TitleShadowLabel;
	public GameObject ContentLabel;
	public GameObject GetMoreLabel;
	public GameObject ValueLabel;
	public GameObject CreditLabel;

	/// <summary>
	/// Assigned in SetupAndShow and read every frame by Update.
	/// </summary>
	private UILabel m_creditLabel;

	// Use this for initialization
	void Start () {
		DisableBackKey = true;
	}

	protected override void Update ()
	{
		// BeesCount fills the placeholder in the localized You_Have_Money format.
		m_creditLabel.text = string.Format(Localization.Get("You_Have_Money"), UserData.Current.BeesCount);
		base.Update ();
	}

	public void SetupAndShow(int p_levelIndex, LevelData p_currentLevelData)
	{
		TitleLabel.GetComponent<UILabel>().text = Localization.Get("Level") + " " + p_levelIndex;
		TitleShadowLabel.GetComponent<UILabel>().text = Localization.Get("Level") + " " + p_levelIndex;

		string contentString = string.Empty;
		string getMoreString = string.Empty;
		string valueString = string.Empty;

		// The action limit is checked first. A level with neither flag leaves all three texts
		// empty.
		if(p_currentLevelData.IsActionLimitedLevel)
		{
			contentString = Localization.Get("Out_Of_Action_Panel_Content");
			// MORE_MOVES_PER_BUY fills the placeholder in the localized format, and the price goes
			// to its own label.
			getMoreString = string.Format(Localization.Get("Get_More_Moves"), DesignConstants.MORE_MOVES_PER_BUY) + " ";
			valueString = DesignConstants.MORE_MOVES_PRICE.ToString();
		}
		else if(p_currentLevelData.IsTimeLimitedLevel)
		{
			contentString = Localization.Get("Out_Of_Time_Panel_Content");
			getMoreString = string.Format(Localization.Get("Get_More_Time"), DesignConstants.TIME_PER_BUY) + " ";
			valueString = DesignConstants.MORE_TIME_PRICE.ToString();
		}

		ContentLabel.GetComponent<UILabel>().text = contentString;
		GetMoreLabel.GetComponent<UILabel>().text = getMoreString;
		ValueLabel.GetComponent<UILabel>().text = valueString;
		m_creditLabel = CreditLabel.GetComponent<UILabel>();
		m_creditLabel.text = string.Format(Localization.Get("You_Have_Money"),  UserData.Current.BeesCount );

		ShowUp();
	}
}
