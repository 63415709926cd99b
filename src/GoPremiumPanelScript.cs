/*
 * Sells premium mode through the Unibill non-consumable items on a Unity panel. On enable it
 * subscribes to purchase events and sets up the description. If the biller is ready it lists
 * prices; otherwise it starts initialisation and shows a loading widget. Update then polls for
 * readiness, or switches to an error widget after a timeout. Once the biller is ready, earlier
 * purchases unlock premium; purchase callbacks either unlock premium and hide the panel, or
 * restore the price list and show an error panel.
 */
using UnityEngine;
using System.Collections.Generic;
using Unibill;
using Unibill.Impl;

public class GoPremiumPanelScript :MyUIPanelScript
{
    public List<GameObject> BuyPremiumItems;
    /// <summary>
    /// Filled only by SetupPrices and shared by index with Buy1 to Buy3, so buying does nothing
    /// until prices have been shown.
    /// </summary>
    private PurchasableItem[] items;

    public GameObject SuccessPanel;
    public GameObject ErrorPanel;
    public GameObject BuyItemsWidget;
    public GameObject ErrorWidget;
    public GameObject LoadingWidget;
    public GameObject DescriptionLabel;

    private float m_timeOutTimer = 0.0f;
    private readonly float TIMEOUT_DELAY = 5.0f;
    /// <summary>
    /// Makes sure onBillerReady is handled once per loading period, whether it arrives from the
    /// event or from the polling in Update.
    /// </summary>
    private bool m_wasUnibillInitialized = false;

    // Use this for initialization
    void Start ()
    {

    }

    // Update is called once per frame
    protected override void Update()
    {
        if(LoadingWidget.activeSelf)
        {
            // Polling covers readiness reached without the onBillerReady event reaching this
            // panel.
            if(Unibiller.Initialised)
            {
                if(!m_wasUnibillInitialized)
                {
                    onBillerReady(UnibillState.SUCCESS);
                }
            }
            else
            {
                // Accumulates frame time only while loading; at 60 fps about 300 frames reach the
                // 5 second limit. The timer is not reset here, so the error stays until
                // RetryUnibillInit or OnEnable clears it.
                m_timeOutTimer += Time.deltaTime;
                if(m_timeOutTimer >= TIMEOUT_DELAY)
                {
                    LoadingWidget.SetActive(false);
                    ErrorWidget.SetActive(true);
                }
            }
        }
        base.Update();
    }

    public void RetryUnibillInit()
    {
        // Resets the flag and timer before showing loading again, so the polling and timeout in
        // Update start over.
        ErrorWidget.SetActive(false);
        if(Unibiller.Initialised)
        {
            onBillerReady(UnibillState.SUCCESS);
        }
        else
        {
            Unibiller.Initialise();
            m_wasUnibillInitialized = false;
            BuyItemsWidget.SetActive(false);
            m_timeOutTimer = 0.0f;
            LoadingWidget.SetActive(true);
        }
    }

    void SetupPanel()
    {
        // Premium users see only the description, with every widget hidden.
        if(UserData.Current.IsPremium)
        {
            DescriptionLabel.GetComponent<UILabel>().text = Localization.Get("You_Are_Now_Premium");
            BuyItemsWidget.SetActive(false);
            ErrorWidget.SetActive(false);
            LoadingWidget.SetActive(false);
        }
        else
        {
            DescriptionLabel.GetComponent<UILabel>().text = Localization.Get("Premium_Description");
            if(Unibiller.Initialised)
            {
                SetupPrices();
            }
            else
            {
                BuyItemsWidget.SetActive(false);
            }
        }
    }

    private void onBillerReady(UnibillState state)
    {
        LoadingWidget.SetActive(false);
        // Set before SetupPanel so the next Update does not call this method again.
        m_wasUnibillInitialized = true;
        SetupPanel();
        // A critical error still sets up the panel but shows the error widget instead of checking
        // earlier purchases.
        if (state != UnibillState.CRITICAL_ERROR)
        {
            CheckPreviousPurchases();
        }
        else
        {
            ErrorWidget.SetActive(true);
        }
    }

    public void SetupPrices()
    {
        LoadingWidget.SetActive(false);
        ErrorWidget.SetActive(false);
        BuyItemsWidget.SetActive(true);

        items = Unibiller.AllNonConsumablePurchasableItems;

        // Each button pairs with the item at the same index; with 3 buttons and 2 items, the third
        // button is left in its current state.
        for (int i = 0; i < this.BuyPremiumItems.Count; ++i)
        {
            if (i < items.Length)
            {
                this.BuyPremiumItems[i].SetActive(true);
                this.BuyPremiumItems[i].GetComponent<GoPremiumListItemScript>().Setup(items[i].localizedPriceString);
            }
        }
    }

