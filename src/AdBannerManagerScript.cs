/*
 * Creates, shows and hides one Google Mobile Ads smart banner anchored at the bottom centre, and
 * skips creating or showing it for premium users. ShowAd creates the banner on its first call, and
 * later calls re-show the stored instance; HideAd and OnDestroy only hide it.
 */
using UnityEngine;

public class AdBannerManagerScript : MonoBehaviour 
{
    private const int PUBCENTER_FREQUENCY = 50;
    private const int ADMOB_FREQUENCY = 50;

    public GoogleMobileAdBanner CurrentGoogleAdBanner;
    private bool m_isAdVisible;

    // Use this for initialization
    void Start()
    {
	
    }
	
    // Update is called once per frame
    void Update()
    {
	
    }

    public void OnDestroy()
    {
        Debug.Log("Destroy ad");
        if (CurrentGoogleAdBanner != null)
        {
            CurrentGoogleAdBanner.Hide();
        }
    }

    public void CreateAd()
    {
        Debug.Log("Create ad");
        if (!UserData.Current.IsPremium)
        {
            CurrentGoogleAdBanner = GoogleMobileAd.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.SMART_BANNER);
            // With ShowOnLoad set, the banner appears once loading finishes, so ShowAd's first
            // call needs no separate Show.
            CurrentGoogleAdBanner.ShowOnLoad = true;
        }
    }

    public void ShowAd()
    {
        Debug.Log("Show ad");
        if (!UserData.Current.IsPremium)
        {
            if (CurrentGoogleAdBanner != null)
            {
                CurrentGoogleAdBanner.Show();
            }
            else
            {
                CreateAd();
            }
        }
        // Set even for premium users, so it records the request rather than whether a banner
        // exists.
        m_isAdVisible = true;
    }

    public void HideAd()
    {
        Debug.Log("Hide ad");
        if (CurrentGoogleAdBanner != null)
        {
            CurrentGoogleAdBanner.Hide();
        }
        m_isAdVisible = false;
    }
}
