/*
 * Shows the level-won popup. SetupAndShow sets the titles, zeroes the displayed score, scales the
 * panel in with its own tween and opens the leaderboard panel. Once the tween calls PopupFinished,
 * Update counts the score label up to the final score and lights each star as its threshold is
 * passed. Separately, Update submits the score to the leaderboard once per enable, but only after
 * a Facebook login and once friend scores have loaded.
 */
using UnityEngine;

public class LevelVictoryPanelScript : MyUIPanelScript {

	#region Fields

	private int m_targetScore;
	private int m_currentScore;
	private int[] m_starsRequirements;
	/// <summary>
	/// Set by the scale tween's finish callback, so the count-up starts only after the popup is
	/// fully open.
	/// </summary>
	private bool m_popupFinished;

	public GameObject ScoreLabelObject;
	public float SCORE_DISPLAY_DURATION;
	public GameObject StarCounter;
	public GameObject TitleLabel;
	public GameObject TitleShadowLabel;

	private UILabel ScoreLabel;
	public GameObject LeaderboardPanel;
	/// <summary>
	/// Limits the leaderboard submit to one per enable; OnEnable clears it.
	/// </summary>
	private bool m_scoreWasSent;
	#endregion

	// Use this for initialization
	void Start () {
		DisableBackKey = true;
	}

	protected override void Update () {
		if (m_popupFinished && m_currentScore != m_targetScore)
		{
			// Steps by a share of the target per frame, e.g. target 3000 over 1.5 s at 60 fps adds
			// 33 a frame, and at least 1 so a small score still reaches its target.
			m_currentScore += Mathf.Max(1, (int)(m_targetScore * Time.deltaTime / SCORE_DISPLAY_DURATION));
			if (m_currentScore > m_targetScore)
			{
				m_currentScore = m_targetScore;
			}
			ScoreLabel.text = Localization.Get("Score") + ": " + m_currentScore.ToString();

			StarCounterInPanelScript stars = StarCounter.GetComponent<StarCounterInPanelScript>();
			for (int i = 0; i < 3; i++)
			{
				// Assumes m_starsRequirements holds at least three thresholds.
				if (m_currentScore >= m_starsRequirements[i] && !stars.IsStarOn(i))
				{
					stars.LightUpStar(i);
				}
			}
		}

		// Checked every frame because the login and the friend scores may only become available
		// after the panel has opened.
		if(!m_scoreWasSent && FacebookManagerScript.IsLogged && FriendsServiceManagerScript.LevelUsersScores != null)
		{
			LeaderboardPanelScript panelScript = LeaderboardPanel.GetComponent<LeaderboardPanelScript>();
			panelScript.SendScoreIfNeeded(m_targetScore);
			panelScript.RefreshCurrentState();

			m_scoreWasSent = true;
		}

		base.Update ();
	}

	void OnEnable()
	{
		m_scoreWasSent = false;
	}


	public void SetupAndShow(int p_levelIndex, int p_score, int[] p_starsRequirements)
	{
		if(ScoreLabel == null)
		{
			ScoreLabel = ScoreLabelObject.GetComponent<UILabel>();
		}

		TitleLabel.GetComponent<UILabel>().text = Localization.Get("Level") + " " + p_levelIndex;
		TitleShadowLabel.GetComponent<UILabel>().text = Localization.Get("Level") + " " + p_levelIndex;

		ScoreLabel.text = "0";
		m_targetScore = p_score;
		m_currentScore = 0;
		m_starsRequirements = p_starsRequirements;

		StarCounter.GetComponent<StarCounterInPanelScript>().ResetStars();

		// SetupAndShow runs its own tween instead of ShowUp, so IsShowing stays unset here.
		m_popupFinished = false;

		gameObject.SetActive(true);
		TweenScale tween = GetComponent<TweenScale>();
		tween.from = Vector3.zero;
		tween.to = Vector3.one;
		tween.ResetToBeginning();
		tween.PlayForward();
		// Clearing before adding keeps repeated SetupAndShow calls from stacking several
		// PopupFinished callbacks.
		tween.onFinished.Clear();
		tween.onFinished.Add(new EventDelegate(PopupFinished));

		LeaderboardPanelScript leaderboardScript = LeaderboardPanel.GetComponent<LeaderboardPanelScript>();
		// The leaderboard gets p_levelIndex minus one, while the titles show p_levelIndex.
		leaderboardScript.SetupAndShow(p_levelIndex-1);
	}

	public void PopupFinished()
	{
		m_popupFinished = true;
	}

	/// <summary>
	/// Closes without the Hide tween: both tweens are reset to their start and both panels are
	/// deactivated at once, so EndHideAnim and its callbacks do not run.
	/// </summary>
	public void Disable()
	{
		GetComponent<TweenScale>().ResetToBeginning();
		gameObject.SetActive(false);

		LeaderboardPanel.GetComponent<TweenPosition>().ResetToBeginning();
		LeaderboardPanel.SetActive(false);
	}
}
