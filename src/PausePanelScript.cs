using UnityEngine;
using System.Collections.Generic;

public class PausePanelScript : MyUIPanelScript {

	public GameObject LevelLabel;
	public GameObject LevelLabelShadow;

	public List<GameObject> Objectives;

	// Use this for initialization
	void Start () {
	
	}

	public void Setup( int p_levelIndex, LevelData p_levelData)
	{
		// p_levelIndex is zero-based here, unlike the other panels, so one is added for display.
		LevelLabel.GetComponent<UILabel>().text = Localization.Get("Level") + " " + (p_levelIndex+1);
		LevelLabelShadow.GetComponent<UILabel>().text = Localization.Get("Level") + " " + (p_levelIndex+1);

		Objectives[0].GetComponent<LevelObjectiveScript>().Setup(p_levelData.LevelObjectiveSpriteName, p_levelData.LevelObjectiveString);

		// Target is the first star threshold above the best score, e.g. thresholds
		// 1000/2000/3000 and best 1500 or 1000 give 2000; past all stars it stays the best score.
		int currentBestScore = UserData.Current.GetScore(p_levelIndex);
		int scoreObjective = currentBestScore;
        for (int i = 0; i < p_levelData.StarsRequirements.Length; i++)
        {
            if (p_levelData.StarsRequirements[i] > currentBestScore)
            {
				scoreObjective = p_levelData.StarsRequirements[i];
                break;
            }
        }

		Objectives[1].GetComponent<LevelObjectiveScript>().Setup("Score", string.Format(Localization.Get("Level_Objective_Score"), scoreObjective ) );
	}

}
