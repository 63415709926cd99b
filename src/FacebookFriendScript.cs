/*
 * Fills one friend entry from a FacebookManagerScript.FacebookUser: Setup shows the first name and
 * score in labels and has the avatar's FacebookImageLoaderScript load the picture by the user's
 * id.
 */
using UnityEngine;

public class FacebookFriendScript : MonoBehaviour {

	public GameObject Avatar;
	public GameObject Name;
	public GameObject Score;

	private FacebookManagerScript.FacebookUser m_user;

	// Use this for initialization
	void Start () {
	
	}

	public void Setup(FacebookManagerScript.FacebookUser p_user, int p_score)
	{
		m_user = p_user;
		Name.GetComponent<UILabel> ().text = m_user.firstname;
		Avatar.GetComponent<FacebookImageLoaderScript> ().LoadPicture (m_user.id);
		Score.GetComponent<UILabel> ().text = p_score.ToString ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
