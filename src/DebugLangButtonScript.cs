/*
 * Debug button that cycles the localization language and shows its name.
 */
using UnityEngine;

public class DebugLangButtonScript : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        GetComponent<UILabel>().text = Localization.language;
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    /// <summary>
    /// Steps through a fixed ring of eight languages, with Polish wrapping back to French. Any
    /// other name is written back unchanged.
    /// </summary>
    public void SwitchLang()
    {
        string l_currentLang = Localization.language;

        switch(l_currentLang)
        {
            case "French": l_currentLang = "English"; break;
            case "English": l_currentLang = "Italian"; break;
            case "Italian": l_currentLang = "Portuguese"; break;
            case "Portuguese": l_currentLang = "Spanish"; break;
            case "Spanish": l_currentLang = "Finnish"; break;
            case "Finnish": l_currentLang = "German"; break;
            case "German": l_currentLang = "Polish"; break;
            case "Polish": l_currentLang = "French"; break;
        }

        GetComponent<UILabel>().text = l_currentLang;
        Localization.language = l_currentLang;
    }
}
