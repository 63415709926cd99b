using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A board node. Its visuals all sit under its "SubNode" child; every other child is a blob.
/// m_blob is the blob that belongs to the node: settled (also while it explodes), or on its way to
/// the node while it was empty.
/// </summary>
public class NodeScript : MonoBehaviour 
{
	public NodeData.NODE_TYPE m_type;
	public List<GameObject> ConnectedNodes;
	public List<GameObject> ConnectedTeleporterNodes;

	public SpriteRenderer	NodeSprite;
	public GameObject		VIPSquirrel;
	public GameObject		TargetMark;
	public List<Color>		TeleportColors;

	public BlobScript m_blob;
	// Blobs a magnet gathers here; they explode together once none is travelling.
	List<BlobScript> m_magnetBlobs;

	public bool IsVIP
	{
		get{ return m_type == NodeData.NODE_TYPE.VIP; }
	}

	public bool IsTarget
	{
		get{ return m_type == NodeData.NODE_TYPE.TARGET; }
	}

	public bool IsEmpty
	{
		get{ return m_blob == null; }
	}

	public GameObject CurrentBlobLinkedToNode
	{
		get{ return m_blob == null ? null : m_blob.gameObject; }
	}

	public GameObject CurrentBlobOnNode
	{
		get{ return m_blob == null || m_blob.IsTravelling ? null : m_blob.gameObject; }
	}

	public void Init(NodeData.NODE_TYPE p_type)
	{
		m_type = p_type;
		VIPSquirrel.SetActive(IsVIP);
		TargetMark.SetActive(IsTarget);
	}

	public void SetupTeleportPath(int p_id)
	{
		NodeSprite.color = TeleportColors[p_id % TeleportColors.Count];
	}

	/// <summary>
	/// Puts a blob of p_level on an empty node or over an exploding blob, or raises the node's blob
	/// one level.
	/// </summary>
	public GameObject SpawnBlob(int p_level, bool p_animate)
	{
		if(m_blob == null || m_blob.Exploded)
		{
			m_blob = BlobScript.Create(p_level, this);
		}
		else
		{
			m_blob.SetLevel(m_blob.m_level + 1);
		}
		return m_blob.gameObject;
	}

	public void ResetContent()
	{
		m_blob = null;
		m_magnetBlobs = null;
		Init(m_type);
	}

	void Update()
	{
		if(m_magnetBlobs == null)
		{
			return;
		}
		List<int> levels = new List<int>();
		foreach(BlobScript blob in m_magnetBlobs)
		{
			if(blob.IsTravelling)
			{
				return;
			}
			levels.Add(blob.m_level);
		}
		foreach(BlobScript blob in m_magnetBlobs)
		{
			blob.Explode(false);
		}
		GameManagerScript.Instance.HandleBlobScore(levels, transform.position);
		m_magnetBlobs = null;
	}

	void OnDisable()
	{
		// ResetLevel hides the nodes and destroys the blobs.
		m_magnetBlobs = null;
	}

	public void OnMouseDown()
	{
		GameManagerScript manager = GameManagerScript.Instance;
		if(UIPanelsManagerScript.IsAnyPanelVisible || manager.PlayerActionInProgress || manager.BlobActionInProgress)
		{
			return;
		}
		if(manager.CurrentState != GameManagerScript.GameState.Game && manager.CurrentState != GameManagerScript.GameState.UITutorial)
		{
			return;
		}
		if(manager.CurrentBonus == Bonus.BONUS_TYPE.BOMB)
		{
			UseBomb();
		}
		else if(manager.CurrentBonus == Bonus.BONUS_TYPE.MAGNET)
		{
			UseMagnet();
		}
		else if(manager.CurrentState == GameManagerScript.GameState.Game)
		{
			Burst();
		}
	}

	/// <summary>
	/// A settled level-1 blob bursts into one level-1 blob travelling along each link.
	/// </summary>
	void Burst()
	{
		if(m_blob == null || m_blob.m_level != 1 || IsVIP || ConnectedNodes == null)
		{
			return;
		}
		GameManagerScript.Instance.ActionPerformedByPlayer();
		Destroy(m_blob.gameObject);
		m_blob = null;
		foreach(GameObject node in ConnectedNodes)
		{
			BlobScript.Create(1, this).Travel(node.GetComponent<NodeScript>(), true, true, false);
		}
	}

	void UseBomb()
	{
		if(m_blob == null)
		{
			return;
		}
		GameManagerScript.Instance.StartNonPlayerAction();
		m_blob.ExplodeAlone(false);
		GameManagerScript.Instance.BonusUsed();
	}

	/// <summary>
	/// Pulls the blobs of the linked nodes here. A single blob pulled onto an empty node settles;
	/// otherwise they and the node's own blob explode together when all have arrived.
	/// </summary>
	void UseMagnet()
	{
		List<BlobScript> pulled = new List<BlobScript>();
		if(ConnectedNodes != null)
		{
			foreach(GameObject node in ConnectedNodes)
			{
				BlobScript blob = node.GetComponent<NodeScript>().m_blob;
				if(blob != null)
				{
					pulled.Add(blob);
				}
			}
		}
		if(pulled.Count == 0)
		{
			return;
		}
		GameManagerScript.Instance.StartNonPlayerAction();
		bool together = m_blob != null || pulled.Count > 1;
		if(together)
		{
			m_magnetBlobs = new List<BlobScript>(pulled);
			if(m_blob != null)
			{
				m_magnetBlobs.Add(m_blob);
			}
		}
		foreach(BlobScript blob in pulled)
		{
			blob.Travel(this, false, false, together);
		}
		GameManagerScript.Instance.BonusUsed();
	}
}
