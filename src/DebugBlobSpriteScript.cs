/*
 * Steps through a list of sprites, showing the current one on both renderers in Sprites and its
 * index in a label. Next and Prev wrap around the ends of the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugBlobSpriteScript : MonoBehaviour {

	public GameObject[] Sprites;
	public List<Sprite> SpritesSources;
	public GameObject NameLabel;

	private int m_index;

	// Use this for initialization
	void Start () {
		m_index = 0;
		Sprites [0].GetComponent<SpriteRenderer> ().sprite = SpritesSources [0]; 
		Sprites [1].GetComponent<SpriteRenderer> ().sprite = SpritesSources [0]; 
		NameLabel.GetComponent<UILabel> ().text = m_index.ToString ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void NextClick ()
	{
		m_index ++;
		// Wraps forward: with four sources, index 3 becomes 4 and resets to 0.
		if (m_index >= SpritesSources.Count)
		{
			m_index = 0;
		}
		Sprites [0].GetComponent<SpriteRenderer> ().sprite = SpritesSources [m_index]; 
		Sprites [1].GetComponent<SpriteRenderer> ().sprite = SpritesSources [m_index]; 
		NameLabel.GetComponent<UILabel> ().text = m_index.ToString ();
	}
	
	public void PrevClick ()
	{
		m_index --;
		// Wraps backward: index 0 becomes -1 and jumps to the last entry, Count - 1.
		if (m_index < 0)
		{
			m_index = SpritesSources.Count - 1;
		}
		Sprites [0].GetComponent<SpriteRenderer> ().sprite = SpritesSources [m_index]; 
		Sprites [1].GetComponent<SpriteRenderer> ().sprite = SpritesSources [m_index]; 
		NameLabel.GetComponent<UILabel> ().text = m_index.ToString ();
	}
}
