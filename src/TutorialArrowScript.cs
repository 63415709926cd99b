using UnityEngine;

public class TutorialArrowScript : MonoBehaviour {

	public float AngleToTarget;

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void SetupAndShow(Vector3 p_arrowPosition)
	{
		transform.position = new Vector3(p_arrowPosition.x, p_arrowPosition.y, transform.position.z);
		// EulerAngles takes radians, unlike Quaternion.Euler, so AngleToTarget is in radians.
		transform.rotation = Quaternion.EulerAngles(0,0,AngleToTarget);
		transform.gameObject.SetActive(true);
	}
}
