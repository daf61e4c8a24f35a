/// <summary>
/// Facing on the board. The values go round clockwise, so opposite directions are 2 apart.
/// </summary>
public enum MoveDirection
{
	UP = 0,
	RIGHT = 1,
	DOWN = 2,
	LEFT = 3
}