    public void Buy1()
    {
        if (items != null && items.Length > 0)
        {
            BuyItemsWidget.SetActive(false);
            LoadingWidget.SetActive(true);
            Unibiller.initiatePurchase(items[0], string.Empty);
        }
    }

    public void Buy2()
    {
        if (items != null && items.Length > 1)
        {
            BuyItemsWidget.SetActive(false);
            LoadingWidget.SetActive(true);
            Unibiller.initiatePurchase(items[1], string.Empty);
        }
    }

    public void Buy3()
    {
        if (items != null && items.Length > 2)
        {
            BuyItemsWidget.SetActive(false);
            LoadingWidget.SetActive(true);
            Unibiller.initiatePurchase(items[2], string.Empty);
        }
    }

    void OnDisable()
    {
        // Unsubscribes all four handlers; removing onBillerReady when it was never added has no
        // effect on a C# event.
        Unibiller.onPurchaseCancelled -= this.onCancelled;
        Unibiller.onPurchaseFailed -= this.onFailed;
        Unibiller.onPurchaseCompleteEvent -= this.onPurchased;
        Unibiller.onBillerReady -= onBillerReady;

    }

    void OnEnable()
    {
        Unibiller.onPurchaseCancelled += this.onCancelled;
        Unibiller.onPurchaseFailed += this.onFailed;
        Unibiller.onPurchaseCompleteEvent += this.onPurchased;

        SetupPanel();

        if (Unibiller.Initialised)
        {
            CheckPreviousPurchases();
        }
        else
        {
            // The ready handler is only subscribed when initialisation still has to be started.
            Unibiller.onBillerReady += onBillerReady;
            Unibiller.Initialise();
            m_wasUnibillInitialized = false;
            m_timeOutTimer = 0.0f;
            ErrorWidget.SetActive(false);
            BuyItemsWidget.SetActive(false);
            LoadingWidget.SetActive(true);
        }
    }

    private void CheckPreviousPurchases()
    {
        // This local array hides the field, so checking purchases does not change what the Buy
        // methods use.
        PurchasableItem[] items = Unibiller.AllNonConsumablePurchasableItems;
        for (int i = 0; i < items.Length; ++i)
        {
            // The first item bought at least once unlocks premium, and the loop stops.
            if (Unibiller.GetPurchaseCount(items[i]) > 0)
            {
                UserData.Current.UnlockPremiumMode();
                SetupPanel();
                if(LevelSelectionManagerScript.Instance != null)
                    LevelSelectionManagerScript.Instance.SetPremiumMode();
                break;
            }
        }
    }

    void onPurchased(PurchaseEvent e)
    {
        Debug.Log("Purchase OK: " + e.PurchasedItem.Id);
        Debug.Log("Receipt: " + e.Receipt);

        Debug.Log(
            string.Format("{0} has now been purchased {1} times.",
                          e.PurchasedItem.name, Unibiller.GetPurchaseCount(e.PurchasedItem))
         );

        SuccessPanel.GetComponent<MyUIPanelScript>().ShowUp();
        UserData.Current.UnlockPremiumMode();
        if(LevelSelectionManagerScript.Instance != null)
            LevelSelectionManagerScript.Instance.SetPremiumMode();
        // The label is still updated after Hide, so the text is correct if the panel is shown
        // again.
        Hide();
        DescriptionLabel.GetComponent<UILabel>().text = Localization.Get("You_Are_Now_Premium");
        foreach(GameObject item in BuyPremiumItems)
        {
            item.SetActive(false);
        }
        AnalyticManagerScript.PurchasePremium(e.PurchasedItem.name);
    }

    void onCancelled(PurchasableItem item)
    {
        // Rebuilding the prices hides the loading widget that the Buy methods turned on and shows
        // the buy buttons again.
        SetupPrices();
        ErrorPanel.GetComponent<MyUIPanelScript>().ShowUp();
        Debug.Log("Purchase cancelled: " + item.Id);
    }

    void onFailed(PurchasableItem item)
    {
        SetupPrices();
        ErrorPanel.GetComponent<MyUIPanelScript>().ShowUp();
        Debug.Log("Purchase failed: " + item.Id);
    }

}
