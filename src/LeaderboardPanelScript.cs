/*
 * Drives a slide-in leaderboard panel that shows one of five exclusive views (no network, login
 * prompt, leaderboard, loading, error) by toggling the assigned GameObjects in SetCurrentState.
 * SetupAndShow stores the level index and tweens the panel in, and Update then watches network
 * availability every frame. Loading is a callback chain: a login or RefreshCurrentState fetches
 * user info, HandleUserInfos creates the user on the friends service, HandleUserCreate requests
 * scores, and HandleScores shows the leaderboard and fills its rows through SetupUsers. The stored
 * level index selects which scores are shown and which score is submitted.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class LeaderboardPanelScript : MonoBehaviour 
{
	public GameObject NetworkErrorIcon;
	public GameObject LeaderboardPanel;
	public GameObject FacebookLoginPanel;
	public GameObject LogoutButton;
	public GameObject LoadingWidget;
	public GameObject ErrorIcon;
	public GameObject FacebookLoginDescriptionLabel;

	/// <summary>
	/// Filled lazily by the FriendsServices getter from a component on the same GameObject.
	/// </summary>
	private FriendsServiceManagerScript m_friendsServices;
	public FriendsServiceManagerScript FriendsServices
	{
		get
		{
			// Unity's null check is also true for a destroyed component, so the lookup runs on
			// first access and again only if the cached component is gone.
			if (m_friendsServices == null)
				m_friendsServices = GetComponent<FriendsServiceManagerScript>();

			return m_friendsServices;
		}
	}

	/// <summary>
	/// SetupUsers indexes rows 0 to 2 and separators 0 to 1 directly, so these lists need at least
	/// three and two entries.
	/// </summary>
	public List<GameObject> LeaderboardUsers;
	public List<GameObject> Separators;

	public Action HandleLogout;

	/// <summary>
	/// Zero-based; it indexes LevelUsersScores and ScoresToSync but is sent to SetScore as index +
	/// 1.
	/// </summary>
	private int m_currentLevelIndex;


	// Use this for initialization
	void Start () 
	{
		FacebookLoginDescriptionLabel.GetComponent<UILabel>().text = string.Format(Localization.Get("FacebookConnect_ExplainScores"), DesignConstants.FREE_BEES_FACEBOOK_LOGIN);
	}

	// Update is called once per frame
	void Update () 
	{
		// While loading, network changes are ignored so the pending request's callback decides the
		// next view.
		if (m_currentState != STATE.LOADING)
		{
			if (m_currentState == STATE.NO_NETWORK)
			{
				// Leaving the no-network view only picks login or leaderboard; it starts no score
				// fetch.
				if (FriendsServiceManagerScript.IsNetworkAvailable)
				{
					if (FacebookManagerScript.IsLogged)
						SetCurrentState(STATE.LEADERBOARD);
					else
						SetCurrentState(STATE.FACEBOOK_LOGIN);
				}
			}
			else
			{
				// A check still in progress is excluded so the panel does not drop to the
				// no-network view before the result is known.
				if (!FriendsServiceManagerScript.IsNetworkAvailable &&
				    FriendsServiceManagerScript.m_currentInternetState != FriendsServiceManagerScript.INTERNET_STATE.CHECKING)
				{
					SetCurrentState(STATE.NO_NETWORK);
				}
			}
		}
	}
	
	public enum STATE
	{
		NO_NETWORK,
		FACEBOOK_LOGIN,
		LEADERBOARD,
		LOADING,
		ERROR,
	}

	/// <summary>
	/// Starts as NO_NETWORK, the enum's first member, until SetCurrentState runs.
	/// </summary>
	private STATE m_currentState; 

	private void SetCurrentState(STATE p_state)
	{
		// Everything is hidden first so only the chosen state's widgets end up visible;
		// LEADERBOARD alone shows two, the panel and the logout button.
		NetworkErrorIcon.SetActive(false);
		LeaderboardPanel.SetActive(false);
		FacebookLoginPanel.SetActive(false);
		LogoutButton.SetActive(false);
		LoadingWidget.SetActive(false);
		ErrorIcon.SetActive(false);
		
		switch (p_state)
		{
			case STATE.ERROR:
				ErrorIcon.SetActive(true);
				break;
			case STATE.NO_NETWORK:
				NetworkErrorIcon.SetActive(true);
				break;
			case STATE.LOADING:
				LoadingWidget.SetActive(true);
				break;
			case STATE.LEADERBOARD:
				LeaderboardPanel.SetActive(true);
				LogoutButton.SetActive(true);
				break;
			case STATE.FACEBOOK_LOGIN:
				FacebookLoginPanel.SetActive(true);
				break;
		}

		m_currentState = p_state;
	}

	public void SetupAndShow(int p_levelIndex)
	{
		m_currentLevelIndex = p_levelIndex;
		gameObject.SetActive(true);
		// Slides from y -1300 up to -770 after 0.2 s. Clearing onFinished drops the EndHideAnim
		// that Hide registers; without it, showing after a hide would deactivate the panel when
		// the tween ends.
		TweenPosition position = gameObject.GetComponent<TweenPosition>();
		position.from = new Vector3(0, -1300, 0);
		position.to = new Vector3(0, -770, 0);
		position.delay = 0.2f;
		position.onFinished.Clear();
		position.ResetToBeginning();
		position.PlayForward();

		if (FriendsServiceManagerScript.IsNetworkAvailable)
		{
			if (FacebookManagerScript.IsLogged)
			{
				SetCurrentState(STATE.LEADERBOARD);
			}
			else 
			{
				SetCurrentState(STATE.FACEBOOK_LOGIN);
			}
		}
		else
		{
			SetCurrentState(STATE.NO_NETWORK);
		}

		// The state chosen above only picks the view; for a logged-in user RefreshCurrentState
		// then resumes whatever loading step is still missing.
		if (FacebookManagerScript.IsLogged)
			RefreshCurrentState();
	}

	public void Hide()
	{
		// Reverse of the show tween, from -770 down to -1300 with no delay, then EndHideAnim
		// deactivates the panel.
		TweenPosition position = gameObject.GetComponent<TweenPosition>();
		position.from = new Vector3(0, -770, 0);
		position.to = new Vector3(0, -1300, 0);
		position.delay = 0;
		position.ResetToBeginning();
		position.onFinished.Clear();
		position.onFinished.Add(new EventDelegate(EndHideAnim));
		position.PlayForward();
	}

	public void EndHideAnim()
	{
		gameObject.SetActive(false);
	}

	public void FacebookLoginClick()
	{
		FacebookManagerScript.Instance.Login();
		// After a successful login the bee reward is checked, then GetUserInfos starts the chain
		// that ends in HandleScores; a failed login shows the error view.
		FacebookManagerScript.Instance.NotifyLogin = delegate
		{
			if (FacebookManagerScript.IsLogged)
			{
				// The flag makes the free bees and the analytics event happen once per save,
				// even across logout and login.
				if (!UserData.Current.FacebookLoginFreeBeesGranted)
				{
					UserData.Current.AddBees(DesignConstants.FREE_BEES_FACEBOOK_LOGIN);
					UserData.Current.SetFacebookBonusCoinsGranted();
					AnalyticManagerScript.FacebookLogin(UserData.Current.LastUnlockedLevel);
				}

				FacebookManagerScript.Instance.GetUserInfos(HandleUserInfos);
			}
			else
			{
				SetCurrentState(STATE.ERROR);
			}
		};

		// The loading view stays until the NotifyLogin callback sets another state.
		SetCurrentState(STATE.LOADING);
	}

	public void FacebookLogoutClick()
	{
		FacebookManagerScript.Instance.Logout();
		SetCurrentState(STATE.FACEBOOK_LOGIN);

		if (HandleLogout != null)
			HandleLogout();
	}

	public void RetrieveUserInfos()
	{
		// Does nothing when not logged in, leaving the current view as it is.
		Debug.LogError("Proceed 1");
		if (FacebookManagerScript.IsLogged)
		{
			Debug.LogError("Proceed 2");
			SetCurrentState(STATE.LOADING);
			Debug.LogError("Proceed 3");
			FacebookManagerScript.Instance.GetUserInfos(HandleUserInfos);
		}
	}

	public void HandleUserInfos()
	{
		// Without a user id neither service call can run, so the error view is shown.
		if (FacebookManagerScript.Instance.CurrentUser != null && !string.IsNullOrEmpty(FacebookManagerScript.Instance.CurrentUser.id))
		{
			Debug.LogError("Handle User infos " + FacebookManagerScript.Instance.CurrentUser.id + "  / " + FacebookManagerScript.Instance.Friends.Count);
			FriendsServices.UserCreate(FacebookManagerScript.Instance.CurrentUser.id,
			                           FacebookManagerScript.Instance.Friends,
			                           HandleUserCreate);
		}
		else 
		{
			SetCurrentState(STATE.ERROR);
		}
	}

	public void HandleUserCreate(bool p_success)
	{
		Debug.LogError("Handle User create " + p_success);
		if (p_success)
		{
			// CurrentUser was already checked by HandleUserInfos or RefreshCurrentState before
			// UserCreate was called.
			FriendsServices.GetScores(FacebookManagerScript.Instance.CurrentUser.id,
			                          HandleScores);
		}
		else
		{
			SetCurrentState(STATE.ERROR);
		}
	}

	public void HandleScores(bool p_success)
	{
		Debug.LogError("Handle Scores " + p_success);
		if (p_success)
		{
			// The state is set before SetupUsers so that SetupUsers' error branch can still
			// override it.
			SetCurrentState(STATE.LEADERBOARD);
			SetupUsers();
		}
		else
		{
			SetCurrentState(STATE.ERROR);
		}
	}

	public void SetupUsers()
	{
		// Three outcomes: scores for this level fill the rows; a score table without an entry for
		// this level hides every row; no table at all shows the error view.
		if (FriendsServiceManagerScript.LevelUsersScores != null &&
		    FriendsServiceManagerScript.LevelUsersScores.Length > m_currentLevelIndex &&
		    FriendsServiceManagerScript.LevelUsersScores[m_currentLevelIndex] != null)
		{
			int index = 0;
			// Rows follow the dictionary's key order; the player's own id uses CurrentUser, and
			// other ids are resolved through GetFriendFromId.
			foreach (string facebookId in FriendsServiceManagerScript.LevelUsersScores[m_currentLevelIndex].Keys)
			{
				LeaderboardUsers[index].SetActive(true);
				if (facebookId == FacebookManagerScript.Instance.CurrentUser.id)
				{
					LeaderboardUsers[index].GetComponent<FacebookFriendScript>().Setup(FacebookManagerScript.Instance.CurrentUser,
				                                                                 FriendsServiceManagerScript.LevelUsersScores[m_currentLevelIndex][facebookId]);
				}
				else
				{
					LeaderboardUsers[index].GetComponent<FacebookFriendScript>().Setup(FacebookManagerScript.Instance.GetFriendFromId(facebookId),
				                                                                 FriendsServiceManagerScript.LevelUsersScores[m_currentLevelIndex][facebookId]);
				}
				++index;
			}

			// All separators are re-enabled because an earlier call may have hidden some; the
			// switch below trims them by entry count.
			foreach (GameObject sep in Separators)
			{
				sep.SetActive(true);
			}

			// With 2 entries index is 2, so row 2 and separator 1 are hidden, leaving separator 0
			// between rows 0 and 1; with 1 entry rows 1 and 2 and both separators are hidden.
			if (index < 3)
			{
				switch (index)
				{
				case 0:
					LeaderboardUsers[0].SetActive(false);
					LeaderboardUsers[1].SetActive(false);
					LeaderboardUsers[2].SetActive(false);
					Separators[0].SetActive(false);
					Separators[1].SetActive(false);
					break;
				case 1:
					LeaderboardUsers[1].SetActive(false);
					LeaderboardUsers[2].SetActive(false);
					Separators[0].SetActive(false);
					Separators[1].SetActive(false);
					break;
				case 2:
					LeaderboardUsers[2].SetActive(false);
					Separators[1].SetActive(false);
					break;
				}
			}
		}
		else if (FriendsServiceManagerScript.LevelUsersScores != null)
		{
			LeaderboardUsers[0].SetActive(false);
			LeaderboardUsers[1].SetActive(false);
			LeaderboardUsers[2].SetActive(false);
			Separators[0].SetActive(false);
			Separators[1].SetActive(false);
		}
		else 
		{
			SetCurrentState(STATE.ERROR);
		}
	}

	public void SendScoreIfNeeded(int p_score)
	{

		// SetScore's boolean result is only logged here; the sync bookkeeping happens in
		// HandleScoreSent.
		if (FriendsServices.SetScore(m_currentLevelIndex + 1, p_score, HandleScoreSent))
		{
			Debug.Log("New best score, ask to brag");
		}
	}

	public void HandleScoreSent(bool p_result)
	{
		// Only a confirmed send removes the level from ScoresToSync and saves; a failure keeps the
		// entry pending.
		if (p_result && UserData.Current.ScoresToSync.Contains(m_currentLevelIndex))
		{
			UserData.Current.ScoresToSync.Remove(m_currentLevelIndex);
			UserData.Save();
		}
	}

	public void RefreshErrorClick()
	{
		RefreshCurrentState();
	}

	public void RefreshNetworkClick()
	{
		// The loading view stays until HandleNetworkRefresh reports the result.
		FriendsServices.RefreshNetworkStatus(HandleNetworkRefresh);
		SetCurrentState(STATE.LOADING);
	}

	public void HandleNetworkRefresh(bool p_result)
	{
		if (p_result)
		{
			RefreshCurrentState();
		}
		else
		{
			SetCurrentState(STATE.NO_NETWORK);
		}
	}

	public void RefreshCurrentState()
	{
		// The checks follow the load chain (user info, user creation, scores) so each refresh
		// resumes at the first missing step.
		if (FriendsServiceManagerScript.IsNetworkAvailable)
		{
			if (FacebookManagerScript.IsLogged)
			{
				if (FacebookManagerScript.Instance.CurrentUser == null ||
				    string.IsNullOrEmpty(FacebookManagerScript.Instance.CurrentUser.id))
				{
					RetrieveUserInfos();
				}
				else if (!FriendsServiceManagerScript.UserWasCreated)
				{
					SetCurrentState(STATE.LOADING);
					FriendsServices.UserCreate(FacebookManagerScript.Instance.CurrentUser.id,
					                           FacebookManagerScript.Instance.Friends,
					                           HandleUserCreate);
				}
				else if (!FriendsServiceManagerScript.ScoreWereRetrieved)
				{
					SetCurrentState(STATE.LOADING);
					FriendsServices.GetScores(FacebookManagerScript.Instance.CurrentUser.id, HandleScores);
				}
				else
				{
					SetCurrentState(STATE.LEADERBOARD);
					SetupUsers();
				}
			}
			else
			{
				SetCurrentState(STATE.FACEBOOK_LOGIN);
			}
		}
		else if (FriendsServiceManagerScript.ScoreWereRetrieved)
		{
			// Offline with scores already retrieved, the rows are filled from those scores and the
			// view state is left unchanged.
			SetupUsers();
		}
		else
		{
			SetCurrentState(STATE.NO_NETWORK);
		}
	}
}
