/*
 * Spawns floating score and combo labels. Each call converts a world position through the main
 * camera to screen space, raises it by a pixel offset, maps it back through the camera of the
 * object named "UI Camera", and adds a label child whose tween is started.
 */
using UnityEngine;

public class ScoreUIManagerScript : MonoBehaviour {

	public GameObject ScoreLabelPrefab;
	public GameObject ComboLabelPrefab;

	public int SCORE_VERTICAL_OFFSET;
	public int COMBO_VERTICAL_OFFSET;

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}


	public void DisplayScore(int p_score, Vector3 p_targetPosition)
	{
		Vector3 onScreenPosition = Camera.main.WorldToScreenPoint(p_targetPosition);
		Camera nguiCamera = GameObject.Find("UI Camera").camera;
		// The offset is in screen pixels, e.g. 40 puts the label 40 pixels above the target on
		// screen.
		onScreenPosition.y += SCORE_VERTICAL_OFFSET;

		Vector3 uiWorldPosition = nguiCamera.ScreenToWorldPoint(onScreenPosition);
		// The depth carried over from the main camera is dropped, and z 0 puts the label on the UI
		// plane.
		uiWorldPosition.z = 0;

		GameObject labelObject = NGUITools.AddChild(gameObject, ScoreLabelPrefab);
		labelObject.GetComponent<UILabel>().text = p_score.ToString();
		labelObject.transform.position = uiWorldPosition;
		labelObject.GetComponent<TweenAlpha>().PlayForward();
	}

	public void DisplayCombo(int p_comboMultiplicator, Vector3 p_targetPosition)
	{
		Vector3 onScreenPosition = Camera.main.WorldToScreenPoint(p_targetPosition);
		Camera nguiCamera = GameObject.Find("UI Camera").camera;
		onScreenPosition.y += COMBO_VERTICAL_OFFSET;

		Vector3 uiWorldPosition = nguiCamera.ScreenToWorldPoint(onScreenPosition);
		uiWorldPosition.z = 0;

		GameObject labelObject = NGUITools.AddChild(gameObject, ComboLabelPrefab);
		// Shows the multiplier with a suffix, e.g. 3 becomes "3x COMBO".
		labelObject.GetComponent<UILabel>().text = p_comboMultiplicator + "x COMBO";
		labelObject.transform.position = uiWorldPosition;
		labelObject.GetComponent<TweenScale>().PlayForward();
	}

}
