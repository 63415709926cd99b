using UnityEngine;

/// <summary>
/// Destroys the label when its animation calls ScoreAnimationOver.
/// </summary>
public class ScoreLabelScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ScoreAnimationOver()
    {
		Destroy (gameObject);
    }
}
