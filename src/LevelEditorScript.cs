using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Level editor: a node click acts by the current tool; Nodes[i] is grid cell i of the game. A
/// link is kept in its first node's LinkedNodesData and shown by a link object.
/// </summary>
public class LevelEditorScript : MonoBehaviour
{
	public enum Tool
	{
		NODE,
		TYPE,
		BLOB,
		LINK
	}

	public static LevelEditorScript Instance;
	public List<LevelEditorNodeScript> Nodes;
	public GameObject BlobPrefab;
	public GameObject LinkPrefab;

	Tool m_tool;
	LevelEditorNodeScript m_linkStart;
	List<LevelEditorLinkScript> m_links = new List<LevelEditorLinkScript>();

	/// <summary>
	/// All nodes start off with no links; the level last tested comes back.
	/// </summary>
	void Awake()
	{
		Instance = this;
		foreach(LevelEditorNodeScript l_node in Nodes)
		{
			l_node.Clear();
		}
		LevelData l_level = SessionData.Current.DebugLevelData;
		if(l_level != null)
		{
			foreach(NodeData l_data in l_level.NodesData)
			{
				Nodes[l_data.Index].CurrentType = l_data.m_type;
				if(l_data.BlobLevel > 0)
				{
					AddBlob(Nodes[l_data.Index], l_data.BlobLevel);
				}
			}
			foreach(LinkData l_data in l_level.LinksData)
			{
				AddLink(l_data);
			}
		}
	}

	public void ToolClick(int p_tool)
	{
		m_tool = (Tool)p_tool;
		m_linkStart = null;
	}

	public void NodeClicked(GameObject p_node)
	{
		LevelEditorNodeScript l_node = p_node.GetComponent<LevelEditorNodeScript>();
		int l_index = Nodes.IndexOf(l_node);
		if(m_tool == Tool.NODE)
		{
			if(l_node.IsActive)
			{
				foreach(LevelEditorLinkScript l_link in m_links.ToArray())
				{
					if(System.Array.IndexOf(l_link.Nodes, l_index) >= 0)
					{
						RemoveLink(l_link.Nodes[0], l_link.Nodes[1]);
					}
				}
				l_node.Clear();
			}
			else
			{
				// Setting the type also turns the node on.
				l_node.CurrentType = NodeData.NODE_TYPE.NORMAL;
			}
		}
		else if(!l_node.IsActive)
		{
			return;
		}
		else if(m_tool == Tool.TYPE)
		{
			l_node.CurrentType = l_node.CurrentType == NodeData.NODE_TYPE.TARGET ? NodeData.NODE_TYPE.NORMAL : l_node.CurrentType + 1;
		}
		else if(m_tool == Tool.BLOB)
		{
			if(p_node.transform.childCount == 0)
			{
				AddBlob(l_node, 1);
			}
			else
			{
				LevelEditorBlobScript l_blob = p_node.transform.GetChild(0).GetComponent<LevelEditorBlobScript>();
				if(l_blob.Level < l_blob.BlobsSprites.Count)
				{
					l_blob.Init(l_blob.Level + 1);
				}
				else
				{
					Destroy(l_blob.gameObject);
				}
			}
		}
		// LINK: a first click picks the node, a second adds or removes the link to it.
		else if(m_linkStart == null || m_linkStart == l_node)
		{
			m_linkStart = l_node;
		}
		else
		{
			int l_start = Nodes.IndexOf(m_linkStart);
			if(!RemoveLink(l_start, l_index))
			{
				bool l_teleport = m_linkStart.CurrentType == NodeData.NODE_TYPE.TELEPORT && l_node.CurrentType == NodeData.NODE_TYPE.TELEPORT;
				AddLink(new LinkData { StartNodeIndex = l_start, EndNodeIndex = l_index, m_type = l_teleport ? LinkData.LINK_TYPE.TELEPORT : LinkData.LINK_TYPE.NORMAL });
			}
			m_linkStart = null;
		}
	}

