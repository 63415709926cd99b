using UnityEngine;

public class GoPremiumListItemScript : MonoBehaviour {

	public GameObject PriceLabel;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// PriceLabel must carry a UILabel. The price text is shown as given.
	/// </summary>
	public void Setup(string p_price){
		PriceLabel.GetComponent<UILabel>().text = p_price;
	}
}
