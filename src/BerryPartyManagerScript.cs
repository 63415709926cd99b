using UnityEngine;

/// <summary>
/// At the end of a limited level, pays out what is left of the limit as bonus points, one move or
/// second every StepDelay, while the HUD counter counts down; then the level goes to Victory.
/// </summary>
public class BerryPartyManagerScript : MonoBehaviour {

	public float StepDelay;
	public AudioClip PartyJingle;

	private bool m_isRunning;
	private int m_left;
	private int m_scorePerStep;
	private float m_timer;

	/// <summary>
	/// p_used is the actions used or the time elapsed. Victory is set from Update, since this runs
	/// inside SetCurrentState(BonusPoints), which would overwrite a nested state change.
	/// </summary>
	public void Setup(LevelData p_levelData, float p_used)
	{
		int minLeft = 0;
		int jingleLeft = 0;
		m_left = 0;
		if(p_levelData.IsActionLimitedLevel)
		{
			// Counts the bought and bonus moves too, as the HUD counter does.
			m_left = GameManagerScript.Instance.ActionsLeft;
			m_scorePerStep = DesignConstants.EXTRA_ACTION_BONUS_SCORE;
			minLeft = DesignConstants.MIN_MOVES_LEFT_FOR_BERRY_PARTY;
			jingleLeft = DesignConstants.MIN_MOVES_LEFT_FOR_BERRY_PARTY_JINGLE;
		}
		else if(p_levelData.IsTimeLimitedLevel)
		{
			m_left = (int)(p_levelData.LevelLimit - p_used);
			m_scorePerStep = DesignConstants.EXTRA_TIME_BONUS_SCORE;
			minLeft = DesignConstants.MIN_TIME_LEFT_FOR_BERRY_PARTY;
			jingleLeft = DesignConstants.MIN_TIME_LEFT_FOR_BERRY_PARTY_JINGLE;
		}
		if(m_left < minLeft)
		{
			m_left = 0;
		}
		if(m_left > 0 && m_left >= jingleLeft)
		{
			GameManagerScript.Instance.SoundManagerScript.PlaySound(PartyJingle);
		}
		m_timer = 0;
		m_isRunning = true;
	}

	void Update()
	{
		if(!m_isRunning)
		{
			return;
		}
		GameManagerScript manager = GameManagerScript.Instance;
		if(m_left <= 0)
		{
			m_isRunning = false;
			manager.SetCurrentState(GameManagerScript.GameState.Victory);
			return;
		}
		m_timer += Time.deltaTime;
		if(m_timer >= StepDelay)
		{
			m_timer = 0;
			m_left--;
			manager.TotalScore += m_scorePerStep;
			manager.UpdateStarProgressBar();
			manager.InGameUIPanel.GetComponent<InGameUIPanelScript>().UpdateGameLimitLeft(m_left.ToString());
		}
	}
}
