using UnityEngine;

public class AdIntersticielManagerScript : MonoBehaviour 
{
    bool IsIntersticialLoaded;
    void Start()
    {
        if (!UserData.Current.IsPremium)
        {
            // Below MIN_LEVEL_FOR_INTERSTICIAL_ADS nothing is loaded, so Update never shows an interstitial.
            if (UserData.Current.LastUnlockedLevel >= DesignConstants.MIN_LEVEL_FOR_INTERSTICIAL_ADS)
            {
                GoogleMobileAd.controller.addEventListener("on_interstitial_ad_loaded", OnInterstisialsLoaded);
                GoogleMobileAd.LoadInterstitialAd();
            }
        }
        IsIntersticialLoaded = false;
    }

    void OnInterstisialsLoaded()
    {
        IsIntersticialLoaded = true;
    }

    public void Update()
    {
        if (!UIPanelsManagerScript.IsAnyPanelVisible && !SessionData.Current.DidAskForRate && IsIntersticialLoaded)
        {
            // The timestamp lives in SessionData, so the gap also holds across instances
            // of this script.
            if (System.DateTime.Now.Subtract(SessionData.Current.TimeOfLastIntersticialAd).TotalMinutes >= DesignConstants.TIME_BETWEEN_INSTERSTICIAL_ADS)
            {
                GoogleMobileAd.ShowInterstitialAd();
                SessionData.Current.TimeOfLastIntersticialAd = System.DateTime.Now;
                // Each load is shown once; only Start requests a load.
                IsIntersticialLoaded = false;
            }
        }
    }
}
