using UnityEngine;
using System.Collections.Generic;

public class LevelEditorBlobScript : MonoBehaviour 
{
	public List<Sprite> BlobsSprites;
	public int Level = 0;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	/// <summary>
	/// p_blobLevel starts at 1: level 1 uses BlobsSprites[0].
	/// </summary>
	public void Init(int p_blobLevel)
	{
		Level = p_blobLevel;
		GetComponent<SpriteRenderer>().sprite = BlobsSprites[p_blobLevel - 1];
	}
}
