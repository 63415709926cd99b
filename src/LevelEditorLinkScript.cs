using UnityEngine;

public class LevelEditorLinkScript : MonoBehaviour 
{
	/// <summary>
	/// Public so Unity serializes it and shows it in the inspector.
	/// </summary>
	public int[] Nodes;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
