using System.Collections;

/// <summary>
/// Board cells (7 x 9, clipped) covered by a skill. The caster covers a volume x volume square
/// with origin as its top-left cell; shapes are measured from that footprint.
/// - Normal, Cross, CrossFly (and unknown types): the 4 lines out of the footprint, 1..range
///   cells long, nearest cells first; direction ignored.
/// - Col, FlyObject, HoldFlyObject: the line in front (dir), 1..range cells long.
/// - Row: the row right in front (dir), widened by range on both sides.
/// - Rect, Heal, Heal2, buff: the square range cells around the footprint, footprint included
///   (a heal from the hero's cell heals the hero).
/// - All: all 63 cells.
/// </summary>
public static class AttRange
{
	public static ArrayList GetRangeByAttType(AttRangeType type, int range, int volume, Point origin, MoveDirection dir)
	{
		ArrayList points = new ArrayList();
		int v = volume < 1 ? 1 : volume;
		switch (type)
		{
		case AttRangeType.All:
			AddRect(points, 0, 0, Constance.w - 1, Constance.h - 1);
			break;
		case AttRangeType.Rect:
		case AttRangeType.Heal:
		case AttRangeType.Heal2:
		case AttRangeType.buff:
			AddRect(points, origin.x - range, origin.y - range, origin.x + v - 1 + range, origin.y + v - 1 + range);
			break;
		case AttRangeType.Col:
		case AttRangeType.FlyObject:
		case AttRangeType.HoldFlyObject:
			for (int d = 1; d <= range; d++)
				AddFront(points, origin, v, dir, d, 0, v - 1);
			break;
		case AttRangeType.Row:
			AddFront(points, origin, v, dir, 1, -range, v - 1 + range);
			break;
		default:
			for (int d = 1; d <= range; d++)
				for (int i = 0; i < 4; i++)
					AddFront(points, origin, v, (MoveDirection)i, d, 0, v - 1);
			break;
		}
		return points;
	}

	// Cells at distance d in front of the footprint, lateral offsets from..to along its edge.
	static void AddFront(ArrayList points, Point o, int v, MoveDirection dir, int d, int from, int to)
	{
		for (int k = from; k <= to; k++)
		{
			switch (dir)
			{
			case MoveDirection.UP: Add(points, o.x + k, o.y - d); break;
			case MoveDirection.DOWN: Add(points, o.x + k, o.y + v - 1 + d); break;
			case MoveDirection.LEFT: Add(points, o.x - d, o.y + k); break;
			default: Add(points, o.x + v - 1 + d, o.y + k); break;
			}
		}
	}

	static void AddRect(ArrayList points, int xMin, int yMin, int xMax, int yMax)
	{
		for (int y = yMin; y <= yMax; y++)
			for (int x = xMin; x <= xMax; x++)
				Add(points, x, y);
	}

	static void Add(ArrayList points, int x, int y)
	{
		if (x >= 0 && x < Constance.w && y >= 0 && y < Constance.h)
			points.Add(new Point(x, y));
	}
}
