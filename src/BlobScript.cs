using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A blob, child of its node. A travelling blob is already a child of the node it goes to; on
/// arrival it settles, is forwarded by a teleport node or hits the blob there. Each flag stays
/// true while the blob has nothing left to do for the player action, the player move or the
/// bonus action.
/// </summary>
public class BlobScript : MonoBehaviour 
{
	public int m_level;
	public GameObject SpawnEffect;
	public bool Exploded;
	public bool PlayerActionHaveBeenProcessed = true;
	public bool PlayerMoveHaveBeenProcessed = true;
	public bool ActionHaveBeenProcessed = true;

	/// <summary>World units per second while travelling.</summary>
	public float TravelSpeed = 400.0f;
	/// <summary>Seconds a seed (level 0) takes to grow into a level-1 blob.</summary>
	public float SeedGrowthDelay = 1.0f;
	/// <summary>Seconds between the explosion and the removal of the blob.</summary>
	public float ExplosionDelay = 0.3f;

	NodeScript	m_node;
	bool		m_travelling;
	bool		m_byPlayer;
	bool		m_canTeleport;
	bool		m_pulled;
	float		m_timer;

	public bool IsTravelling
	{
		get{ return m_travelling; }
	}

	/// <summary>
	/// A new blob of that level from GameManagerScript.BlobPrefabs, settled on the node.
	/// </summary>
	public static BlobScript Create(int p_level, NodeScript p_node)
	{
		GameObject prefab = GameManagerScript.Instance.BlobPrefabs[p_level];
		GameObject blobObject = (GameObject)Instantiate(prefab);
		blobObject.transform.parent = p_node.transform;
		blobObject.transform.localPosition = Vector3.zero;
		blobObject.transform.localScale = prefab.transform.localScale;
		BlobScript blob = blobObject.GetComponent<BlobScript>();
		blob.m_level = p_level;
		blob.m_node = p_node;
		return blob;
	}

	void Update() 
	{
		if(Exploded)
		{
			m_timer += Time.deltaTime;
			if(m_timer >= ExplosionDelay)
			{
				Destroy(gameObject);
			}
		}
		else if(m_travelling)
		{
			transform.position = Vector3.MoveTowards(transform.position, m_node.transform.position, TravelSpeed * Time.deltaTime);
			if(transform.position == m_node.transform.position)
			{
				Arrive();
			}
		}
		else if(m_level == 0)
		{
			m_timer += Time.deltaTime;
			if(m_timer >= SeedGrowthDelay)
			{
				SetLevel(1);
			}
		}
	}

	public void SetLevel(int p_level)
	{
		m_level = p_level;
		m_timer = 0.0f;
		GetComponent<SpriteRenderer>().sprite = GameManagerScript.Instance.BlobPrefabs[p_level].GetComponent<SpriteRenderer>().sprite;
	}

	/// <summary>
	/// Sends the blob to p_target, whose child it becomes at once; it belongs to that node when the
	/// node is empty or its blob is exploding. A player's blob keeps the player flags false until it
	/// lands, a bonus's blob the action flag. A pulled blob (magnet) just stops there and waits for
	/// the node.
	/// </summary>
	public void Travel(NodeScript p_target, bool p_byPlayer, bool p_canTeleport, bool p_pulled)
	{
		if(p_byPlayer)
		{
			PlayerActionHaveBeenProcessed = false;
			PlayerMoveHaveBeenProcessed = false;
		}
		else
		{
			ActionHaveBeenProcessed = false;
		}
		m_byPlayer = p_byPlayer;
		m_canTeleport = p_canTeleport;
		m_pulled = p_pulled;
		m_travelling = true;
		Release();
		Vector3 position = transform.position;
		transform.parent = p_target.transform;
		transform.position = position;
		m_node = p_target;
		if(m_node.m_blob == null || m_node.m_blob.Exploded)
		{
			m_node.m_blob = this;
		}
	}

	void Arrive()
	{
		m_travelling = false;
		if(m_pulled)
		{
			return;
		}
		if(m_canTeleport && m_node.m_type == NodeData.NODE_TYPE.TELEPORT && m_node.ConnectedTeleporterNodes != null)
		{
			Release();
			foreach(GameObject teleporter in m_node.ConnectedTeleporterNodes)
			{
				NodeScript target = teleporter.GetComponent<NodeScript>();
				Create(m_level, target).Travel(target, m_byPlayer, false, false);
			}
			Destroy(gameObject);
		}
		else if(m_node.m_blob == null || m_node.m_blob == this || m_node.m_blob.IsTravelling || m_node.m_blob.Exploded)
		{
			// The first blob to arrive settles, also over an exploding one; one on its way will hit it.
			m_node.m_blob = this;
			PlayerActionHaveBeenProcessed = true;
			PlayerMoveHaveBeenProcessed = true;
			ActionHaveBeenProcessed = true;
		}
		else
		{
			m_node.m_blob.Hit(m_byPlayer);
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Absorbs a blob: drops one level, or explodes when it would go below level 1.
	/// </summary>
	public void Hit(bool p_byPlayer)
	{
		if(m_level > 1)
		{
			SetLevel(m_level - 1);
		}
		else
		{
			ExplodeAlone(p_byPlayer);
		}
	}

	/// <summary>
	/// Explodes without scoring: the caller calls HandleBlobScore. The blob stays on its node until
	/// it is destroyed (a destroyed blob reads as null).
	/// </summary>
	public void Explode(bool p_byPlayer)
	{
		Exploded = true;
		m_timer = 0.0f;
		if(p_byPlayer)
		{
			PlayerActionHaveBeenProcessed = false;
		}
		else
		{
			ActionHaveBeenProcessed = false;
		}
		GameManagerScript.Instance.BlobExploded();
		GameManagerScript.Instance.ExplodedCount++;
	}

	public void ExplodeAlone(bool p_byPlayer)
	{
		Explode(p_byPlayer);
		GameManagerScript.Instance.HandleBlobScore(new List<int>(){ m_level }, transform.position);
	}

	void Release()
	{
		if(m_node.m_blob == this)
		{
			m_node.m_blob = null;
		}
	}
}
