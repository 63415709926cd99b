/*
 * Shows the prize after a slot machine win: a localized message and a matching sprite.
 */
using System;
using UnityEngine;

public class SlotMachineResultPanelScript : MyUIPanelScript
{
    public GameObject DescriptionLabel;
    public GameObject LootSprite;

	// Use this for initialization
	void Start ()
    {
        // Stops the back key from closing this panel.
        DisableBackKey = true;
	}

    /// <summary>
    /// Formats the You_Won_Loot template with the amount and the loot name. For example, MAGNET
    /// with 2 fills it with "2 " plus the Loot_magnet text. LOSE and SQUIRREL match no case, so the
    /// template stays unformatted and the sprite keeps its previous name.
    /// </summary>
    public void SetupAndShow(BonusSlotMachineScript.ResultType p_lootType, int p_lootAmount)
    {
        string l_description = Localization.Get("You_Won_Loot");
        switch (p_lootType)
        {
            case BonusSlotMachineScript.ResultType.BEES :
                // The name is wrapped in colour markup rather than read from Localization.
                l_description = String.Format(l_description, p_lootAmount + " [FCD71E]Berry Coins[-]");
                LootSprite.GetComponent<UISprite>().spriteName = "coin";
                break;
            case BonusSlotMachineScript.ResultType.BERRY:
                l_description = String.Format(l_description, p_lootAmount+" "+Localization.Get("Lucky_Token"));
                LootSprite.GetComponent<UISprite>().spriteName = "SilverCoin";
                break;
            case BonusSlotMachineScript.ResultType.BOMB:
                l_description = String.Format(l_description, p_lootAmount + " " + Localization.Get("Loot_bomb"));
                LootSprite.GetComponent<UISprite>().spriteName = "Tuto_Bomb";
                break;
            case BonusSlotMachineScript.ResultType.MAGNET:
                l_description = String.Format(l_description, p_lootAmount + " " + Localization.Get("Loot_magnet"));
                LootSprite.GetComponent<UISprite>().spriteName = "Tuto_Magnet";
                break;
        }

        DescriptionLabel.GetComponent<UILabel>().text = l_description;

        ShowUp();
    }
}
