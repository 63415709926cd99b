/*
 * A purchase confirmation panel. Setup fills the title, shadow title, description and price and
 * stores a buy callback, and Update rewrites the bee count text every frame before running the
 * base panel update.
 */
using UnityEngine;
using System;

public class BuyThingsPanelScript : MyUIPanelScript {

	public GameObject TitleLabel;
	public GameObject TitleShadowLabel;
	public GameObject DescriptionLabel;
	public GameObject PriceLabel;

	public Action BuyClickAction;

	public GameObject IconSprite;
	public GameObject CreditLabel;
	private UILabel m_creditLabel;

	// Use this for initialization
	void Start () {

	}

	/// <summary>
	/// Setup must run before the first Update, because m_creditLabel is only cached here.
	/// </summary>
	public void Setup(int p_price, string p_title, string p_description, Action p_buyClickAction)
	{
		TitleLabel.GetComponent<UILabel> ().text = p_title;
		TitleShadowLabel.GetComponent<UILabel> ().text = p_title;

		DescriptionLabel.GetComponent<UILabel> ().text = p_description;

		PriceLabel.GetComponent<UILabel> ().text = p_price.ToString ();

		BuyClickAction = p_buyClickAction;

		m_creditLabel = CreditLabel.GetComponent<UILabel> ();
		m_creditLabel.text = string.Format (Localization.Get ("You_Have_Money"), UserData.Current.BeesCount);
	}

	protected override void Update ()
	{
		m_creditLabel.text = string.Format (Localization.Get ("You_Have_Money"), UserData.Current.BeesCount);

		base.Update ();
	}

	public void ClosePanelClick()
	{
		Hide ();
	}
	
	/// <summary>
	/// The stored action runs before the panel hides; if no action is set, the click just closes
	/// the panel.
	/// </summary>
	public void BuyClick()
	{
		if (BuyClickAction != null) {
			BuyClickAction ();
		}

		Hide();
	}
}
