using UnityEngine;

public class PowerUpTutorialScript : MonoBehaviour {

	public GameObject PointingArrow;
	public Vector3 BombArrowPosition;
	public Vector3 MagnetArrowPosition;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
