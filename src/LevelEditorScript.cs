using UnityEngine;

/// <summary>
/// Level editor: a click turns an off node into a NORMAL node and clears a node that is on.
/// </summary>
public class LevelEditorScript : MonoBehaviour
{
	public static LevelEditorScript Instance;

	void Awake()
	{
		Instance = this;
	}

	public void NodeClicked(GameObject p_node)
	{
		LevelEditorNodeScript l_node = p_node.GetComponent<LevelEditorNodeScript>();
		if(l_node.IsActive)
		{
			l_node.Clear();
		}
		else
		{
			// Setting the type also turns the node on.
			l_node.CurrentType = NodeData.NODE_TYPE.NORMAL;
		}
	}
}
