/// <summary>
/// What lasts for one run of the game and is not saved.
/// </summary>
public class SessionData
{
	static SessionData m_current;

	/// <summary>
	/// A scene started on its own, without the splash, gets its session here.
	/// </summary>
	public static SessionData Current
	{
		get
		{
			if(m_current == null)
			{
				Init();
			}
			return m_current;
		}
	}

	public int CurrentlyPlayedLevelIndex;
	/// <summary>
	/// The level unlocked by the last victory, -1 when none is waiting for the map.
	/// </summary>
	public int NewLevelUnlocked = -1;
	public int CurrentWorldLastLevelIndex;
	public bool DidAskForRate;
	public System.DateTime TimeOfLastIntersticialAd = System.DateTime.Now;
	public LevelData DebugLevelData;

	public static void Init()
	{
		UserData.Load();
		LevelData.Load();
		m_current = new SessionData();
		// One world: its last level is the last one shipped.
		m_current.CurrentWorldLastLevelIndex = LevelData.Levels.Count - 1;
		FacebookManagerScript.Init();
	}
}
