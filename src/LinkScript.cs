/*
 * Scene-side link: Init stores both end node objects along with the link's type and state taken
 * from LinkData.
 */
using UnityEngine;

public class LinkScript : MonoBehaviour 
{
	public GameObject StartNode;
	public GameObject EndNode;
	public LinkData.LINK_TYPE m_type;
	public LinkData.LINK_STATE m_state;

	public void Init(GameObject p_start, GameObject p_end, LinkData.LINK_TYPE p_type, LinkData.LINK_STATE p_state)
	{
		StartNode = p_start;
		EndNode = p_end;
		m_type = p_type;
		m_state = p_state;
	}
}
