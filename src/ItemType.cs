/// <summary>
/// Values of ItemConfig.type (an int). Other values are materials.
/// </summary>
public static class ItemType
{
	public const int UPGRADE = 2;	// weapon
	public const int LEVELUP = 3;	// armour
	public const int BONUS = 4;	// pet card
}
