using UnityEngine;

public class AboutPanelScript : MyUIPanelScript
{
    public GameObject AboutTextLabel;
    private void Start ()
    {
	    Setup();
    }
    public void Setup()
    {
        string aboutText = string.Empty;

        aboutText += "[u]" + Localization.Get("About_Text1") + "[/u]" + System.Environment.NewLine;
        aboutText += "Alex DOE" + System.Environment.NewLine;

        aboutText += "[u]" + Localization.Get("About_Text2") + "[/u]" + System.Environment.NewLine;
        aboutText += "Sam ROE" + System.Environment.NewLine;

        aboutText += "[u]" + Localization.Get("About_Text3") + "[/u]" + System.Environment.NewLine;
        aboutText += "Jordan POE" + System.Environment.NewLine;

        aboutText += "[u]" + Localization.Get("About_Text4") + "[/u]" + System.Environment.NewLine;
        aboutText += "Kim, Lee, Pat" + System.Environment.NewLine;

        AboutTextLabel.GetComponent<UILabel>().text = aboutText;
        transform.FindChild("VersionNumber").GetComponent<UILabel>().text = "Berry Hill v" + DesignConstants.VERSION_NUMBER;
    }

    public void FacebookClick()
    {
        Application.OpenURL("https://www.facebook.com/ExampleStudioPage");
    }

    public void ContactClick()
    {
        string platform;
        #if UNITY_IOS
            platform = "iOs";
        #elif UNITY_ANDROID
            platform = "Android";
        #else
            platform = "Unknown";
        #endif

        Application.OpenURL("mailto:support@studio.example?subject=Berry Hill " + platform + " " + DesignConstants.VERSION_NUMBER);
    }

}
