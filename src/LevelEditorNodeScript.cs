/*
 * Editor-side node whose sprite and color show its type and on/off status, and which holds its
 * list of link data. Setting CurrentType picks the sprite by enum value and switches the color to
 * NodeOnColor; IsActive compares the color with NodeOffColor. Clicks go to
 * LevelEditorScript.Instance.NodeClicked.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelEditorNodeScript : MonoBehaviour 
{
	public List<Sprite> NodesSprites;

	private List<LinkData> m_linkedNodesData;
	public List<LinkData> LinkedNodesData 
	{
		get
		{
			return m_linkedNodesData;
		}
		set
		{
			m_linkedNodesData = value;
		}
	}

	public NodeData.NODE_TYPE m_type;
	public NodeData.NODE_TYPE CurrentType
	{
		get
		{
			return m_type;
		}
		set
		{
			m_type = value;
			// The enum's integer value indexes NodesSprites, so the sprite list must follow the
			// enum order.
			GetComponent<SpriteRenderer>().sprite = NodesSprites[(int)m_type];
			CurrentColor = NodeOnColor;
		}
	}

	public NodeData.NODE_STATE m_state;

	private Color m_currentColor;
	public Color CurrentColor
	{
		get
		{
			return m_currentColor;
		}
		set
		{
			GetComponent<SpriteRenderer>().color = value;
			m_currentColor = value;
		}
	}

	public Color NodeOffColor;
	public Color NodeOnColor;

	public bool IsActive
	{
		get
		{
			return CurrentColor != NodeOffColor;
		}
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void OnMouseDown()
	{
		LevelEditorScript.Instance.NodeClicked(transform.gameObject);
	}

	public bool RemoveLink(int p_startIndex, int p_endIndex)
	{
		if (LinkedNodesData != null)
		{
			foreach (LinkData linkData in LinkedNodesData)
			{
				if (linkData != null)
				{
					// A link matches in either direction.
					if ((linkData.StartNodeIndex == p_startIndex && linkData.EndNodeIndex == p_endIndex) ||
					    (linkData.StartNodeIndex == p_endIndex && linkData.EndNodeIndex == p_startIndex))
					{
						LinkedNodesData.Remove(linkData);
						// Returning right after Remove stops the foreach before it touches the
						// modified list, which would throw.
						return true;
					}
				}
			}
		}
		return false;
	}

	public void Clear()
	{
		GetComponent<SpriteRenderer>().sprite = NodesSprites[0];
		CurrentType = NodeData.NODE_TYPE.DEFAULT;
		// Must come after CurrentType, whose setter switches the color back on.
		CurrentColor = NodeOffColor;

		if (transform.childCount > 0)
		{
			Destroy(transform.GetChild(0).transform.gameObject);
		}

		LinkedNodesData = new List<LinkData>();
	}
}
