/// <summary>
/// A bonus slot's content; the type order follows PowerUpHolderScript's sprite list.
/// </summary>
public class Bonus
{
	public enum BONUS_TYPE
	{
		NONE,
		MOVES,
		BOMB,
		MAGNET
	}

	public BONUS_TYPE m_type;
	public int Counter;
}
