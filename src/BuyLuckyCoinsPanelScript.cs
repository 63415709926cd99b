/*
 * Purchase panel offering three lucky-token packs: 3, 10 or 100 tokens, each at its
 * DesignConstants price. SetupAndShow stores the callback and shows the panel, and Update keeps
 * the balance label current. Each Buy button passes price and token count to the callback and then
 * hides the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuyLuckyCoinsPanelScript : MyUIPanelScript
{
    public List<GameObject> BuyCoinsItems;
    /// <summary>
    /// Called with (price, token count); the panel itself never changes any balance.
    /// </summary>
    public Action<int, int> BuyClickAction;
    public GameObject CreditLabel;
    private UILabel m_creditLabel;


    public void SetupAndShow(Action<int, int> p_buyClickAction)
    {
        BuyClickAction = p_buyClickAction;
        // The label is resolved here, so SetupAndShow must run before Update can refresh the text.
        m_creditLabel = CreditLabel.GetComponent<UILabel>();
        m_creditLabel.text = String.Format(Localization.Get("You_Have_Money"), UserData.Current.BeesCount);
        ShowUp();
    }
    
    void Start()
    {
        // Item order in BuyCoinsItems must match Buy1, Buy2 and Buy3: 3, 10 and 100 tokens.
        BuyCoinsItems[0].GetComponent<BuyBerryCoinsListItemScript>().Setup(DesignConstants.SLOT_MACHINE_3_TOKEN_PRICE.ToString());
        BuyCoinsItems[1].GetComponent<BuyBerryCoinsListItemScript>().Setup(DesignConstants.SLOT_MACHINE_10_TOKEN_PRICE.ToString());
        BuyCoinsItems[2].GetComponent<BuyBerryCoinsListItemScript>().Setup(DesignConstants.SLOT_MACHINE_100_TOKEN_PRICE.ToString());
    }

    protected override void Update()
    {
        m_creditLabel.text = String.Format(Localization.Get("You_Have_Money"), UserData.Current.BeesCount);
        base.Update();
    }

    public void Buy1()
    {
        if (BuyClickAction != null)
            BuyClickAction(DesignConstants.SLOT_MACHINE_3_TOKEN_PRICE, 3);
        // The panel closes even when no callback is set.
        Hide();
    }

    public void Buy2()
    {
        if (BuyClickAction != null)
            BuyClickAction(DesignConstants.SLOT_MACHINE_10_TOKEN_PRICE, 10);
        Hide();
    }

    public void Buy3()
    {
        if (BuyClickAction != null)
            BuyClickAction(DesignConstants.SLOT_MACHINE_100_TOKEN_PRICE, 100);
        Hide();
    }
}
