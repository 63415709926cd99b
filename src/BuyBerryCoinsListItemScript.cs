using UnityEngine;

public class BuyBerryCoinsListItemScript : MonoBehaviour {

	public GameObject PriceLabel;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Shows the store-localized price string as given, currency symbol included.
	/// </summary>
	public void Setup(string p_price)
	{
		PriceLabel.GetComponent<UILabel> ().text = p_price;
	}
}
