using UnityEngine;

/// <summary>
/// Shows the level's objective before play; hides after DisplayDuration or when tapped, then
/// calls the given callback.
/// </summary>
public class LevelBriefPanelScript : MyUIPanelScript {

	public LevelObjectiveScript Objective;
	/// <summary>
	/// Optional title showing the level number.
	/// </summary>
	public UILabel LevelLabel;
	public float DisplayDuration;

	private float m_displayTimer;

	public void SetupAndShow(LevelData p_levelData, System.Action p_onFinished)
	{
		Objective.Setup(p_levelData.LevelObjectiveSpriteName, p_levelData.LevelObjectiveString);
		if(LevelLabel != null)
		{
			LevelLabel.text = Localization.Get("Level") + " " + (SessionData.Current.CurrentlyPlayedLevelIndex + 1);
		}
		m_displayTimer = 0;
		ShowUp();
		// Set after ShowUp: any hide (timer, tap, back key) then ends the brief.
		CallAfterHide = p_onFinished;
	}

	protected override void Update()
	{
		base.Update();
		m_displayTimer += Time.deltaTime;
		if(m_displayTimer >= DisplayDuration && !IsShowing && !IsHiding)
		{
			Hide();
		}
	}

	/// <summary>
	/// The panel's tap (button binding): hides it as soon as it has shown up.
	/// </summary>
	public void OnClick()
	{
		m_displayTimer = DisplayDuration;
	}
}