	void AddBlob(LevelEditorNodeScript p_node, int p_level)
	{
		GameObject l_blob = (GameObject)Instantiate(BlobPrefab);
		l_blob.transform.parent = p_node.transform;
		l_blob.transform.localPosition = Vector3.zero;
		l_blob.GetComponent<LevelEditorBlobScript>().Init(p_level);
	}

	void AddLink(LinkData p_data)
	{
		Nodes[p_data.StartNodeIndex].LinkedNodesData.Add(p_data);
		Vector3 l_middle = (Nodes[p_data.StartNodeIndex].transform.position + Nodes[p_data.EndNodeIndex].transform.position) / 2;
		LevelEditorLinkScript l_link = ((GameObject)Instantiate(LinkPrefab, l_middle, Quaternion.identity)).GetComponent<LevelEditorLinkScript>();
		l_link.Nodes = new int[] { p_data.StartNodeIndex, p_data.EndNodeIndex };
		m_links.Add(l_link);
	}

	/// <summary>
	/// Removes the link between the two cells in either direction; false when there is none.
	/// </summary>
	bool RemoveLink(int p_start, int p_end)
	{
		LevelEditorLinkScript l_link = m_links.Find(delegate(LevelEditorLinkScript p_link) { return System.Array.IndexOf(p_link.Nodes, p_start) >= 0 && System.Array.IndexOf(p_link.Nodes, p_end) >= 0; });
		if(l_link == null)
		{
			return false;
		}
		Nodes[p_start].RemoveLink(p_start, p_end);
		Nodes[p_end].RemoveLink(p_start, p_end);
		m_links.Remove(l_link);
		Destroy(l_link.gameObject);
		return true;
	}

	/// <summary>
	/// Plays the on nodes and their links as level index 0, a Clear level with no limit and no
	/// spawn; its map string, as the level sheet writes it, goes to PlayerPrefs "DEBUG".
	/// </summary>
	public void TestLevelClick()
	{
		LevelData l_level = new LevelData();
		l_level.LType = LevelData.LevelType.Clear;
		l_level.StarsRequirements = new int[] { 200, 300, 400 };
		l_level.BlobsMaxLevel = 1;
		l_level.LevelSpecialRule = LevelData.SpecialRule.NoSpawn;
		l_level.NodesData = new List<NodeData>();
		l_level.LinksData = new List<LinkData>();
		List<string> l_nodes = new List<string>();
		List<string> l_links = new List<string>();
		for(int i = 0; i < Nodes.Count; i++)
		{
			if(Nodes[i].IsActive)
			{
				NodeData l_data = new NodeData { Index = i, m_type = Nodes[i].CurrentType };
				if(Nodes[i].transform.childCount > 0)
				{
					l_data.BlobLevel = Nodes[i].transform.GetChild(0).GetComponent<LevelEditorBlobScript>().Level;
				}
				l_level.NodesData.Add(l_data);
				l_nodes.Add(i + LevelData.NODE_AND_LINK_CONTENT_SEPARATOR + l_data.BlobLevel + LevelData.NODE_AND_LINK_CONTENT_SEPARATOR + (int)l_data.m_type + LevelData.NODE_AND_LINK_CONTENT_SEPARATOR + (int)l_data.m_state);
				foreach(LinkData l_link in Nodes[i].LinkedNodesData)
				{
					l_level.LinksData.Add(l_link);
					l_links.Add(l_link.StartNodeIndex + LevelData.NODE_AND_LINK_CONTENT_SEPARATOR + l_link.EndNodeIndex + LevelData.NODE_AND_LINK_CONTENT_SEPARATOR + (int)l_link.m_type + LevelData.NODE_AND_LINK_CONTENT_SEPARATOR + (int)l_link.m_state);
				}
			}
		}
		PlayerPrefs.SetString("DEBUG", string.Join(LevelData.NODES_SEPARATOR, l_nodes.ToArray()) + LevelData.NODES_AND_LINKS_SEPARATOR + string.Join(LevelData.LINKS_SEPARATOR, l_links.ToArray()));
		SessionData.Current.DebugLevelData = l_level;
		LevelData.LoadDebugData();
		SessionData.Current.CurrentlyPlayedLevelIndex = 0;
		Application.LoadLevel("Game");
	}
}
