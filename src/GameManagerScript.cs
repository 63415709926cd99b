/*
 * Runs one puzzle level as a per-frame state machine over a board of nodes, links and blobs. Start
 * reads the level index from session data, resets counters and panels through InitLevelData,
 * builds the board from LevelData through GenerateLevel, and enters Intro. Update dispatches on
 * CurrentState to an UpdateXxx method, while SetCurrentState runs the entry effects of a state
 * (HUD, panels, music, score saving) before storing it, so state changes should go through it. A
 * level passes from the intro camera through the brief or tutorial panel, then the board, nodes
 * and links scale up in turn, the starting blobs spawn and play begins. Other scripts report back
 * through public methods such as ActionPerformedByPlayer, BlobExploded, HandleBlobScore and
 * BonusUsed, and UI buttons call the click handlers that buy bonuses, restart or leave the level.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameManagerScript : MonoBehaviour 
{
	/// <summary>
	/// Update runs per-frame work only for some of these states; Outro, Victory and GameOver only
	/// have entry effects in SetCurrentState and stay put until a panel button or OutroCompleted
	/// moves the game on.
	/// </summary>
	public enum GameState
	{
		Intro,				// 0
		BackgroundPopup,	// 1
		NodesPopup,			// 2
		LinksPopup,			// 3
		FinishPopup,		// 4
		Game,				// 5
		Pause,				// 6
		StarProgressOutro,	// 7
		VIPOutro,			// 8
		Outro,				// 9
		BonusPoints,		// 10
		Victory,			// 11
		GameOver,			// 12
		UITutorial
	}
	/// <summary>
	/// Indexes into LevelNodes, which follows NodesData order, and are read by TutorialTargetObject
	/// on the bomb and magnet unlock levels.
	/// </summary>
	private const int		TutorialBombTargetNodeIndex = 2;
	private const int		TutorialMagnetTargetNodeIndex = 4;

	/// <summary>
	/// Assigned in Start, so it is null until this component's Start has run.
	/// </summary>
	public static GameManagerScript Instance;
	/// <summary>
	/// Zero-based index into LevelData.Levels; the panels are passed this index plus one.
	/// </summary>
	public int m_currentLevelIndex;
	/// <summary>
	/// Within this class only SetCurrentState assigns it, after running that state's entry effects.
	/// </summary>
	public GameState CurrentState;

	public List<GameObject>	BlobPrefabs;
	public GameObject		NodePrefab;
	public GameObject		LinkPrefab;

	public GameObject		BoardBackground;
	public float			BoardBackgroundSideSize;
	public float			BoardGameBorderMargin;
	public GameObject		BackgroundCamera;
	public GameObject		StaticBackgroundCamera;
	public GameObject		WorldBackground;

	/// <summary>
	/// Whole seconds between automatic spawns, compared against m_spawnTimer in UpdateGameState; a
	/// value of 3 spawns once per 3 seconds spent in the Game state.
	/// </summary>
	public int				Spawn_Frequency;
	float					m_spawnTimer;
	public Vector2			GameAreaSize;

	/// <summary>
	/// Built by GenerateLevel in NodesData order, so LevelNodes[i] belongs to
	/// CurrentLevelData.NodesData[i]; UpdateFinishPopupState and the tutorial indices rely on that
	/// pairing.
	/// </summary>
	List<GameObject>		LevelNodes;

	/// <summary>
	/// The node being scaled up during NodesPopup; null means the next inactive node should be
	/// picked. m_popupTimer is shared with the links popup.
	/// </summary>
	GameObject				m_currentPoppingObject;
	float					m_popupTimer;
	Vector3					PoppingObjectOriginalScale;
	public GameObject		NodePopupEffectPrefab;

	/// <summary>
	/// Seconds. The background grows by deltaTime/duration per frame, the node duration is split
	/// evenly over all nodes, and every link grows over the full link duration at once.
	/// </summary>
	public double 		BACKGROUND_POPUP_DURATION;
	public double 		NODES_POPUP_DURATION;
	public double 		LINKS_POPUP_DURATION;

	public GameObject 	LevelBriefPanel;
	public GameObject 	LevelCompletePanel;
	public GameObject 	LevelVictoryPanel;
	public GameObject 	LevelLostPanel;
	public GameObject 	InGameUIPanel;
	public GameObject 	TutorialPanel;
	public GameObject 	PauseMenuPanel;
	public GameObject 	NoMoreLivesPanel;
	public GameObject	OutOfLimitsPanel;
	public GameObject	LoadingPanel;
	public GameObject	LoseLifeWarningPanel;

	public Bonus.BONUS_TYPE CurrentBonus;
	private InGameUIPanelScript	m_uiScriptInstance;

	/// <summary>
	/// Limit plus purchased or bonus moves minus moves made; a limit of 20, m_bonusActions of 5 and
	/// ActionCount of 12 gives 13.
	/// </summary>
	public int ActionsLeft
	{
		get{ return LevelData.Levels[m_currentLevelIndex].LevelLimit + m_bonusActions - ActionCount; }
	}
	/// <summary>
	/// Incremented by ActionPerformedByPlayer and reset by InitLevelData.
	/// </summary>
	public int	ActionCount;
	/// <summary>
	/// Seconds accumulated only while UpdateGameState runs; BuyMoreTimeClick subtracts from it to
	/// extend a time limit.
	/// </summary>
	public float	CurrentLevelTime;
	/// <summary>
	/// Raises the action limit; UseMoveBonus and BuyMoreMovesClick add to it, InitLevelData zeroes
	/// it.
	/// </summary>
	private int		m_bonusActions;

	/// <summary>
	/// StartPlayerAction sets the two player flags and StartNonPlayerAction sets the blob flag;
	/// UpdateGameState clears each one once no blob on the board still reports the matching phase
	/// as unprocessed.
	/// </summary>
	public bool		PlayerActionInProgress;
	public bool		BlobActionInProgress;
	public bool		PlayerMoveInProgress;
	/// <summary>
	/// Set by BlobExploded; read and cleared when a player action ends to decide whether the combo
	/// grows or resets.
	/// </summary>
	public bool		BlobExplodedDuringAction;

	/// <summary>
	/// Set when the board is judged stuck so that the GameOver entry shows the no-more-moves
	/// message; cleared there and in InitLevelData.
	/// </summary>
	private bool		m_noMorePossibleMoves;

	// Level Data
	List<int>	BlobLevelByNodeIndex;

	public List<Texture2D> LevelDataTest;

	/// <summary>
	/// Returns null when Levels is null or the index is past its end, e.g. index 5 with only 5
	/// levels.
	/// </summary>
	public LevelData CurrentLevelData 
		{
			get 
			{ 	
				if(LevelData.Levels != null && LevelData.Levels.Count > m_currentLevelIndex)
				{
					return LevelData.Levels[m_currentLevelIndex]; 
				}
				else
				{
					return null;
				}
			}
		}
	/// <summary>
	/// Number of grid columns; GenerateLevel divides GameAreaSize.x by its x to get a square cell
	/// size that it also uses along y.
	/// </summary>
	public Vector2 NodeGridSize;

	/// <summary>
	/// Starts at 1, rises by one after each player action during which a blob exploded and falls
	/// back to 1 after one without; HandleBlobScore multiplies points by it.
	/// </summary>
	public int		ComboMultiplicator;
	public int 		TotalScore;

	/// <summary>
	/// Recreated on entering LinksPopup; holds each link's full Y scale, matched to links by their
	/// position in the tagged-object array.
	/// </summary>
	List<float>		m_linksOriginalScaleY;

	public GameObject TutorialMagnetStep1Target;
	public GameObject TutorialBombStep1Target;

	/// <summary>
	/// The node the tutorial arrow points at on the bomb or magnet unlock level, null on any other
	/// level; LevelNodes must already be built.
	/// </summary>
	public GameObject TutorialTargetObject
	{
		get{
			if(m_currentLevelIndex == DesignConstants.BOMB_UNLOCK_LEVEL)
			{
				return LevelNodes[TutorialBombTargetNodeIndex];
			}
			else if(m_currentLevelIndex == DesignConstants.MAGNET_UNLOCK_LEVEL)
			{
				return LevelNodes[TutorialMagnetTargetNodeIndex]; 
			}
			else
				return null;
		}
	}

	public int				ExplodedCount;

	public AudioClip		LevelStartJingle;
	public AudioClip		LevelWinJingle;
	public AudioClip		LevelLoseJingle;
	public AudioClip		SquirrelChewSound;
	public AudioClip		NodePopupSound;
	public List<AudioClip>	BlobsCollideSounds;
	public List<AudioClip>	Combo2XSounds;
	public List<AudioClip>	Combo3XSounds;
	public List<AudioClip>	Combo4XSounds;
	public AudioClip		PurchaseSound;

	public GameObject		BuyBerryCoinsPanel;
	public GameObject 		BuyBombsPanel;
	public GameObject 		BuyMagnetsPanel;
	public GameObject 		BuyMovesPanel;
	public GameObject 		BuyLivesPanel;
	public GameObject 		BuyMoreMovesPanel;
	public GameObject		NotEnoughBerryCoinsPanel;
	public GameObject		EndOfDemoPanel;
	/// <summary>
	/// Seconds UpdateVIPOutroState waits after the VIP blob is eaten before entering GameOver.
	/// </summary>
	public float 			VIPOutroDelayDuration;
	float 					m_VIPOutroDelayTimer;

	SoundEffectManagerScript m_soundManagerScript;
	/// <summary>
	/// Looked up on this same GameObject on first use and cached afterwards.
	/// </summary>
	public SoundEffectManagerScript SoundManagerScript
	{
		get
		{
			if(m_soundManagerScript == null)
			{
				m_soundManagerScript = GetComponent<SoundEffectManagerScript>();
			}
			return m_soundManagerScript;
		}
	}
	/// <summary>
	/// When false, the animated background camera and world background are swapped for the static
	/// camera once the intro ends.
	/// </summary>
	public bool DisableStaticBackground;
	/// <summary>
	/// Lets the intro end without waiting for the camera animation.
	/// </summary>
	public bool IsLandscapeMode;

	/// <summary>
	/// Set by any touch during Intro; forces the camera animation to its last frame.
	/// </summary>
	public bool SkipIntro;

	float				m_safetyBlobSpawnDelayTimer;
	public float		SafetyBlobDelay;
	bool						m_safetyBlobSpawned;

	/// <summary>
	/// Order matters here: m_uiScriptInstance must exist before SetCurrentState(Intro) and
	/// InitLevelData use the HUD, and m_currentLevelIndex must be set before InitLevelData passes
	/// CurrentLevelData to the pause menu.
	/// </summary>
	void Start() 
	{
		Instance = this;
		m_uiScriptInstance = InGameUIPanel.GetComponent<InGameUIPanelScript>();
		m_currentLevelIndex = SessionData.Current.CurrentlyPlayedLevelIndex;
		// The level opens on the animated camera; UpdateIntroState swaps to the static one when
		// the intro ends.
		BackgroundCamera.SetActive(true);
		WorldBackground.SetActive(true);
		StaticBackgroundCamera.SetActive(false);
		SetCurrentState(GameState.Intro);
		// Slot 0 holds moves, slot 1 bombs and slot 2 magnets; slots are created the first time
		// the player reaches their unlock level, bombs and magnets with 3 charges. Because of the
		// else, a Start that fills slots 0 and 1 leaves slot 2 for a later Start.
		if(UserData.Current.Bonuses != null)
		{
			if(UserData.Current.Bonuses[0] == null && m_currentLevelIndex >= DesignConstants.FEATURE_UNLOCK_LEVEL_POWER_UP)
			{
				UserData.Current.Bonuses[0] = new Bonus(){m_type = Bonus.BONUS_TYPE.MOVES};
				UserData.Current.Bonuses[1] = new Bonus(){m_type = Bonus.BONUS_TYPE.BOMB, Counter = 3};
				UserData.Save();
			}
			else if(UserData.Current.Bonuses[2] == null && m_currentLevelIndex >= DesignConstants.MAGNET_UNLOCK_LEVEL)
			{
				UserData.Current.Bonuses[2] = new Bonus(){m_type = Bonus.BONUS_TYPE.MAGNET, Counter = 3};
				UserData.Save();
			}
		}
		// Counters and panels are reset before the board is built, and the buy panels are
		// configured last.
		InitLevelData();
		GenerateLevel(m_currentLevelIndex);
		SetupPanels();
	}

	/// <summary>
	/// Runs the entry effects for p_newState and then stores it, so the effects still see the
	/// previous CurrentState. BonusPoints on a VIP level recurses into Victory and returns early,
	/// leaving CurrentState as Victory.
	/// </summary>
	public void SetCurrentState(GameState p_newState)
	{
		switch(p_newState)
		{
		// Hides the HUD for the intro and shows a banner ad from MIN_LEVEL_FOR_BANNER_AD onward.
		case GameState.Intro:
			m_uiScriptInstance.HideHud();
			if(m_currentLevelIndex >= DesignConstants.MIN_LEVEL_FOR_BANNER_AD)
			{
				m_uiScriptInstance.ShowAd();
			}
			break;
		// A fresh list so the recorded link scales start at index 0 for this board.
		case GameState.LinksPopup:
			m_linksOriginalScaleY = new List<float>();
			break;
		case GameState.Game:
			m_uiScriptInstance.DisplayPauseButton();
			break;
		// Picks exactly one panel by priority: action limit used up, time limit used up, VIP or
		// target level lost while moves remained, stuck board, else the generic message. An
		// action-limited level with limit 20, no bonus and ActionCount 20 opens OutOfLimitsPanel,
		// which offers to buy more.
		case GameState.GameOver:
			
			if(CurrentLevelData.IsActionLimitedLevel && ActionCount >= (CurrentLevelData.LevelLimit + m_bonusActions))
			{
				OutOfLimitsPanel.GetComponent<OutOfLimitsPanelScript>().SetupAndShow(m_currentLevelIndex + 1, CurrentLevelData);
			}
			else if(CurrentLevelData.IsTimeLimitedLevel && CurrentLevelTime >= CurrentLevelData.LevelLimit)
			{
				OutOfLimitsPanel.GetComponent<OutOfLimitsPanelScript>().SetupAndShow(m_currentLevelIndex + 1, CurrentLevelData);
			}
			else if(CurrentLevelData.LType == LevelData.LevelType.VIP && !m_noMorePossibleMoves)
			{
				LevelLostPanel.GetComponent<LevelLostPanelScript>().SetupAndShow(m_currentLevelIndex + 1, Localization.Get("GameOver_VIP_Text"));
			}
			else if(CurrentLevelData.LType == LevelData.LevelType.TargetToReach && !m_noMorePossibleMoves)
			{
				LevelLostPanel.GetComponent<LevelLostPanelScript>().SetupAndShow(m_currentLevelIndex + 1, Localization.Get("GameOver_Target_Text"));
			}
			else if(m_noMorePossibleMoves)
			{
				// Cleared here so a later GameOver in the same level does not repeat the
				// stuck-board message; that panel opens after 0.8 seconds.
				m_noMorePossibleMoves = false;
				LevelLostPanel.GetComponent<LevelLostPanelScript>().SetupAndShowWithDelay(m_currentLevelIndex + 1, Localization.Get("No_More_Possible_Move"), 0.8f);
			}
			else
			{
				LevelLostPanel.GetComponent<LevelLostPanelScript>().SetupAndShow(m_currentLevelIndex + 1, Localization.Get("Level_Not_Completed"));
			}
			// Music stops and the losing jingle plays whichever panel was chosen.
			BoardBackground.audio.Stop();
			SoundManagerScript.PlaySound(LevelLoseJingle);
			m_uiScriptInstance.HideHud();
			break;
		case GameState.VIPOutro:
			// UpdateVIPOutroState counts this timer up to VIPOutroDelayDuration.
			m_VIPOutroDelayTimer = 0.0f;
			m_uiScriptInstance.HideHud();
			break;
		case GameState.Outro:
			// The complete panel slides in; OutroCompleted, called once it is done, moves on to
			// BonusPoints.
			UIPanelsManagerScript.HideAllPanels();
			m_uiScriptInstance.HideHud();
			LevelCompletePanel.SetActive(true);
			LevelCompletePanel.GetComponent<TweenPosition>().PlayForward();
			BoardBackground.audio.Stop();
			SoundManagerScript.PlaySound(LevelWinJingle);
			break;
		case GameState.Victory:
			// Saves the score, reports completion and shows the victory panel with the level's
			// star thresholds.
			GetComponent<PeriodicEffectScript>().enabled = false;
			m_uiScriptInstance.HideHud();
			UserData.Current.SetScore(m_currentLevelIndex, TotalScore);
			AnalyticManagerScript.LevelCompleted(m_currentLevelIndex, TotalScore);
			LevelVictoryPanel.GetComponent<LevelVictoryPanelScript>().SetupAndShow(m_currentLevelIndex + 1, TotalScore, CurrentLevelData.StarsRequirements);
			if(!UserData.Current.IsPremium)
			{
				m_uiScriptInstance.HideAd();
			}
			break;
		case GameState.BonusPoints:
			// Non-VIP levels hand the limit already used (moves made or seconds played, or 0 for
			// levels with neither limit) to BerryPartyManagerScript.
			if(CurrentLevelData.LType != LevelData.LevelType.VIP)
			{
				LevelCompletePanel.SetActive(false);
				float GameLimitUsed = 0.0f;
				if(CurrentLevelData.IsActionLimitedLevel)
				{
					GameLimitUsed = ActionCount;
				}else if(CurrentLevelData.IsTimeLimitedLevel)
				{
					GameLimitUsed = CurrentLevelTime;
				}
				m_uiScriptInstance.DisplayStarPanel();
				GetComponent<BerryPartyManagerScript>().Setup(CurrentLevelData, GameLimitUsed); 
			}
			else
			{
				SetCurrentState(GameState.Victory);
				return;
			}
			break;
		case GameState.UITutorial:
			m_uiScriptInstance.HidePauseButton();
			break;
		// Music starts with the board popup when enabled.
		case GameState.BackgroundPopup:
			if(UserData.Current.IsMusicOn)
			{
				BoardBackground.audio.Play();
			}
			break;
		default:
			break;
		}
			
		CurrentState = p_newState;
	}

	/// <summary>
	/// States without a case here do nothing per frame.
	/// </summary>
	void Update()
	{
		switch(CurrentState)
		{
		case GameState.Intro:
			UpdateIntroState();
			break;
		case GameState.BackgroundPopup:
			UpdateBackgroundPopupState();
			break;
		case GameState.NodesPopup:
			UpdatePopupNodesState();
			break;
		case GameState.LinksPopup:
			UpdatePopupLinksState();
			break;
		case GameState.FinishPopup:
			UpdateFinishPopupState();
			break;
		case GameState.Game:
			UpdateGameState();
			break;
		case GameState.BonusPoints:
			UpdateBonusPointState();
			break;
		case GameState.UITutorial:
			UpdateUITutorial();
			break;
		case GameState.VIPOutro:
			UpdateVIPOutroState();
			break;
		case GameState.StarProgressOutro:
			UpdateStarProgressOutro();
			break;
		case GameState.Pause:
			UpdatePauseState();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Runs every frame of Intro, so each panel is only shown when it is not already up; otherwise
	/// it would be reopened every frame.
	/// </summary>
	void UpdateIntroState()
	{
		if(Input.touchCount > 0)
		{
			SkipIntro = true;
		}
		if(SkipIntro)
		{
			// Restarting the current animation state at normalized time 1 jumps it to its end.
			BackgroundCamera.GetComponent<Animator>().Play(BackgroundCamera.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).nameHash, 0, 1.0f);
		}
		// After the first pass the static camera is active (unless disabled), so later frames and
		// ResetLevel's replays skip the animation wait.
		if(BackgroundCamera.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f || StaticBackgroundCamera.activeSelf || IsLandscapeMode)
		{
			// Non-premium players with no lives are stopped here; the level goes no further until
			// lives are bought or the panel is closed.
			if(UserData.Current.CurrentLives <= 0 && !UserData.Current.IsPremium)
			{
				if(!UIPanelsManagerScript.IsAnyPanelVisible)
				{
					Debug.Log("Show No More Lives");
					NoMoreLivesPanel.GetComponent<NoMoreLivesPanelScript>().ShowUp();
				}
			}
			else if(LevelData.IsLevelWithTutorial(m_currentLevelIndex) || (m_currentLevelIndex == DesignConstants.BOMB_UNLOCK_LEVEL && !UserData.Current.IsBombTutorialDone) || (m_currentLevelIndex == DesignConstants.MAGNET_UNLOCK_LEVEL && !UserData.Current.IsMagnetTutorialDone))
			{
				if(!TutorialPanel.activeSelf)
				{
					TutorialPanel.GetComponent<TutorialPanelScript>().SetupAndShow(m_currentLevelIndex);
				}
			}
			else
			{
				if(!LevelBriefPanel.activeSelf)
				{
					// The brief panel calls LevelBriefPanelDisplayFinished when it is done, which
					// starts BackgroundPopup; the jingle plays only the frame the panel opens.
					LevelBriefPanel.GetComponent<LevelBriefPanelScript>().SetupAndShow(CurrentLevelData, new System.Action(LevelBriefPanelDisplayFinished));
					SoundManagerScript.PlaySound(LevelStartJingle);
				}
			}
			if(!DisableStaticBackground)
			{
				BackgroundCamera.SetActive(false);
				StaticBackgroundCamera.SetActive(true);
				WorldBackground.SetActive(false);
			}
		}
	}

	public void LevelBriefPanelDisplayFinished()
	{
			SetCurrentState(GameState.BackgroundPopup);
	}


	/// <summary>
	/// InitLevelData set the scale to zero; with a duration of 0.5 s at 60 fps each frame adds
	/// about 0.033, reaching 1 after roughly 30 frames. The final step may overshoot, so the scale
	/// is snapped to exactly one.
	/// </summary>
	void UpdateBackgroundPopupState()
	{
		if(BoardBackground.transform.localScale.x < 1.0f)
		{
			float NewScale = Time.deltaTime/(float)BACKGROUND_POPUP_DURATION;
			BoardBackground.transform.localScale += new Vector3(NewScale, NewScale, NewScale);
		}
		else
		{
			BoardBackground.transform.localScale = Vector3.one;
			SetCurrentState(GameState.NodesPopup);
		}
	}

	/// <summary>
	/// Pops nodes one at a time. CreateNode leaves every node inactive, so an inactive node is one
	/// not yet popped; when none remains the links popup starts, which also covers a level with no
	/// nodes.
	/// </summary>
	void UpdatePopupNodesState()
	{
		if(m_currentPoppingObject == null)
		{
			bool bFoundOne = false;
			foreach(GameObject go in LevelNodes)
			{
				if(!go.activeSelf)
				{
					go.SetActive(true);
					m_currentPoppingObject = go;
					PoppingObjectOriginalScale = go.transform.localScale;
					go.transform.localScale = Vector3.zero;
					m_popupTimer = 0.0f;
					bFoundOne = true;
					SoundManagerScript.PlaySound(NodePopupSound);
					break;
				}
			}
			if(!bFoundOne)
			{
				SetCurrentState(GameState.LinksPopup);
			}
		}
		else
		{
			m_popupTimer += Time.deltaTime;
			// Each node gets an equal share, e.g. a duration of 2 s over 8 nodes gives 0.25 s per
			// node.
			double TimeByNode = NODES_POPUP_DURATION/LevelNodes.Count;
			if(m_popupTimer >= TimeByNode)
			{
				// The burst effect sits 2 units further along z with a random roll and a random
				// size between 1 and 3.
				Vector3 EffectPosition = m_currentPoppingObject.transform.position;
				EffectPosition.z += 2.0f;
				GameObject Effect = (GameObject)Instantiate(NodePopupEffectPrefab, EffectPosition, Quaternion.Euler(new Vector3(0.0f, 0.0f, Random.Range(0, 360))));
				float Scale = Random.Range(1.0f, 3.0f);
				Effect.transform.localScale = new Vector3(Scale, Scale, Scale);
				m_currentPoppingObject.transform.localScale = PoppingObjectOriginalScale;
				m_currentPoppingObject = null;
			}
			else
			{
				// Scale grows linearly for the first three quarters (0.4 of full size at 0.1 s of
				// 0.25 s), then holds at 1.25 times the original until the slot ends and is
				// snapped back, giving an overshoot.
				Vector3 NewScale = (PoppingObjectOriginalScale*(float)(m_popupTimer/TimeByNode));
				if(m_popupTimer > (3f*TimeByNode/4f))
				{
					NewScale = PoppingObjectOriginalScale+(PoppingObjectOriginalScale/4f);
				}
				m_currentPoppingObject.transform.localScale = NewScale;
			}
		}
	}

	/// <summary>
	/// Links are created with their renderer off. The first frame enables them all, records their
	/// full Y scale, flattens them to zero and zeroes the timer; then every link grows back
	/// together over LINKS_POPUP_DURATION. A link's length lies along its local Y, so scaling Y
	/// stretches it between its nodes.
	/// </summary>
	void UpdatePopupLinksState()
	{
		GameObject[] LinkObjects = GameObject.FindGameObjectsWithTag("Link");
		for(int i=0;i<LinkObjects.Length;++i)
		{
			if(!LinkObjects[i].renderer.enabled)
			{
				LinkObjects[i].renderer.enabled = true;
				m_linksOriginalScaleY.Add(LinkObjects[i].transform.localScale.y);
				LinkObjects[i].transform.localScale = new Vector3(LinkObjects[i].transform.localScale.x, 0, LinkObjects[i].transform.localScale.z);
				m_popupTimer = 0.0f;
			}
		}
		m_popupTimer += Time.deltaTime;
		if(m_popupTimer >= LINKS_POPUP_DURATION)
		{
			for(int i=0;i<LinkObjects.Length;++i)
			{
				LinkObjects[i].transform.localScale = new Vector3(LinkObjects[i].transform.localScale.x, m_linksOriginalScaleY[i], LinkObjects[i].transform.localScale.z);
			}
			SetCurrentState(GameState.FinishPopup);
		}
		else
		{
			for(int i=0;i<LinkObjects.Length;++i)
			{
				float TargetScaleY = m_linksOriginalScaleY[i]*(float)(m_popupTimer/LINKS_POPUP_DURATION);
				LinkObjects[i].transform.localScale = new Vector3(LinkObjects[i].transform.localScale.x, TargetScaleY, LinkObjects[i].transform.localScale.z);
			}
		}
	}

	/// <summary>
	/// Runs for a single frame because it always changes state: it spawns the starting blobs listed
	/// in NodesData, sets up the HUD counters, then enters the bomb or magnet tutorial or the Game
	/// state.
	/// </summary>
	void UpdateFinishPopupState()
	{
		for(int i=0;i<LevelNodes.Count;++i)
		{
			// Relies on LevelNodes[i] pairing with NodesData[i]; a BlobLevel of 0 means the node
			// starts empty.
			if(CurrentLevelData.NodesData[i].BlobLevel > 0)
			{
				GameObject blobObject = LevelNodes[i].GetComponent<NodeScript>().SpawnBlob(CurrentLevelData.NodesData[i].BlobLevel, true);
				BlobScript blobScript = blobObject.GetComponent<BlobScript>();
				if(blobScript.SpawnEffect != null)
				{
					GameObject spawnEffect = (GameObject)Instantiate(blobScript.SpawnEffect, blobObject.transform.position, Quaternion.identity);
					spawnEffect.renderer.sortingLayerName = "Foreground";
				}
			}
		}
		// Move-counted types show an action counter, timed types a time counter, and Clear or
		// unknown types no limit.
		switch(CurrentLevelData.LType)
		{
		case LevelData.LevelType.ActionLimited:
		case LevelData.LevelType.TargetToReach:
		case LevelData.LevelType.ScoreToReach:
		case LevelData.LevelType.VIP:
			m_uiScriptInstance.SetupLimit(Localization.Get("Action_Counter"), CurrentLevelData.LevelLimit.ToString());
			break;
		case LevelData.LevelType.TimeLimited:
		case LevelData.LevelType.Survival:
			m_uiScriptInstance.SetupLimit(Localization.Get("Time_Counter"), CurrentLevelData.LevelLimit.ToString());
			break;
		case LevelData.LevelType.Clear:
		default:
			m_uiScriptInstance.SetupNoLimit();
			break;
		}
		m_uiScriptInstance.UpdateBonusHolder(CurrentLevelData.LType);
		// The no-spawn icon only appears from FEATURE_UNLOCK_LEVEL_BLOB_RESPAWN onward.
		if(CurrentLevelData.LevelSpecialRule == LevelData.SpecialRule.NoSpawn && m_currentLevelIndex >= DesignConstants.FEATURE_UNLOCK_LEVEL_BLOB_RESPAWN)
		{
			m_uiScriptInstance.SetNoSpawnIcon(true);
		}
		else
		{
			m_uiScriptInstance.SetNoSpawnIcon(false);
		}
		m_uiScriptInstance.DisplayHud();
		if(m_currentLevelIndex == DesignConstants.BOMB_UNLOCK_LEVEL && !UserData.Current.IsBombTutorialDone)
		{
			SetCurrentState(GameState.UITutorial);
		}
		else if(m_currentLevelIndex == DesignConstants.MAGNET_UNLOCK_LEVEL && !UserData.Current.IsMagnetTutorialDone)
		{
			SetCurrentState(GameState.UITutorial);
		}
		else
		{
			SetCurrentState(GameState.Game);
		}
	}

	void UpdateBonusPointState()
	{
	}

	/// <summary>
	/// One frame of play: finish any pending action phases, judge win and loss over every node,
	/// count time, spawn blobs and watch the back key. Outcome checks run in a fixed priority, and
	/// later steps still run after a state change in the same frame.
	/// </summary>
	void UpdateGameState()
	{
		// Any visible panel pauses play; UpdatePauseState returns to Game once none is visible.
		if(UIPanelsManagerScript.IsAnyPanelVisible)
		{
			SetCurrentState(GameState.Pause);
			return;
		}

		// TargetNodeStillExist starts true and is cleared by unfinished action phases or by a
		// target node not at level 1.
		bool ActionLimitReached = false;
		bool TargetNodeStillExist = true;
		bool VIPSquirrelEaten;

		// Children of a node other than "SubNode" ones are read as blobs; a node with a single
		// child is skipped. A phase counts as finished only when no blob still has the matching
		// processed flag false.
		if(PlayerActionInProgress || BlobActionInProgress)
		{
			bool StillNodeOnActionPlayerActionPhase = false;
			bool StillNodeOnActionBlobActionPhase = false;
			bool StillBlobMovingPlayed = false;

			foreach(GameObject node in LevelNodes)
			{
				if(node.transform.childCount > 1)
				{
					for(int i=0 ; i<node.transform.childCount ; ++i)
					{
						if(!node.transform.GetChild(i).tag.Equals("SubNode"))
						{
							BlobScript currentBlob = node.transform.GetChild(i).GetComponent<BlobScript>();
							if(BlobActionInProgress)
							{
								if(!currentBlob.ActionHaveBeenProcessed)
								{
									StillNodeOnActionBlobActionPhase = true;
								}
							}
							if(PlayerActionInProgress)
							{
								if(!currentBlob.PlayerActionHaveBeenProcessed)
								{
									StillNodeOnActionPlayerActionPhase = true;
								}
							}
							if(PlayerMoveInProgress)
							{
								if(!currentBlob.PlayerMoveHaveBeenProcessed)
								{
									StillBlobMovingPlayed = true;
								}
							}
						}
					}
				}
			}
			if(!StillNodeOnActionBlobActionPhase)
			{
				BlobActionInProgress = false;
			}
			if(PlayerMoveInProgress && !StillBlobMovingPlayed)
			{
				PlayerMoveInProgress = false;
			}

			// The player action ends once every blob has processed it; only then are the action
			// limit and the combo evaluated, so a move-limited loss waits for the blobs to settle.
			if(PlayerActionInProgress  && !StillNodeOnActionPlayerActionPhase)
			{
				PlayerActionInProgress = false;
				Debug.Log("Remove Action");
				// Action Limit
				if(CurrentLevelData.IsActionLimitedLevel && ActionCount >= LevelData.Levels[m_currentLevelIndex].LevelLimit + m_bonusActions)
				{
					ActionLimitReached = true;
				}
				if(BlobExplodedDuringAction)
				{
					ComboMultiplicator++;
				}
				else
				{
					ComboMultiplicator = 1;
				}
				BlobExplodedDuringAction = false;
			}

			// While either phase is still running, a target level is not treated as reached.
			if(StillNodeOnActionPlayerActionPhase || StillNodeOnActionBlobActionPhase)
			{
				TargetNodeStillExist = false;
			}
		}

		// bUnspawnedBlobFound stays true only when every node is empty or holds a level-0 blob.
		// bNoMorePossibleMove is cleared by a level-1 blob off a VIP node, by a level-0 blob, or
		// by an empty node that is neither VIP nor teleport.
		bool bUnspawnedBlobFound = true;
		bool bNoMorePossibleMove = true;
		VIPSquirrelEaten = false;
		// check end of level
		foreach(GameObject node in LevelNodes)
		{
			NodeScript	nodeScript = node.GetComponent<NodeScript>();
			if(!nodeScript.IsEmpty)
			{
				BlobScript currentBlob = nodeScript.CurrentBlobLinkedToNode.GetComponent<BlobScript>();
				int currentBlobLevel = currentBlob.m_level;
				if(currentBlobLevel > 0)
				{
					bUnspawnedBlobFound = false;
					if(currentBlobLevel < 2 && !nodeScript.IsVIP)
					{
						bNoMorePossibleMove = false;
					}
					// A blob on a VIP node whose both phases are processed means the VIP was
					// eaten; the blob is removed only once no phase is pending.
					if(currentBlob.ActionHaveBeenProcessed && currentBlob.PlayerActionHaveBeenProcessed)
					{
						if(nodeScript.IsVIP)
						{
							VIPSquirrelEaten = true;
							if(!PlayerActionInProgress && !BlobActionInProgress)
							{
								Destroy(currentBlob.gameObject);
							}
						}
					}
				}
				else
				{
					bNoMorePossibleMove = false;
				}
				// On a target level a target node holding a blob not at level 1, and on any level
				// a target holding an exploded blob, means the target is not reached.
				if( (CurrentLevelData.LType == LevelData.LevelType.TargetToReach && currentBlobLevel != 1) || currentBlob.Exploded)
				{
					if(nodeScript.IsTarget)
					{
						TargetNodeStillExist = false;
					}
				}
			}
			else
			{
				// An empty target node also fails a target level.
				if(CurrentLevelData.LType == LevelData.LevelType.TargetToReach && nodeScript.IsTarget)
				{
					TargetNodeStillExist = false;
				}
				if(!nodeScript.IsVIP && nodeScript.m_type != NodeData.NODE_TYPE.TELEPORT)
				{
					bNoMorePossibleMove = false;
				}
			}
		}

		// An emptied board wins every type except ScoreToReach, which does nothing, and
		// TargetToReach, which loses. Then come, in order: VIP eaten, target reached, stuck board,
		// action limit and the no-spawn check.
		if(bUnspawnedBlobFound)
		{
			switch(CurrentLevelData.LType)
			{
			case LevelData.LevelType.Clear:
				SetCurrentState(GameState.StarProgressOutro);
				break;
			case LevelData.LevelType.ActionLimited:
				SetCurrentState(GameState.StarProgressOutro);
				break;
			case LevelData.LevelType.TimeLimited:
				SetCurrentState(GameState.StarProgressOutro);
				break;
			case LevelData.LevelType.Survival:
				SetCurrentState(GameState.StarProgressOutro);
				break;
			case LevelData.LevelType.ScoreToReach:
				break;
			case LevelData.LevelType.TargetToReach:
				SetCurrentState(GameState.GameOver);
				break;
			case LevelData.LevelType.VIP:
				SetCurrentState(GameState.StarProgressOutro);
				break;
			default:
				break;
			}
		}
		else if(CurrentLevelData.LType == LevelData.LevelType.VIP && VIPSquirrelEaten && !PlayerActionInProgress && !BlobActionInProgress)
		{
			SoundManagerScript.PlaySound(SquirrelChewSound);
			SetCurrentState(GameState.VIPOutro);
		}
		else if(CurrentLevelData.LType == LevelData.LevelType.TargetToReach && TargetNodeStillExist)
		{
			SetCurrentState(GameState.StarProgressOutro);
		}
		else if(bNoMorePossibleMove)
		{
			m_noMorePossibleMoves = true;
			SetCurrentState(GameState.GameOver);
		}
		else if(ActionLimitReached)
		{
			SetCurrentState(GameState.GameOver);
		}
		else if(CurrentLevelData.LevelSpecialRule == LevelData.SpecialRule.NoSpawn)
		{
			GameObject[] blobGOs = GameObject.FindGameObjectsWithTag("Blob");
			bool levelOneBlobFound = false;
			foreach(GameObject blobGO in blobGOs)
			{
				BlobScript blobScript = blobGO.GetComponent<BlobScript>();
				if(blobScript != null && blobScript.m_level == 1)
				{
					levelOneBlobFound = true;
					break;
				}
			}
			if(!levelOneBlobFound)
			{
				if(blobGOs.Length > 0)
				{
					m_noMorePossibleMoves = true;
				}
				Debug.Log("WUT !?");
				SetCurrentState(GameState.GameOver);
			}
		}
		// Time keeps counting even if this frame already changed state. With a limit of 60 and
		// 12.4 s played, 47.6 is shown rounded as "48"; below zero the level is lost.
		CurrentLevelTime += Time.deltaTime;
		if(CurrentLevelData.IsTimeLimitedLevel)
		{
			float TimeLeft = LevelData.Levels[m_currentLevelIndex].LevelLimit - CurrentLevelTime;
			if(TimeLeft >= 0)
			{
				m_uiScriptInstance.UpdateGameLimitLeft(TimeLeft.ToString("0"));
			}
			else
			{
				SetCurrentState(GameState.GameOver);
			}
		}

		// Blob Spawn
		if(CurrentLevelData.LevelSpecialRule != LevelData.SpecialRule.NoSpawn && CurrentState == GameState.Game)
		{
			m_spawnTimer += Time.deltaTime;
			if(m_spawnTimer >= Spawn_Frequency)
			{
				SpawnBlob();
				m_spawnTimer = 0.0f;
			}
		}
		HandleBackKey();
	}

	/// <summary>
	/// Escape opens the pause menu only when no other panel is showing.
	/// </summary>
	void HandleBackKey()
	{
		if(Input.GetKeyDown(KeyCode.Escape) && !UIPanelsManagerScript.IsAnyPanelVisible)
		{
			PauseButtonClick();
		}
	}

	/// <summary>
	/// Until the bomb (slot 1) or magnet (slot 2) bonus is selected, the arrow points at the
	/// step-one UI widget, offset by a fifth of its extents right and down: centre (0,0) with
	/// extents (0.5,0.3) gives (0.1,-0.06). Once selected, HandleBonus moves the arrow to the board
	/// target.
	/// </summary>
	void UpdateUITutorial()
	{
		if(!m_uiScriptInstance.IsBonusSelected(1) && !m_uiScriptInstance.IsBonusSelected(2))
		{
			Bounds ObjectBounds = new Bounds();
			
			if(m_currentLevelIndex == DesignConstants.MAGNET_UNLOCK_LEVEL)
			{
				ObjectBounds = NGUIMath.CalculateAbsoluteWidgetBounds(TutorialMagnetStep1Target.transform);
			}
			else if(m_currentLevelIndex == DesignConstants.BOMB_UNLOCK_LEVEL)
			{
				ObjectBounds = NGUIMath.CalculateAbsoluteWidgetBounds(TutorialBombStep1Target.transform);
			}
			Vector3 NewArrowPosition = ObjectBounds.center;
			NewArrowPosition.x += 0.20f * ObjectBounds.extents.x;
			NewArrowPosition.y -= 0.20f * ObjectBounds.extents.y;
			m_uiScriptInstance.SetupTutorialArrow(NewArrowPosition);
		}
	}

	void UpdateVIPOutroState()
	{
		m_VIPOutroDelayTimer += Time.deltaTime;
		if(m_VIPOutroDelayTimer >= VIPOutroDelayDuration)
		{
			SetCurrentState(GameState.GameOver);
		}
	}

	/// <summary>
	/// Only NORMAL nodes take spawns. When no level-1 blob sits on a normal node and an empty
	/// normal node exists, one of those is picked at random; otherwise the pick is among empty
	/// normal nodes and normal nodes whose blob is below BlobsMaxLevel. If neither list has
	/// entries, nothing spawns.
	/// </summary>
	void SpawnBlob()
	{
		bool LevelOneFound = false;
		List<GameObject> EmptyNodes = new List<GameObject>();
		foreach(GameObject node in LevelNodes)
		{
			NodeScript nodeScript = node.GetComponent<NodeScript>();
			if(!nodeScript.IsEmpty && nodeScript.CurrentBlobOnNode != null && nodeScript.CurrentBlobOnNode.GetComponent<BlobScript>().m_level == 1 && nodeScript.m_type == NodeData.NODE_TYPE.NORMAL)
			{
				LevelOneFound = true;
			}
			else if(nodeScript.IsEmpty	 && nodeScript.m_type == NodeData.NODE_TYPE.NORMAL)
			{
				EmptyNodes.Add(node);
			}
		}
		if(!LevelOneFound && EmptyNodes.Count > 0)
		{
			// Random.Range with int bounds excludes the upper bound, so the index is always valid.
			GameObject FreeSpot = EmptyNodes[Random.Range(0, EmptyNodes.Count)];
			SpawnOnNode(FreeSpot);
		}
		else
		{
			List<GameObject> UpgradeableNode = new List<GameObject>();
			foreach(GameObject node in LevelNodes)
			{
				NodeScript nodeScript = node.GetComponent<NodeScript>();
				if((nodeScript.IsEmpty && nodeScript.m_type == NodeData.NODE_TYPE.NORMAL)  ||  ((nodeScript.CurrentBlobOnNode != null && nodeScript.CurrentBlobOnNode.GetComponent<BlobScript>().m_level < CurrentLevelData.BlobsMaxLevel && nodeScript.m_type == NodeData.NODE_TYPE.NORMAL)))
				{
					UpgradeableNode.Add(node);
				}
			}
			if(UpgradeableNode.Count > 0)
			{
				GameObject FreeSpot = UpgradeableNode[Random.Range(0, UpgradeableNode.Count)];
				SpawnOnNode(FreeSpot);
			}
		}
	}

	void SpawnOnNode(GameObject p_targetNode)
	{
		// Every automatic spawn passes level 0 to the node's SpawnBlob.
		p_targetNode.GetComponent<NodeScript>().SpawnBlob(0, true);
	}

	/// <summary>
	/// Builds a column-major grid of cell centres, then creates one inactive node per NodesData
	/// entry at its grid slot, then links or teleport pairs from LinksData.
	/// </summary>
	public void GenerateLevel(int p_level)
	{
		LevelData CurrentLevel = LevelData.Levels[p_level];
		List<Vector3> AdjustedNodesGridPosition = new List<Vector3>();
		// Cell size is truncated to an int; a 600 by 800 area with 6 columns gives 100, x running
		// -300..200 and y -400..300, each shifted by 50 to the cell centre. With 8 rows, grid
		// index 9 is column 1, row 1, at (-150,-350).
		int nodeScale = (int)(GameAreaSize.x / NodeGridSize.x);
		int x = (int) (-GameAreaSize.x) / 2;
		while(x < (GameAreaSize.x / 2))
		{
			int y = (int) (-GameAreaSize.y) / 2;
			while(y < (GameAreaSize.y / 2))
			{
				AdjustedNodesGridPosition.Add(new Vector3(x + (nodeScale / 2), y + (nodeScale / 2)));
				y += nodeScale;
			}
			x+= nodeScale;
		}

		List<Vector3> nodesPositions = new List<Vector3>();
		foreach (NodeData nodeData in CurrentLevel.NodesData)
		{
			// NodeData.Index selects the grid slot, so it must fall within the number of generated
			// cells.
			nodesPositions.Add(AdjustedNodesGridPosition[nodeData.Index]);
		}

		BlobLevelByNodeIndex = new List<int>();
		foreach (NodeData nodeData in CurrentLevel.NodesData)
		{
			BlobLevelByNodeIndex.Add(nodeData.BlobLevel);
		}

		// Nodes keep NodesData order and are named "Node" plus that index.
		LevelNodes = new List<GameObject>();
		for(int i=0;i<nodesPositions.Count;++i)
		{
			GameObject nodeObject = CreateNode(nodesPositions[i], CurrentLevel.NodesData[i].m_type);
			nodeObject.name = "Node"+i;
			LevelNodes.Add(nodeObject);
		}

		GenerateBoardBackground();

		// Gnération des Liens

		List<List<GameObject>> TeleportNodes = new List<List<GameObject>>();
		// Link endpoints are found by comparing node positions with the grid slots of the link's
		// indices.
		foreach (LinkData linkData in CurrentLevel.LinksData)
		{
			GameObject startNode = null;
			GameObject endNode = null;
			foreach(GameObject node in LevelNodes)
			{
				if(node.transform.position == AdjustedNodesGridPosition[linkData.StartNodeIndex])
				{
					startNode = node;
				}
				else if(node.transform.position == AdjustedNodesGridPosition[linkData.EndNodeIndex])
				{
					endNode  = node;
				}
			}


			NodeScript StartNodeScript =startNode.GetComponent<NodeScript>();
			NodeScript EndNodeScript = endNode.GetComponent<NodeScript>();

			// Teleport links get no visible object; both ends record each other and share a group
			// number. A node joins the group that already holds its partner, otherwise both start
			// a new group: links A-B then B-C put A, B and C in group 0.
			if(linkData.m_type == LinkData.LINK_TYPE.TELEPORT)
			{
				// Teleport Behavior
				if(StartNodeScript.ConnectedTeleporterNodes == null)
				{
					StartNodeScript.ConnectedTeleporterNodes = new List<GameObject>();
				}
				if(EndNodeScript.ConnectedTeleporterNodes == null)
				{
					EndNodeScript.ConnectedTeleporterNodes = new List<GameObject>();
				}
				
				StartNodeScript.ConnectedTeleporterNodes.Add(endNode);
				EndNodeScript.ConnectedTeleporterNodes.Add(startNode);

				if(TeleportNodes.Count == 0)
				{
					TeleportNodes.Add(new List<GameObject>());
					TeleportNodes[0].Add(startNode);
					TeleportNodes[0].Add(endNode);
					StartNodeScript.SetupTeleportPath(0);
					EndNodeScript.SetupTeleportPath(0);
				}
				else
				{
					bool HasBeenAdded = false;
					for(int j=0 ; j<TeleportNodes.Count ; ++j)
					{
						if(TeleportNodes[j].Contains(startNode))
						{
							TeleportNodes[j].Add(endNode);
							EndNodeScript.SetupTeleportPath(j);
							HasBeenAdded = true;
						}
						else if(TeleportNodes[j].Contains(endNode))
						{
							TeleportNodes[j].Add(startNode);
							StartNodeScript.SetupTeleportPath(j);
							HasBeenAdded = true;
						}
					}
					if(!HasBeenAdded)
					{
						TeleportNodes.Add(new List<GameObject>());
						int NewListIndex = TeleportNodes.Count -1;
						TeleportNodes[NewListIndex].Add(startNode);
						TeleportNodes[NewListIndex].Add(endNode);
						StartNodeScript.SetupTeleportPath(NewListIndex);
						EndNodeScript.SetupTeleportPath(NewListIndex);
					}
				}
			}
			else
			{
				// Lazy Init
				if(StartNodeScript.ConnectedNodes == null)
				{
					StartNodeScript.ConnectedNodes = new List<GameObject>();
				}
				if(EndNodeScript.ConnectedNodes == null)
				{
					EndNodeScript.ConnectedNodes = new List<GameObject>();
				}
				
				StartNodeScript.ConnectedNodes.Add(endNode);
				EndNodeScript.ConnectedNodes.Add(startNode);

				float distance = Vector3.Distance(startNode.transform.position, endNode.transform.position);
				Vector3 newPosition = Vector3.MoveTowards(startNode.transform.position, endNode.transform.position, distance/2);
				Vector3 direction = startNode.transform.position - endNode.transform.position;
				float rotation = Mathf.Atan2(direction.y, direction.x);
				GameObject linkObject = (GameObject)Instantiate(LinkPrefab, newPosition, Quaternion.Euler(0, 0, (rotation * Mathf.Rad2Deg) + 90) );
				linkObject.transform.localScale = new Vector3(0.25f, distance, 0.25f);
				// Pushed 0.1 along z behind the nodes, parented to the manager and hidden until
				// the links popup.
				linkObject.transform.localPosition += new Vector3(0.0f, 0.0f, 0.10f);
				linkObject.transform.parent = transform;
				linkObject.renderer.enabled = false;
				LinkScript linkScript = linkObject.GetComponent<LinkScript>();
				if(linkScript != null && linkData != null)
				{
					linkScript.Init(startNode, endNode, linkData.m_type, linkData.m_state);
				}
			}
		}
	}

	/// <summary>
	/// X bounds are read from the first and last node in list order. For Y from -350 to 350 the
	/// height is 700 and the centre Y is 350 - 350 = 0.
	/// </summary>
	void GenerateBoardBackground()
	{
		// Nodes at x -150 and 250 give a width of 400; with a side size of 100 and a margin of 0.5
		// the child is scaled to 400/100 + 2*0.5 = 5, and the board centres at x 50.
		float minX = LevelNodes[0].transform.position.x;
		float maxX = LevelNodes[LevelNodes.Count-1].transform.position.x;
		float maxY = LevelNodes[0].transform.position.y;
		float minY = LevelNodes[LevelNodes.Count-1].transform.position.y;
		foreach(GameObject node in LevelNodes)
		{
			if(node.transform.position.y < minY)
			{
				minY = node.transform.position.y;
			}
			if(node.transform.position.y > maxY)
			{
				maxY = node.transform.position.y;
			}
		}
		float Width = Mathf.Abs(minX-maxX);
		float Height = Mathf.Abs(minY-maxY);
		// Scales the first child, not the root, whose scale the background popup animates from
		// zero.
		BoardBackground.transform.GetChild(0).transform.localScale = new Vector3((Width/BoardBackgroundSideSize) + (2*BoardGameBorderMargin), (Height/BoardBackgroundSideSize) + (2*BoardGameBorderMargin), 1);

		BoardBackground.transform.localPosition = new Vector3(minX + (Width/2.0f), maxY - (Height/2.0f), 1.0f);
	}

	bool IsLinkedTo(List<int>[] p_linksByNodes, int p_startLink, int p_targetLink, List<int> p_alreadyTestedNode)
	{
		foreach(int i in p_linksByNodes[p_startLink])
		{
			if(i == p_targetLink) return true; 
			if(!p_alreadyTestedNode.Contains(i))
			{
				p_alreadyTestedNode.Add(i);
				if(IsLinkedTo(p_linksByNodes, i, p_targetLink, p_alreadyTestedNode)) return true;
			}
		}
		return false;
	}

	Vector3 GetRandomNodePosition()
	{
		float RandomX = Random.Range(-GameAreaSize.x/2, GameAreaSize.x/2);
		float RandomY = Random.Range(-GameAreaSize.y/2, GameAreaSize.y/2);
		return new Vector3(RandomX, RandomY, 0);
	}

	GameObject CreateNode(Vector2 p_position, NodeData.NODE_TYPE p_type)
	{
		Vector3 Position = new Vector3(p_position.x, p_position.y, 0);
		// Nodes start inactive on the manager's layer; UpdatePopupNodesState activates them one by
		// one.
		GameObject NodeObject = (GameObject)Instantiate(NodePrefab, Position, Quaternion.identity);
		NodeObject.transform.parent = transform;
		NodeObject.layer = transform.gameObject.layer;
		NodeObject.SetActive(false);
		NodeObject.GetComponent<NodeScript>().Init(p_type);

		return NodeObject;
	}

	public void RestartGame()
	{
		// Always returns to the first level.
		GoToLevel(0);
	}

	/// <summary>
	/// Moving to a newly unlocked level, leaving the last level of the current world or running
	/// past the final level loads that world's level-selection scene; any other next level is built
	/// in place. With CurrentWorldLastLevelIndex 19, finishing index 19 makes it 20 and 20-1 equals
	/// 19, so the selection scene loads.
	/// </summary>
	public void NextLevelClick()
	{
		LevelVictoryPanel.GetComponent<LevelVictoryPanelScript>().Disable();
		m_currentLevelIndex++;
		if(m_currentLevelIndex < LevelData.Levels.Count)
		{			
			if(m_currentLevelIndex == SessionData.Current.NewLevelUnlocked || (m_currentLevelIndex-1) == SessionData.Current.CurrentWorldLastLevelIndex)
			{
				LoadingPanel.SetActive(true);
				Application.LoadLevel("LevelSelection"+UserData.Current.CurrentWorld);
			}
			else
			{
				GoToLevel(m_currentLevelIndex);
			}
		}
		else
		{
			LoadingPanel.SetActive(true);
			Application.LoadLevel("LevelSelection"+UserData.Current.CurrentWorld);
		}
	}

	/// <summary>
	/// Destroy takes effect at the end of the frame, so old objects still exist while GenerateLevel
	/// runs; GenerateLevel matches links against the new LevelNodes list, not tags, so old nodes
	/// are not picked up.
	/// </summary>
	public void GoToLevel(int p_level)
	{
		GameObject[] blobs =	GameObject.FindGameObjectsWithTag("Blob");
		foreach(GameObject Blob in blobs)
		{
			Destroy(Blob);
		}
		
		GameObject[] links =	GameObject.FindGameObjectsWithTag("Link");
		foreach(GameObject Link in links)
		{
			Destroy(Link);
		}
		
		GameObject[] nodes =	GameObject.FindGameObjectsWithTag("Node");
		foreach(GameObject Node in nodes)
		{
			Destroy(Node);
		}
		
		GameObject[] frontNodes =	GameObject.FindGameObjectsWithTag("NodeFront");
		foreach(GameObject Node in frontNodes)
		{
			Destroy(Node);
		}
		
		// The index is updated before InitLevelData so the pause menu is set up with the new
		// level's data.
		m_currentLevelIndex = p_level;
		InitLevelData();
		GenerateLevel(p_level);
		SetCurrentState(GameState.Intro);
		SessionData.Current.CurrentlyPlayedLevelIndex = p_level;
	}

	/// <summary>
	/// Replays the current level without rebuilding it: blobs are destroyed, VIP nodes reset, nodes
	/// deactivated and link renderers hidden, so the node and link popups run again from Intro.
	/// </summary>
	public void ResetLevel()
	{
		BoardBackground.audio.Stop();
		GameObject[] blobs =	GameObject.FindGameObjectsWithTag("Blob");
		foreach(GameObject Blob in blobs)
		{
			Destroy(Blob);
		}
		InitLevelData();
		GameObject[] Nodes =	GameObject.FindGameObjectsWithTag("Node");
		foreach(GameObject Node in Nodes)
		{
			NodeScript nodeScript = Node.GetComponent<NodeScript>();
			if(nodeScript.IsVIP)
			{
				nodeScript.ResetContent();
			}
			Node.SetActive(false);
		}

		GameObject[] links =	GameObject.FindGameObjectsWithTag("Link");
		foreach(GameObject link in links)
		{
			link.renderer.enabled = false;
		}
		SetCurrentState(GameState.Intro);
	}

	/// <summary>
	/// Retrying from the lost panel does not remove a life here.
	/// </summary>
	public void LostRestartLevelClick()
	{
		LevelLostPanel.GetComponent<LevelLostPanelScript>().Hide();
		ResetLevel();
		AnalyticManagerScript.LevelRetry(m_currentLevelIndex);
	}

	public void VictoryRestartLevelClick()
	{
		LevelVictoryPanel.GetComponent<LevelVictoryPanelScript>().Hide();
		ResetLevel();
	}

	/// <summary>
	/// A non-premium player who has already spent a move or time on a limited level must confirm
	/// losing a life; otherwise the pause menu hides and then calls ResetLevel, with the
	/// CallAfterHide set by PauseButtonClick cleared first.
	/// </summary>
	public void PauseRestartLevelClick()
	{
		if(!UserData.Current.IsPremium && ((CurrentLevelData.IsActionLimitedLevel && ActionCount > 0) || (CurrentLevelData.IsTimeLimitedLevel && CurrentLevelTime > 0.0f)))
		{
			LoseLifeWarningPanel.GetComponent<LoseLifeWarningPanelScript>().SetupAndShow(ConfirmRestartClick);
		}
		else
		{
			PausePanelScript pausePanelScript = PauseMenuPanel.GetComponent<PausePanelScript>();
			pausePanelScript.CallAfterHide = null;
			pausePanelScript.HideAndCall(new EventDelegate(new EventDelegate.Callback(ResetLevel)));
		}
	}
	/// <summary>
	/// Called from the life warning: hides the pause menu with ResetLevel as its follow-up, takes
	/// one life and reports a retry.
	/// </summary>
	public void ConfirmRestartClick()
	{
		PausePanelScript pausePanelScript = PauseMenuPanel.GetComponent<PausePanelScript>();
		pausePanelScript.CallAfterHide = null;
		pausePanelScript.HideAndCall(new EventDelegate(new EventDelegate.Callback(ResetLevel)));
		UserData.Current.RemoveLife();
		LoseLifeWarningPanel.GetComponent<MyUIPanelScript>().Hide();
		AnalyticManagerScript.LevelRetry(m_currentLevelIndex);
	}

	/// <summary>
	/// Per-level reset shared by Start, GoToLevel and ResetLevel: counters back to zero, combo to
	/// 1, bonus selection and timers cleared, all result panels closed, and the board background
	/// scale zeroed as the start point of BackgroundPopup.
	/// </summary>
	void InitLevelData()
	{
		TotalScore = 0;
		ComboMultiplicator = 1;
		ActionCount = 0;
		m_bonusActions = 0;
		CurrentLevelTime = 0;
		ExplodedCount = 0;
		m_uiScriptInstance.ResetHud();
		CurrentBonus = Bonus.BONUS_TYPE.NONE;
		m_safetyBlobSpawned = false;
		m_safetyBlobSpawnDelayTimer = 0;
		m_spawnTimer = 0.0f;
		LevelBriefPanel.SetActive(false);
		LevelLostPanel.SetActive(false);
		LevelVictoryPanel.GetComponent<LevelVictoryPanelScript>().Disable();
		PauseMenuPanel.SetActive(false);
		TutorialPanel.SetActive(false);
		NoMoreLivesPanel.SetActive(false);
		LevelCompletePanel.SetActive(false);
		LevelCompletePanel.GetComponent<TweenPosition>().ResetToBeginning();
		PauseMenuPanel.GetComponent<PausePanelScript>().Setup(m_currentLevelIndex, CurrentLevelData);
		BoardBackground.transform.localScale = Vector3.zero;

		m_noMorePossibleMoves = false;

		UIPanelsManagerScript.ClearStack();
	}

	/// <summary>
	/// Sums BLOBS_SCORES for each exploded blob's level and multiplies by the combo: if two blobs
	/// scored 10 and 30 at combo 3, 120 is added. Combo 2, 3 and 4 or more each play a random clip
	/// from their own list.
	/// </summary>
	public void HandleBlobScore(List<int> p_explodedBlobs, Vector3 p_position)
	{
		int TotalAdd = 0;
		foreach(int explodedBlobLevel in p_explodedBlobs)
		{
			TotalAdd += DesignConstants.BLOBS_SCORES[explodedBlobLevel];
		}
		TotalAdd *= ComboMultiplicator;

		m_uiScriptInstance.DisplayScore(TotalAdd, p_position);
		TotalScore += TotalAdd;
		if(ComboMultiplicator > 1)
		{
			m_uiScriptInstance.DisplayCombo(ComboMultiplicator, p_position);
			if(ComboMultiplicator == 2)
			{
				SoundManagerScript.PlaySound(Combo2XSounds[Random.Range(0, Combo2XSounds.Count)]);
			}else if(ComboMultiplicator == 3)
			{
				SoundManagerScript.PlaySound(Combo3XSounds[Random.Range(0, Combo3XSounds.Count)]);
			}else if(ComboMultiplicator > 3)
			{
				SoundManagerScript.PlaySound(Combo4XSounds[Random.Range(0, Combo4XSounds.Count)]);
			}
		}
		UpdateStarProgressBar();
	}

	public void UpdateStarProgressBar()
	{
		m_uiScriptInstance.UpdateStarsProgress(TotalScore, CurrentLevelData.StarsRequirements);
	}

	/// <summary>
	/// The remaining-move counter is only refreshed while ActionCount is within the limit, so it
	/// never displays a negative count. Starts the player action phase that UpdateGameState closes.
	/// </summary>
	public void ActionPerformedByPlayer()
	{
		ActionCount++;
		if(CurrentLevelData.IsActionLimitedLevel && ActionCount <= LevelData.Levels[m_currentLevelIndex].LevelLimit + m_bonusActions)
		{	
			m_uiScriptInstance.UpdateGameLimitLeft(ActionsLeft.ToString());
		}
		
		StartPlayerAction();
	}

	public void StartPlayerAction()
	{
		PlayerActionInProgress = true;
		PlayerMoveInProgress = true;
	}

	public void StartNonPlayerAction()
	{
		BlobActionInProgress = true;
	}

	public void GoHomeClick()
	{
		// The life warning applies as in PauseRestartLevelClick, except when the level already
		// ended in Victory or GameOver.
		if(!UserData.Current.IsPremium && CurrentState != GameState.Victory && CurrentState != GameState.GameOver && ((CurrentLevelData.IsActionLimitedLevel && ActionCount > 0) || (CurrentLevelData.IsTimeLimitedLevel && CurrentLevelTime > 0.0f)))
		{
			LoseLifeWarningPanel.GetComponent<LoseLifeWarningPanelScript>().SetupAndShow(ConfirmGoHomeClick);
		}
		else
		{
			m_uiScriptInstance.HideAd();
			LoadingPanel.SetActive(true);
			Application.LoadLevel("levelSelection"+UserData.Current.CurrentWorld);
		}
	}

	/// <summary>
	/// Takes one life, then leaves for the level-selection scene.
	/// </summary>
	public void ConfirmGoHomeClick()
	{
		UserData.Current.RemoveLife();
		LoseLifeWarningPanel.GetComponent<MyUIPanelScript>().Hide();
		m_uiScriptInstance.HideAd();
		LoadingPanel.SetActive(true);
		Application.LoadLevel("levelSelection"+UserData.Current.CurrentWorld);
	}

	public void TutorialPanelClick()
	{
		TutorialPanel.GetComponent<TutorialPanelScript>().Hide();
		SetCurrentState(GameState.BackgroundPopup);
	}

	/// <summary>
	/// The HUD is hidden while paused and shown again through CallAfterHide when the pause panel
	/// hides; the visible panel also makes UpdateGameState enter Pause.
	/// </summary>
	public void PauseButtonClick()
	{
		UIPanelsManagerScript.HideAllPanels();
		PausePanelScript popup = PauseMenuPanel.GetComponent<PausePanelScript>();
		popup.ShowUp();
		popup.CallAfterHide = delegate {
			m_uiScriptInstance.DisplayHud();
			};
		m_uiScriptInstance.HideHud();
	}

	public void ContinueButtonClick()
	{
		PauseMenuPanel.GetComponent<PausePanelScript>().Hide();
		m_uiScriptInstance.DisplayHud();
	}

	public void BackToEditor()
	{
		Application.LoadLevel("LevelEditor");
	}

	public void CopyDebugToClipboard()
	{
		TextEditor te = new TextEditor();
		te.content = new GUIContent(PlayerPrefs.GetString("DEBUG"));
		te.SelectAll();
		te.Copy();
	}

	/// <summary>
	/// During UITutorial only the slot being taught works: slot 1 on the bomb unlock level, slot 2
	/// on the magnet unlock level, and slot 0 never.
	/// </summary>
	public void Bonus1SlotClick()
	{
		if(CurrentState != GameState.UITutorial)
		{
			HandleBonus(0);
		}
	}

	public void Bonus2SlotClick()
	{
		if(CurrentState != GameState.UITutorial || m_currentLevelIndex == DesignConstants.BOMB_UNLOCK_LEVEL)
		{
			HandleBonus(1);
		}
	}
	public void Bonus3SlotClick()
	{
		if(CurrentState != GameState.UITutorial || m_currentLevelIndex == DesignConstants.MAGNET_UNLOCK_LEVEL)
		{
			HandleBonus(2);
		}
	}

	/// <summary>
	/// With charges left, a bomb or magnet click toggles selection and sets CurrentBonus, while the
	/// charge itself is spent later through BonusUsed; moves are applied immediately. With no
	/// charges the matching purchase panel opens instead.
	/// </summary>
	void HandleBonus(int p_slotIndex)
	{
		Bonus.BONUS_TYPE currentBonusType = UserData.Current.Bonuses[p_slotIndex].m_type;
		if(UserData.Current.Bonuses[p_slotIndex].Counter > 0)
		{
			switch(currentBonusType)
			{
			case Bonus.BONUS_TYPE.BOMB:
			case Bonus.BONUS_TYPE.MAGNET:
				if(m_uiScriptInstance.IsBonusSelected(p_slotIndex))
				{
					m_uiScriptInstance.UnselectBonus();
					CurrentBonus = Bonus.BONUS_TYPE.NONE;
				}
				else
				{
					m_uiScriptInstance.UnselectBonus();
					m_uiScriptInstance.SelectBonus(p_slotIndex);
					CurrentBonus = currentBonusType;
					if(CurrentState == GameState.UITutorial)
					{
						Vector3 TargetPosition = Vector3.zero;
						if(m_currentLevelIndex == DesignConstants.BOMB_UNLOCK_LEVEL)
						{
							TargetPosition = TutorialTargetObject.transform.position;
						}
						else if(m_currentLevelIndex == DesignConstants.MAGNET_UNLOCK_LEVEL)
						{
							TargetPosition = TutorialTargetObject.transform.position;
						}
						// Converts the target node's world position to the screen through the main
						// camera, then to world space of the camera named "UI Camera", so the
						// arrow overlays the node.
						Vector3 TargetScreenPos = Camera.main.WorldToScreenPoint(TargetPosition);
						Camera UICamera = GameObject.Find("UI Camera").camera;
						m_uiScriptInstance.SetupTutorialArrow(UICamera.ScreenToWorldPoint(TargetScreenPos));
					}
				}
				break;
			case Bonus.BONUS_TYPE.MOVES:
				UseMoveBonus();
				break;
			default:
				break;
			}
		}
		else
		{
			switch(currentBonusType)
			{
				case Bonus.BONUS_TYPE.BOMB:
					BuyBombsPanel.GetComponent<BuyThingsPanelScript>().ShowUp();
					AnalyticManagerScript.ViewBombPurchase();
					break;
				case Bonus.BONUS_TYPE.MAGNET:
					BuyMagnetsPanel.GetComponent<BuyThingsPanelScript>().ShowUp();
					AnalyticManagerScript.ViewMagnetPurchase();
					break;
				case Bonus.BONUS_TYPE.MOVES:
						BuyMovesPanel.GetComponent<BuyThingsPanelScript>().ShowUp();
						AnalyticManagerScript.ViewMovesPurchase();
						break;
			}
		}
	}

	/// <summary>
	/// Once the first slot of the used type is decremented, CurrentBonus becomes NONE, so at most
	/// one slot loses a charge. If this happens during the tutorial, the tutorial is saved as done
	/// and play resumes.
	/// </summary>
	public void BonusUsed()
	{
		if(CurrentBonus != Bonus.BONUS_TYPE.NONE)
		{
			foreach(Bonus currentBonus in UserData.Current.Bonuses)
			{
				if(currentBonus != null && currentBonus.m_type == CurrentBonus)
				{
					currentBonus.Counter--;
					CurrentBonus = Bonus.BONUS_TYPE.NONE;
					m_uiScriptInstance.UnselectBonus();
					m_uiScriptInstance.UpdateBonusHolder(CurrentLevelData.LType);
					switch(currentBonus.m_type)
					{
					case Bonus.BONUS_TYPE.BOMB:
						AnalyticManagerScript.UseBomb(m_currentLevelIndex);
						break;
					case Bonus.BONUS_TYPE.MAGNET:
						AnalyticManagerScript.UseMagnet(m_currentLevelIndex);
						break;
					case Bonus.BONUS_TYPE.MOVES:
						AnalyticManagerScript.UseMoves(m_currentLevelIndex);
						break;
					}
				}
			}
			if(CurrentState == GameState.UITutorial)
			{
				if(m_currentLevelIndex == DesignConstants.BOMB_UNLOCK_LEVEL)
				{
					Debug.Log("tutorial bomb done");
					UserData.Current.IsBombTutorialDone = true;
					UserData.Save();
				}
				else if(m_currentLevelIndex == DesignConstants.MAGNET_UNLOCK_LEVEL)
				{
					Debug.Log("tutorial magnet done");
					UserData.Current.IsMagnetTutorialDone = true;
					UserData.Save();
				}
				m_uiScriptInstance.HideTutorialArrow();
				SetCurrentState(GameState.Game);
			}
		}
	}

	/// <summary>
	/// On levels without a move limit nothing happens and no charge is spent. Otherwise
	/// MOVES_PER_PACK is added to the limit and CurrentBonus is set so BonusUsed takes a charge
	/// from the moves slot.
	/// </summary>
	public void UseMoveBonus()
	{
		if(CurrentLevelData.IsActionLimitedLevel)
		{
			CurrentBonus = Bonus.BONUS_TYPE.MOVES;
			m_bonusActions += DesignConstants.MOVES_PER_PACK;
			m_uiScriptInstance.UpdateGameLimitLeft(ActionsLeft.ToString());
			BonusUsed();
		}
	}

	public void CloseNoLifePanel()
	{
		LoadingPanel.SetActive(true);
		m_uiScriptInstance.HideAd();
		Application.LoadLevel("levelSelection"+UserData.Current.CurrentWorld);
	}
	
	public void BuyMoreLivesClick()
	{
		NoMoreLivesPanel.GetComponent<NoMoreLivesPanelScript>().Hide();
		BuyLivesPanel.GetComponent<BuyThingsPanelScript>().ShowUp();
		AnalyticManagerScript.ViewLivesPurchase();
	}

	/// <summary>
	/// Declining to buy more moves or time shows the generic lost panel.
	/// </summary>
	public void OutOfMovesResignClick()
	{
		OutOfLimitsPanel.GetComponent<OutOfLimitsPanelScript>().Hide();
		LevelLostPanel.GetComponent<LevelLostPanelScript>().SetupAndShow(m_currentLevelIndex + 1, Localization.Get("Level_Not_Completed"));
	}

	/// <summary>
	/// Hides and rewinds the complete panel's tween so it can slide in again next time.
	/// </summary>
	public void OutroCompleted()
	{
		LevelCompletePanel.SetActive(false);
		LevelCompletePanel.GetComponent<TweenPosition>().ResetToBeginning();
		SetCurrentState(GameState.BonusPoints);
	}

	/// <summary>
	/// Each buy panel gets its price, title, a description filled in with the amount bought, and
	/// the handler to run on purchase.
	/// </summary>
	public void SetupPanels()
	{
		BuyMagnetsPanel.GetComponent<BuyThingsPanelScript>().Setup(DesignConstants.MAGNET_BONUS_PRICE, Localization.Get("Buy_Magnets"), string.Format(Localization.Get("Buy_Magnets_Description"), DesignConstants.MAGNET_PER_BUY), BuyMagnetsClick);
		BuyBombsPanel.GetComponent<BuyThingsPanelScript>().Setup(DesignConstants.BOMB_BONUS_PRICE, Localization.Get("Buy_Bombs"), string.Format(Localization.Get("Buy_Bombs_Description"), DesignConstants.BOMBS_PER_BUY), BuyBombsClick);
		BuyMovesPanel.GetComponent<BuyThingsPanelScript>().Setup(DesignConstants.MOVES_PRICE, Localization.Get("Buy_Moves"), string.Format(Localization.Get("Buy_Moves_Description"), DesignConstants.MOVES_PER_PACK), BuyMovesClick);
		BuyMoreMovesPanel.GetComponent<BuyThingsPanelScript>().Setup(DesignConstants.MORE_MOVES_PRICE, Localization.Get("Buy_More_Moves"), string.Format(Localization.Get("Buy_More_Moves_Description"), DesignConstants.MORE_MOVES_PER_BUY), BuyMoreMovesClick);
		BuyLivesPanel.GetComponent<BuyThingsPanelScript>().Setup(DesignConstants.LIVES_REFILL_PRICE, Localization.Get("Buy_Lives"), Localization.Get("Refill_All_Your_Lives"), BuyLivesClick);
	}

	public void GetMoreMovesClick()
	{
		BuyMoreMovesPanel.GetComponent<BuyThingsPanelScript>().ShowUp();
	}

	/// <summary>
	/// Shop panels open from these buttons only during normal play.
	/// </summary>
	public void GetMagnetsClick()
	{
		if(CurrentState == GameState.Game)
		{
			BuyMagnetsPanel.GetComponent<BuyThingsPanelScript>().ShowUp();
			AnalyticManagerScript.ViewMagnetPurchase();
		}
	}

	public void GetBombsClick()
	{
		if(CurrentState == GameState.Game)
		{
			BuyBombsPanel.GetComponent<BuyThingsPanelScript>().ShowUp();
			AnalyticManagerScript.ViewBombPurchase();
		}
	}

	public void GetMovesClick()
	{
		if(CurrentState == GameState.Game)
		{
			BuyMovesPanel.GetComponent<BuyThingsPanelScript>().ShowUp();
			AnalyticManagerScript.ViewMovesPurchase();
		}
	}

	/// <summary>
	/// TryUseBees spends the currency only on success; bombs go to slot 1 and are saved.
	/// </summary>
	public void BuyBombsClick()
	{
		if(UserData.Current.TryUseBees(DesignConstants.BOMB_BONUS_PRICE))
		{
			UserData.Current.Bonuses[1].Counter+=DesignConstants.BOMBS_PER_BUY;
			UserData.Save();
			m_uiScriptInstance.UpdateBonusHolder(CurrentLevelData.LType);
			SoundManagerScript.PlaySound(PurchaseSound);
			AnalyticManagerScript.BuyBombs(m_currentLevelIndex);
		}
		else
		{
			NotEnoughBerryCoinsPanel.GetComponent<NotEnoughBerryCoinsPanelScript>().ShowUp();
		}
	}

	public void BuyMagnetsClick()
	{
		if(UserData.Current.TryUseBees(DesignConstants.MAGNET_BONUS_PRICE))
		{
			UserData.Current.Bonuses[2].Counter+=DesignConstants.MAGNET_PER_BUY;
			UserData.Save();
			m_uiScriptInstance.UpdateBonusHolder(CurrentLevelData.LType);
			SoundManagerScript.PlaySound(PurchaseSound);
			AnalyticManagerScript.BuyMagnets(m_currentLevelIndex);
		}
		else
		{
			NotEnoughBerryCoinsPanel.GetComponent<NotEnoughBerryCoinsPanelScript>().ShowUp();
		}
	}

	/// <summary>
	/// Adds one moves charge to slot 0.
	/// </summary>
	public void BuyMovesClick()
	{
		if(UserData.Current.TryUseBees(DesignConstants.MOVES_PRICE))
		{
			UserData.Current.Bonuses[0].Counter++;
			UserData.Save();
			m_uiScriptInstance.UpdateBonusHolder(CurrentLevelData.LType);
			SoundManagerScript.PlaySound(PurchaseSound);
			AnalyticManagerScript.BuyMoves(m_currentLevelIndex);
		}
		else
		{
			NotEnoughBerryCoinsPanel.GetComponent<NotEnoughBerryCoinsPanelScript>().ShowUp();
		}
	}

	/// <summary>
	/// Routes to more moves or more time by level type; a level with neither limit does nothing.
	/// </summary>
	public void BuyMoreLimitClick()
	{
		if(CurrentLevelData.IsActionLimitedLevel)
		{
			BuyMoreMovesClick();
		}else if(CurrentLevelData.IsTimeLimitedLevel)
		{
			BuyMoreTimeClick();
		}
	}

	/// <summary>
	/// Raises the limit so play can go on: limit 20 reached at ActionCount 20 leaves
	/// MORE_MOVES_PER_BUY moves. Closes the out-of-limits panel, restarts music and HUD, and
	/// returns to Game.
	/// </summary>
	public void BuyMoreMovesClick()
	{
		if(UserData.Current.TryUseBees(DesignConstants.MORE_MOVES_PRICE))
		{
			m_bonusActions+=DesignConstants.MORE_MOVES_PER_BUY;
			OutOfLimitsPanel.GetComponent<OutOfLimitsPanelScript>().Hide();
			SoundManagerScript.PlaySound(PurchaseSound);
			if(UserData.Current.IsMusicOn)
			{
				BoardBackground.audio.Play();
			}
			m_uiScriptInstance.DisplayHud();
			SetCurrentState(GameState.Game);
			m_uiScriptInstance.UpdateGameLimitLeft(ActionsLeft.ToString());
			AnalyticManagerScript.BuyMoreMoves(m_currentLevelIndex);
		}
		else
		{
			NotEnoughBerryCoinsPanel.GetComponent<NotEnoughBerryCoinsPanelScript>().ShowUp();
		}
	}

	/// <summary>
	/// Lowering elapsed time extends the clock: 61 s played on a 60 s limit with 15 s bought
	/// becomes 46 s, leaving 14.
	/// </summary>
	public void BuyMoreTimeClick()
	{
		if(UserData.Current.TryUseBees(DesignConstants.MORE_TIME_PRICE))
		{
			CurrentLevelTime-=DesignConstants.TIME_PER_BUY;
			OutOfLimitsPanel.GetComponent<OutOfLimitsPanelScript>().Hide();
			SoundManagerScript.PlaySound(PurchaseSound);
			if(UserData.Current.IsMusicOn)
			{
				BoardBackground.audio.Play();
			}
			m_uiScriptInstance.DisplayHud();
			SetCurrentState(GameState.Game);
			m_uiScriptInstance.UpdateGameLimitLeft((LevelData.Levels[m_currentLevelIndex].LevelLimit - CurrentLevelTime).ToString());
			AnalyticManagerScript.BuyMoreTime(m_currentLevelIndex);
		}
		else
		{
			NotEnoughBerryCoinsPanel.GetComponent<NotEnoughBerryCoinsPanelScript>().ShowUp();
		}
	}

	public void BuyLivesClick()
	{
		if(UserData.Current.TryUseBees(DesignConstants.LIVES_REFILL_PRICE))
		{
			// Adds MAX_LIVES through AddLives.
			UserData.Current.AddLives(DesignConstants.MAX_LIVES);
			SoundManagerScript.PlaySound(PurchaseSound);
			AnalyticManagerScript.BuyLives(m_currentLevelIndex);
		}
		else
		{
			NotEnoughBerryCoinsPanel.GetComponent<NotEnoughBerryCoinsPanelScript>().ShowUp();
		}
	}
	
	/// <summary>
	/// Play resumes in Game only after the panel has finished hiding.
	/// </summary>
	public void CloseBuyMovesPanelClick()
	{
		BuyMovesPanel.GetComponent<BuyThingsPanelScript>().HideAndCall(new EventDelegate(new EventDelegate.Callback(delegate	{ SetCurrentState(GameState.Game); }) ));
	}

	public void CloseBuyBombsPanelClick()
	{
		BuyBombsPanel.GetComponent<BuyThingsPanelScript>().HideAndCall(new EventDelegate(new EventDelegate.Callback(delegate	{ SetCurrentState(GameState.Game); }) ));
	}

	public void CloseBuyMagnetsPanelClick()
	{
		BuyMagnetsPanel.GetComponent<BuyThingsPanelScript>().HideAndCall(new EventDelegate(new EventDelegate.Callback(delegate	{ SetCurrentState(GameState.Game); }) ));
	}

	/// <summary>
	/// Marks the current player action for a combo and plays a random collision sound.
	/// </summary>
	public void BlobExploded()
	{
		BlobExplodedDuringAction = true;
		SoundManagerScript.PlaySound(BlobsCollideSounds[Random.Range(0, BlobsCollideSounds.Count)]);
	}

	/// <summary>
	/// Keeps feeding the score to the star bar until it reports the fill animation is over, then
	/// starts the outro.
	/// </summary>
	public void UpdateStarProgressOutro()
	{
		UpdateStarProgressBar();
		if(m_uiScriptInstance.IsStarProgressFillingOver())
		{
			SetCurrentState(GameState.Outro);
		}
	}

	public void UpdatePauseState()
	{
		if(!UIPanelsManagerScript.IsAnyPanelVisible)
		{
			SetCurrentState(GameState.Game);
		}
	}

	public void TakeScreenShotClick()
	{

	}
}
