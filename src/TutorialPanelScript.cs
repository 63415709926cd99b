/*
 * Shows a tutorial popup whose text key and sprite name both come from the tutorial id for the
 * level index. The sprite is resized to its native pixels, the panel opens with the base show
 * animation, and the back key is disabled.
 */
using UnityEngine;

public class TutorialPanelScript : MyUIPanelScript {

	// Use this for initialization
	void Start () {
		DisableBackKey = true;
	}

	public void SetupAndShow(int p_levelIndex)
	{
		transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("Tutorial_Level_" + LevelData.GetTutorialLevelId(p_levelIndex));

		transform.Find("Sprite").GetComponent<UISprite>().spriteName = "Tuto_" + LevelData.GetTutorialLevelId(p_levelIndex);
		transform.Find("Sprite").GetComponent<UISprite>().MakePixelPerfect();
		ShowUp();
	}
}
