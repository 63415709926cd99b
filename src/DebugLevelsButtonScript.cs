using UnityEngine;

/// <summary>
/// Debug button; it loads level data on start, and its toggle does nothing.
/// </summary>
public class DebugLevelsButtonScript : MonoBehaviour
{
    public GameObject LevelLabel;

    private int m_currentUnlockedLevels;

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
    }
}
