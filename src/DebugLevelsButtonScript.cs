using UnityEngine;

/// <summary>
/// Debug button; it loads level data on start, and its toggle opens every level, then puts the
/// player's last unlocked level back.
/// </summary>
public class DebugLevelsButtonScript : MonoBehaviour
{
    public GameObject LevelLabel;

    private int m_currentUnlockedLevels;
    private bool m_levelsUnlocked;

    // Use this for initialization
    void Start ()
    {
        LevelData.Load();
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void ToggleLevelsUnlock()
    {
        m_levelsUnlocked = !m_levelsUnlocked;
        if (m_levelsUnlocked)
        {
            m_currentUnlockedLevels = UserData.Current.LastUnlockedLevel;
            UserData.Current.LastUnlockedLevel = LevelData.Levels.Count - 1;
        }
        else
        {
            UserData.Current.LastUnlockedLevel = m_currentUnlockedLevels;
        }
        LevelLabel.GetComponent<UILabel>().text = (UserData.Current.LastUnlockedLevel + 1).ToString();
    }
}
