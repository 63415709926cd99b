/*
 * Splash screen that starts billing initialization and reveals the play button. The button appears
 * only when both the intro animation has finished and data are ready. Either the billing callback
 * or a timeout can mark data as ready.
 */
using UnityEngine;

public class SplashScreenManagerScript : MonoBehaviour
{
    bool AreDataInitialized;
    bool IsAnimationOver;
    public GameObject PlayButton;
    public GameObject LoadingPanel;
    public GameObject DebugLevelsUnlockButton;
    public GameObject DebugLangButton;
    public float UnibillerTimeOut;
    float m_unibillerTimer;
    public GameObject LoadingIcon;

    // Use this for initialization
    void Start()
    {
        // Stays false until onInitialised runs; Update's timeout check depends on it.
        AreDataInitialized = false;
        GoogleAnalytics.StartTracking();
        GoogleMobileAd.AddTestDevice("YOUR_TEST_DEVICE_ID");
        m_unibillerTimer = 0f;
        // The handler is registered before Initialise, so a callback raised during initialization
        // is not missed.
        Unibiller.onBillerReady += this.onInitialised;
        Unibiller.Initialise();
        if (Screen.width > Screen.height)
            GetComponent<Camera>().orthographicSize = 3.3f;
    }

    /// <summary>
    /// Runs on billing readiness or timeout; the body never reads result. SessionData.Init runs
    /// only the first time, even if the billing callback arrives after the timeout.
    /// </summary>
    private void onInitialised(UnibillState result)
    {
        if (!AreDataInitialized)
            SessionData.Init();
        AreDataInitialized = true;

        if (!UserData.Current.IsMusicOn)
            GetComponent<AudioSource>().Stop();
        else
            GetComponent<AudioSource>().Play();

        // If the animation has not finished yet, EnableButton shows the button later.
        if (IsAnimationOver)
        {
            PlayButton.SetActive(true);
        }

        LoadingIcon.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            Application.Quit();
        m_unibillerTimer += Time.deltaTime;
        // After UnibillerTimeOut seconds without a callback, data are treated as ready anyway and
        // the CRITICAL_ERROR state is passed on.
        if (!AreDataInitialized && m_unibillerTimer >= UnibillerTimeOut)
        {
            LoadingIcon.SetActive(false);
            onInitialised(UnibillState.CRITICAL_ERROR);
        }
    }

    /// <summary>
    /// Called when the animation ends. The button appears now if data are ready; otherwise a
    /// spinner shows until onInitialised.
    /// </summary>
    public void EnableButton()
    {
        IsAnimationOver = true;
        if (AreDataInitialized)
            PlayButton.SetActive(true);
        else
            LoadingIcon.SetActive(true);
    }

    public void GoToLevelSelection()
    {
        LoadingPanel.SetActive(true);
        Application.LoadLevel("levelSelection" + UserData.Current.CurrentWorld);
    }

    public void RetrieveUserInfos()
    {
    }
}
