/// <summary>
/// Value of Role.GetType() for the player's side (same as Role.TYPE_HERO).
/// </summary>
public static class ObjectType
{
	public const int MY = 1;
}
