/// <summary>
/// One node of a level: its grid cell index, starting blob level (0: empty), type and state; the
/// level sheet stores the enums as ordinals.
/// </summary>
public class NodeData
{
	public enum NODE_TYPE
	{
		DEFAULT,
		NORMAL,
		TELEPORT,
		VIP,
		TARGET
	}

	public enum NODE_STATE
	{
		NORMAL
	}

	public int Index;
	public int BlobLevel;
	public NODE_TYPE m_type;
	public NODE_STATE m_state;
}
