/*
 * Manages the row of power-up slots. Setup enables each slot that holds a bonus and shows its
 * sprite and count, and disables the rest. SelectSlot marks one slot as selected, tints and pulses
 * its icon and spawns a selection effect over it. UnselectSlot undoes all of that. IsSelected
 * holds the selection that these methods share.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerUpHolderScript : MonoBehaviour
{
    public GameObject[] BonusSlots;
	public string[] SlotSpriteNames;
    public List<string> BonusesSpritesNames;

	/// <summary>
	/// Runs parallel to BonusSlots; Start rebuilds it with one false entry per slot.
	/// </summary>
	public List<bool> IsSelected;

	public GameObject SlotSelectedEffect;
	public GameObject FxHolder;

	public Color EmptyColor;
	public Color SelectedColor;

	// Use this for initialization
	void Start ()
    {
		IsSelected = new List<bool>();
		for (int i = 0 ; i < BonusSlots.Length; i++)
        {
            IsSelected.Add(false);
        }
    }

	// Update is called once per frame
	void Update ()
    {
    }
	
	public void SelectSlot(int p_slotIndex)
    {
		// Destroy takes effect at the end of the frame, so childCount and the child indexes stay
		// stable while this loop runs.
		if (FxHolder.transform.childCount > 0)
        {
			for (int i = 0; i < FxHolder.transform.childCount; i++)
            {
				Destroy(FxHolder.transform.GetChild(i).gameObject);
            }
        }

		for (int i = 0 ; i < BonusSlots.Length ; i ++)
		{
			// Only the chosen slot becomes true. A slot selected before keeps its tint and pulse,
			// because only UnselectSlot resets those.
			IsSelected[i] = i == p_slotIndex;
		}

		// The new effect is placed at the chosen slot's world position.
		GameObject go = NGUITools.AddChild(FxHolder, SlotSelectedEffect);
		go.transform.position = BonusSlots[p_slotIndex].transform.position;
		go.renderer.sortingOrder = 4;

		BonusSlots[p_slotIndex].transform.GetChild(0).gameObject.GetComponent<UISprite>().color = SelectedColor;
		BonusSlots[p_slotIndex].transform.GetChild(0).gameObject.GetComponent<TweenAlpha>().enabled = true;

    }

	public void UnselectSlot()
	{
		if (FxHolder.transform.childCount > 0)
		{
			for (int i = 0; i < FxHolder.transform.childCount; i++)
			{
				Destroy(FxHolder.transform.GetChild(i).gameObject);
			}
		}

		for (int i = 0 ; i < BonusSlots.Length ; i ++)
		{
			// These checks let UnselectSlot run before Start has filled IsSelected.
			if(IsSelected != null && IsSelected.Count > i && IsSelected[i])
			{
				IsSelected[i] = false;
				BonusSlots[i].transform.GetChild(0).gameObject.GetComponent<UISprite>().color = Color.white;
				BonusSlots[i].transform.GetChild(0).gameObject.GetComponent<TweenAlpha>().enabled = false;
			}
		}
		
	}

	public bool IsBonusSelected(int p_slotIndex)
	{
		return IsSelected[p_slotIndex];
	}

	/// <summary>
	/// UserData.Current.Bonuses is indexed by slot, so it needs at least as many entries as
	/// BonusSlots.
	/// </summary>
	public void Setup(LevelData.LevelType p_levelType)
    {
		for (int i = 0; i < BonusSlots.Length; i++)
        {
			// A slot is enabled when it holds a bonus of a real type. The exception is slot 0 on
			// time-limited levels, which always goes to the branch below.
			if(UserData.Current.Bonuses[i] != null && UserData.Current.Bonuses[i].m_type != Bonus.BONUS_TYPE.NONE &&
			   (i != 0 || p_levelType != LevelData.LevelType.TimeLimited ))
			{
				BonusSlots[i].GetComponent<UIButton>().isEnabled = true;
				BonusSlots[i].GetComponent<TweenScale>().enabled = true;

				GameObject currentBonusObject = BonusSlots[i].transform.FindChild("Bonus").gameObject;
				UISprite sprite = currentBonusObject.GetComponent<UISprite>();
				// The sprite list is indexed by the bonus type's enum value.
				sprite.spriteName = BonusesSpritesNames[(int) UserData.Current.Bonuses[i].m_type];
				currentBonusObject.SetActive(true);
			
				// Bonus count
				Transform addButton = BonusSlots[i].transform.FindChild("AddButton");

				// An empty stock shows "+" and tints the icon with EmptyColor.
				if(UserData.Current.Bonuses[i].Counter == 0)
				{
					addButton.GetChild(0).GetComponent<UILabel>().text = "+";
					sprite.color = EmptyColor;
				}
				else
				{
					addButton.GetChild(0).GetComponent<UILabel>().text = UserData.Current.Bonuses[i].Counter.ToString();
					sprite.color = Color.white;
				}
			}
			else
				if(i == 0 && p_levelType == LevelData.LevelType.TimeLimited)
				{
					BonusSlots[i].GetComponent<UIButton>().isEnabled = false;
					BonusSlots[i].GetComponent<TweenScale>().enabled = false;
					
					GameObject currentBonusObject = BonusSlots[i].transform.FindChild("Bonus").gameObject;
					currentBonusObject.SetActive(false);
					
					Transform addButton = BonusSlots[i].transform.FindChild("AddButton");
					addButton.gameObject.SetActive(false);
				}
				else
				{
					BonusSlots[i].GetComponent<UIButton>().isEnabled = false;
					BonusSlots[i].GetComponent<TweenScale>().enabled = false;
					
					Transform addButton = BonusSlots[i].transform.FindChild("AddButton");
					addButton.gameObject.SetActive(false);
				}

        }
    }

}
