/// <summary>
/// Shape of a skill's area; the numbers are column 2 of the skill table.
/// </summary>
public enum AttRangeType
{
	Normal = 1,
	Rect = 2,
	Cross = 3,
	Col = 4,
	Row = 5,
	Heal = 6,
	Heal2 = 7,
	HoldFlyObject = 8,
	FlyObject = 9,
	CrossFly = 10,
	All = 11,
	buff = 12
}
