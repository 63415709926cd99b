using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Panel for spending Berry Coins on lucky tokens; the three Buy methods fix the price and amount
/// of each offer.
/// </summary>
public class BuyLuckyCoinsPanelScript : MyUIPanelScript
{
    public List<GameObject> BuyCoinsItems;
    public Action<int, int> BuyClickAction;
    public GameObject CreditLabel;
    private UILabel m_creditLabel;


    public void SetupAndShow(Action<int, int> p_buyClickAction)
    {
        BuyClickAction = p_buyClickAction;
        m_creditLabel = CreditLabel.GetComponent<UILabel>();
        m_creditLabel.text = String.Format(Localization.Get("You_Have_Money"), UserData.Current.BeesCount);
        ShowUp();
    }
    
    void Start()
    {
        // These labels show the prices passed by Buy1 to Buy3 (9, 25 and 200), so both places have
        // to change together.
        BuyCoinsItems[0].GetComponent<BuyBerryCoinsListItemScript>().Setup((9).ToString());
        BuyCoinsItems[1].GetComponent<BuyBerryCoinsListItemScript>().Setup((25).ToString());
        BuyCoinsItems[2].GetComponent<BuyBerryCoinsListItemScript>().Setup((200).ToString());
    }

    protected override void Update()
    {
        // Refreshed every frame so the balance stays current after a purchase.
        m_creditLabel.text = String.Format(Localization.Get("You_Have_Money"), UserData.Current.BeesCount);
        base.Update();
    }

    public void Buy1()
    {
        if (BuyClickAction != null)
            BuyClickAction(9, 3);
        Hide();
    }

    public void Buy2()
    {
        if (BuyClickAction != null)
            BuyClickAction(25, 10);
        Hide();
    }

    public void Buy3()
    {
        if (BuyClickAction != null)
            BuyClickAction(200, 100);
        Hide();
    }
}
