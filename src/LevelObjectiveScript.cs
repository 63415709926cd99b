using UnityEngine;

/// <summary>
/// One objective line of a panel: an icon (UISprite) and a text (UILabel).
/// </summary>
public class LevelObjectiveScript : MonoBehaviour {

	public GameObject Icon;
	public GameObject Label;

	public void Setup(string p_spriteName, string p_text)
	{
		Icon.GetComponent<UISprite>().spriteName = p_spriteName;
		Label.GetComponent<UILabel>().text = p_text;
	}
}
