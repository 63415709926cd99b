/// <summary>
/// One link of a level between two grid cell indexes; the level sheet stores the enums as
/// ordinals.
/// </summary>
public class LinkData
{
	public enum LINK_TYPE
	{
		NORMAL,
		TELEPORT
	}

	public enum LINK_STATE
	{
		NORMAL
	}

	public int StartNodeIndex;
	public int EndNodeIndex;
	public LINK_TYPE m_type;
	public LINK_STATE m_state;
}
