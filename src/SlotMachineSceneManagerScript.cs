/*
 * Controls the slot machine scene. It charges one lucky token per spin, credits prizes when the
 * machine calls ProcessWins, and sells token packs for bees through the purchase panel. Each
 * balance change is saved with UserData.Save and mirrored to the counter label. Back or Escape
 * returns to the level selection of the current world.
 */
using UnityEngine;

public class SlotMachineSceneManagerScript : MonoBehaviour
{
    public GameObject MoneyCounterLabel;
    public GameObject WonPanel;
    public GameObject LoadingPanel;
    public GameObject SlotMachine;
    public GameObject Confetti;
    public GameObject NotEnoughSilverCoinPanel;
    public GameObject BuySilverCoinsPanel;
    public GameObject NotEnoughBerryCoinsPanel;
    public GameObject Background;
    public Vector3 LandscapeBackgroundScale;

    public AudioClip PurchaseSound;
    private SoundEffectManagerScript m_soundManagerScript;
    /// <summary>
    /// Adds a SoundEffectManagerScript on first use and reuses it afterwards.
    /// </summary>
    public SoundEffectManagerScript SoundManagerScript
    {
       get
        {
            if (m_soundManagerScript == null)
                m_soundManagerScript = this.gameObject.AddComponent<SoundEffectManagerScript>();

            return m_soundManagerScript;
        }
    }

    // Use this for initialization
    void Start ()
    {
        Confetti.SetActive(false);
        MoneyCounterLabel.GetComponent<UILabel>().text = UserData.Current.CoinCount.ToString();

        // Landscape screens get a separate background scale.
        if (Screen.width > Screen.height)
            Background.transform.localScale = LandscapeBackgroundScale;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Handle back button when no panel is visible
        if (!UIPanelsManagerScript.IsAnyPanelVisible)
        {
            // Escape leaves the scene only when no panel is open, so an open panel is not skipped.
            if (Input.GetKeyDown(KeyCode.Escape))
                GoBack();
        }
	}

    public void AddCoinClick()
    {
        BuySilverCoinsPanel.GetComponent<BuyLuckyCoinsPanelScript>().SetupAndShow(BuySilverCoinsClick);
        AnalyticManagerScript.ViewLuckyCoinsPurchase();
    }

    /// <summary>
    /// Ignored while any panel is visible. With no tokens it opens the not-enough panel; during a
    /// spin the click does nothing and costs nothing.
    /// </summary>
    public void StartSlotMachineClick()
    {
        if (!UIPanelsManagerScript.IsAnyPanelVisible)
        {
            Confetti.SetActive(false);
            BonusSlotMachineScript l_slotMachineComp = SlotMachine.GetComponent<BonusSlotMachineScript>();
            if (UserData.Current.CoinCount > 0)
            {
                if (!l_slotMachineComp.IsSpinning)
                {
                    // The token is spent and saved before Init starts the spin.
                    UserData.Current.CoinCount--;
                    UserData.Save();
                    l_slotMachineComp.Init();
                    MoneyCounterLabel.GetComponent<UILabel>().text = UserData.Current.CoinCount.ToString();
                    AnalyticManagerScript.SlotMachinePlay();
                }
            }
            else
            {
                NotEnoughSilverCoinPanel.GetComponent<NotEnoughBerryCoinsPanelScript>().ShowUp();
            }
        }
    }

