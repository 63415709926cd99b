/*
 * Shows the player's current life count every frame, along with either a countdown to the next
 * life or a "lives full" text, and disables itself entirely for premium users.
 */
using UnityEngine;

public class LevelSelectionLivesManagerScript : MonoBehaviour
{
    public GameObject LifeLabel;
    public GameObject TimeCounter;

    private UILabel m_timeLabel;
    private UILabel m_lifeLabel;


    void Start()
    {
        m_timeLabel = TimeCounter.GetComponent<UILabel>();
        m_lifeLabel = LifeLabel.GetComponent<UILabel>();

        if (UserData.Current.IsPremium)
        {
            // Deactivating the object also stops Update, so the labels are never refreshed.
            gameObject.SetActive(false);
        }
    }


    void Update()
    {
        m_lifeLabel.text = UserData.Current.CurrentLives.ToString();
       
        if (UserData.Current.CurrentLives < DesignConstants.MAX_LIVES)
        {
            // Pads both parts to two digits, e.g. 3 min 7 s gives "03:07"; any hours in the span
            // are not shown.
            m_timeLabel.text = (UserData.Current.TimeBeforeNewLife.Minutes < 10 ? "0" + UserData.Current.TimeBeforeNewLife.Minutes : UserData.Current.TimeBeforeNewLife.Minutes.ToString()) + ":" + (UserData.Current.TimeBeforeNewLife.Seconds < 10 ? "0" + UserData.Current.TimeBeforeNewLife.Seconds : UserData.Current.TimeBeforeNewLife.Seconds.ToString());
        }
        else
        {
            m_timeLabel.text = Localization.Get("Lives_Full");
        }
    }
}
