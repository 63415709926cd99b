/*
 * Runs the berry coin store panel over Unibill. On enable it subscribes to the purchase callbacks
 * and then either fills prices at once or starts billing initialisation behind a loading widget.
 * Update polls while that widget is visible: it finishes setup once billing is ready, or switches
 * to an error widget after five seconds. BuyN starts a purchase of the Nth consumable item, and
 * the callbacks restore the buttons and open the success or error panel.
 */
using UnityEngine;
using System.Collections.Generic;
using Unibill;

public class BuyBerryCoinsPanelScript : MyUIPanelScript {
	
	public List<GameObject> BuyCoinsItems;
	private PurchasableItem[] items;
	
	public GameObject ErrorPanel;
	public GameObject SuccessPanel;
	public GameObject ErrorWidget;
	public GameObject LoadingWidget;
	
	private float m_timeOutTimer;
	private readonly float TIMEOUT_DELAY = 5.0f;
	
	/// <summary>
	/// Set true by onBillerReady and false whenever initialisation starts, so the polling in Update
	/// does not call onBillerReady again once it has run.
	/// </summary>
	private bool m_wasUnibillInitialized;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	protected override void Update () {

		if (LoadingWidget.activeSelf) {

			if (Unibiller.Initialised) {

				if(!m_wasUnibillInitialized)
					onBillerReady(UnibillState.SUCCESS);

			} else {

				// The timer only advances while billing is not ready and the loading widget is
				// shown. After 5 seconds, hiding the widget stops this branch, so the error stays
				// until RetryUnibillInit.
				m_timeOutTimer += Time.deltaTime;
				if (m_timeOutTimer >= TIMEOUT_DELAY) {
					
					LoadingWidget.SetActive (false);
					ErrorWidget.SetActive (true);
				}
			}
		}

		base.Update ();
	}

	/// <summary>
	/// Starts initialisation without subscribing onBillerReady itself, so readiness is picked up by
	/// the polling in Update.
	/// </summary>
	public void RetryUnibillInit () {

		if (Unibiller.Initialised) {

			InitPrices();

		} else {

			Unibiller.Initialise ();
			m_wasUnibillInitialized = false;

			m_timeOutTimer = 0;
			ErrorWidget.SetActive (false);
			HideBuyButtons ();
			LoadingWidget.SetActive (true);
		}
	}

	private void InitPrices()
	{
		ErrorWidget.SetActive (false);
		LoadingWidget.SetActive (false);
		
		items = Unibiller.AllConsumablePurchasableItems;
		ShowBuyButtons ();

		// Buttons and items are paired by index. If there are more buttons than items, the extra
		// buttons stay shown with whatever price label they already had.
		for (int i = 0; i < BuyCoinsItems.Count; i++)
		{
			if(i < items.Length)
			{
				BuyCoinsItems[i].GetComponent<BuyBerryCoinsListItemScript>().Setup(items[i].localizedPriceString);
			}
		}
	}
	
	public void Buy1()
	{
		if (items != null && items.Length > 0)
		{
			HideBuyButtons ();
			LoadingWidget.SetActive (true);

			Unibiller.initiatePurchase(items[0], string.Empty);
		}
	}
	
	public void Buy2()
	{
		if (items != null && items.Length > 1)
		{
			HideBuyButtons ();
			LoadingWidget.SetActive (true);

			Unibiller.initiatePurchase(items[1], string.Empty);
		}
	}
	
	public void Buy3()
	{
		if (items != null && items.Length > 2)
		{
			HideBuyButtons ();
			LoadingWidget.SetActive (true);

			Unibiller.initiatePurchase(items[2], string.Empty);
		}
	}
	
	public void Buy4()
	{
		if (items != null && items.Length > 3)
		{
			HideBuyButtons ();
			LoadingWidget.SetActive (true);

			Unibiller.initiatePurchase(items[3], string.Empty);
		}
	}
	
	public void Buy5()
	{
		if (items != null && items.Length > 4)
		{
			HideBuyButtons ();
			LoadingWidget.SetActive (true);

			Unibiller.initiatePurchase(items[4], string.Empty);
		}
	}
	
	private void HideBuyButtons()
	{
		for (int i = 0; i < BuyCoinsItems.Count; i++)
		{
			   BuyCoinsItems[i].SetActive(false);
		}
	}

	private void ShowBuyButtons()
	{
		for (int i = 0; i < BuyCoinsItems.Count; i++)
		{
			BuyCoinsItems[i].SetActive(true);
		}
	}
	
	/// <summary>
	/// Removing a handler that was never added does nothing for C# events. This matters for
	/// onBillerReady, which OnEnable adds only when billing is not yet initialised.
	/// </summary>
	void OnDisable()
	{
		// Unregister for callbacks.
		Unibiller.onPurchaseCancelled -= onCancelled;
		Unibiller.onPurchaseFailed -= onFailed;
		Unibiller.onPurchaseCompleteEvent -= onPurchased;
		Unibiller.onBillerReady -= onBillerReady;
	}
	
	void OnEnable()
	{
		// Register for Unibill callbacks.
		Unibiller.onPurchaseCancelled += onCancelled;
		Unibiller.onPurchaseFailed += onFailed;
		Unibiller.onPurchaseCompleteEvent += onPurchased;
		
		if (Unibiller.Initialised) {
			
			InitPrices();
			
		} else {
			
			Unibiller.onBillerReady += onBillerReady;
			Unibiller.Initialise ();

			m_wasUnibillInitialized = false;
			
			m_timeOutTimer = 0;
			ErrorWidget.SetActive (false);
			HideBuyButtons ();
			LoadingWidget.SetActive (true);
		}
	}
	
	void onBillerReady(UnibillState state) {
		
		LoadingWidget.SetActive (false);
		m_wasUnibillInitialized = true;

		InitPrices ();

		// Prices are filled before the error check, so on a critical error the buttons are first
		// shown and then hidden again as the error widget appears.
		if (state == UnibillState.CRITICAL_ERROR) {

			HideBuyButtons ();
			ErrorWidget.SetActive(true);
		}
	}
	
	void onPurchased(PurchaseEvent e) {
		
		Debug.Log("Purchase OK: " + e.PurchasedItem.Id);
		Debug.Log("Receipt: " + e.Receipt);
		Debug.Log (string.Format("{0} has now been purchased {1} times.", e.PurchasedItem.name, Unibiller.GetPurchaseCount(e.PurchasedItem)));

		ShowBuyButtons ();
		LoadingWidget.SetActive (false);
		
		SuccessPanel.GetComponent<MyUIPanelScript>().ShowUp ();
		Hide ();

		AnalyticManagerScript.PurchaseBerryCoins (e.PurchasedItem.name);
	}
	
	/// <summary>
	/// Cancel and failure handle the UI the same way: the buttons come back and the same error
	/// panel opens while this panel stays open.
	/// </summary>
	void onCancelled(PurchasableItem item) {
		
		ShowBuyButtons ();
		LoadingWidget.SetActive (false);

		ErrorPanel.GetComponent<MyUIPanelScript>().ShowUp ();

		Debug.Log("Purchase cancelled: " + item.Id);
	}
	
	void onFailed(PurchasableItem item) {
		
		ShowBuyButtons ();
		LoadingWidget.SetActive (false);

		ErrorPanel.GetComponent<MyUIPanelScript>().ShowUp ();

		Debug.Log("Purchase failed: " + item.Id);
	}
}