    /// <summary>
    /// Credits the prize named by the result type: BERRY adds lucky tokens, BEES adds bees, BOMB
    /// raises Bonuses[1] and MAGNET raises Bonuses[2], each by its SMALL or BIG constant. Any other
    /// type credits nothing and shows an amount of 0.
    /// </summary>
    public void ProcessWins(BonusSlotMachineScript.ResultType p_resultType, BonusSlotMachineScript.LootSize p_lootSize)
    {
        Confetti.SetActive(true);

        int l_amount = 0;

        switch (p_resultType)
        {
            case BonusSlotMachineScript.ResultType.BERRY:       // Silver coin
                if (p_lootSize == BonusSlotMachineScript.LootSize.SMALL)
                {
                    UserData.Current.CoinCount += DesignConstants.BERRY_LOOT_SMALL;
                    l_amount = DesignConstants.BERRY_LOOT_SMALL;
                    AnalyticManagerScript.SlotMachineLuckyCoinsSmallWin();
                }
                else
                {
                    UserData.Current.CoinCount += DesignConstants.BERRY_LOOT_BIG;
                    l_amount = DesignConstants.BERRY_LOOT_BIG;
                    AnalyticManagerScript.SlotMachineLuckyCoinsBigWin();
                }
                // Only the token counter is shown in this scene, so only this branch refreshes it.
                MoneyCounterLabel.GetComponent<UILabel>().text = UserData.Current.CoinCount.ToString();
                break;
            case BonusSlotMachineScript.ResultType.BEES:        // Coin
                if (p_lootSize == BonusSlotMachineScript.LootSize.SMALL)
                {
                    UserData.Current.AddBees(DesignConstants.BEES_LOOT_SMALL);
                    l_amount = DesignConstants.BEES_LOOT_SMALL;
                    AnalyticManagerScript.SlotMachineBeesSmallWin();
                }
                else
                {
                    UserData.Current.AddBees(DesignConstants.BEES_LOOT_BIG);
                    l_amount = DesignConstants.BEES_LOOT_BIG;
                    AnalyticManagerScript.SlotMachineBeesBigWin();
                }
                break;
            case BonusSlotMachineScript.ResultType.BOMB:
                if (p_lootSize == BonusSlotMachineScript.LootSize.SMALL)
                {
                    UserData.Current.Bonuses[1].Counter += DesignConstants.BONUS_LOOT_SMALL;
                    l_amount = DesignConstants.BONUS_LOOT_SMALL;
                    AnalyticManagerScript.SlotMachineBombSmallWin();
                }
                else
                {
                    UserData.Current.Bonuses[1].Counter += DesignConstants.BONUS_LOOT_BIG;
                    l_amount = DesignConstants.BONUS_LOOT_BIG;
                    AnalyticManagerScript.SlotMachineBombBigWin();
                }
                break;
            case BonusSlotMachineScript.ResultType.MAGNET:
                if (p_lootSize == BonusSlotMachineScript.LootSize.SMALL)
                {
                    UserData.Current.Bonuses[2].Counter += DesignConstants.BONUS_LOOT_SMALL;
                    l_amount = DesignConstants.BONUS_LOOT_SMALL;
                    AnalyticManagerScript.SlotMachineMagnetSmallWin();
                }
                else
                {
                    UserData.Current.Bonuses[2].Counter += DesignConstants.BONUS_LOOT_BIG;
                    l_amount = DesignConstants.BONUS_LOOT_BIG;
                    AnalyticManagerScript.SlotMachineMagnetBigWin();
                }
                break;
        }
        UserData.Save();
        // All other panels close first, so the win panel is the only one showing.
        UIPanelsManagerScript.HideAllPanels();
        WonPanel.GetComponent<SlotMachineResultPanelScript>().SetupAndShow(p_resultType, l_amount);
    }

    public void HideLootsAndConfetti()
    {
        Confetti.SetActive(false);
        WonPanel.GetComponent<SlotMachineResultPanelScript>().Hide();
    }

    public void GoBack()
    {
        LoadingPanel.SetActive(true);
        // The scene name comes from the current world, so world 2 loads levelSelection2.
        Application.LoadLevel("levelSelection" + UserData.Current.CurrentWorld);
    }

    /// <summary>
    /// TryUseBees decides whether the price can be paid; tokens are added and saved only when it
    /// succeeds.
    /// </summary>
    public void BuySilverCoinsClick(int p_price, int p_amount)
    {
        if (UserData.Current.TryUseBees(p_price))
        {
            UserData.Current.CoinCount += p_amount;
            UserData.Save();
            MoneyCounterLabel.GetComponent<UILabel>().text = UserData.Current.CoinCount.ToString();
            SoundManagerScript.PlaySound(PurchaseSound);
            AnalyticManagerScript.BuyLuckyCoins(p_amount);
        }
        else
        {
            // The not-enough panel opens when TryUseBees refuses the price.
            NotEnoughBerryCoinsPanel.GetComponent<NotEnoughBerryCoinsPanelScript>().ShowUp();
        }
    }

    public void GetMoreSilverCoinsClick()
    {
        // Closes the not-enough panel before opening the purchase panel, so the two are not shown
        // together.
        NotEnoughSilverCoinPanel.GetComponent<NotEnoughBerryCoinsPanelScript>().Hide();
        BuySilverCoinsPanel.GetComponent<BuyLuckyCoinsPanelScript>().SetupAndShow(BuySilverCoinsClick);
        AnalyticManagerScript.ViewLuckyCoinsPurchase();
    }
}
