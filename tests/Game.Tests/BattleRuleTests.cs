using System.Collections;
using System.Linq;
using Xunit;

// The rules the battle rests on: skill areas (AttRange) and enemy paths (Astar).
public class BattleRuleTests
{
	static Point[] Range(AttRangeType type, int range, int volume, int x, int y, MoveDirection dir)
	{
		return AttRange.GetRangeByAttType(type, range, volume, new Point(x, y), dir).Cast<Point>().ToArray();
	}

	[Fact]
	public void SkillAreasFollowTheirShape()
	{
		// the hero's normal attack: the 4 orthogonal neighbours, whatever the facing
		Point[] normal = Range(AttRangeType.Normal, 1, 1, 3, 4, MoveDirection.LEFT);
		Assert.Equal(4, normal.Length);
		Assert.All(normal, p => Assert.Equal(1, p.GetDistance(new Point(3, 4))));
		Assert.Equal(normal.OrderBy(p => p.x * 10 + p.y), Range(AttRangeType.Cross, 1, 1, 3, 4, MoveDirection.UP).OrderBy(p => p.x * 10 + p.y));
		// a line skill reaches forward only: UP is the smaller row
		Assert.Equal(new[] { new Point(3, 3), new Point(3, 2) }, Range(AttRangeType.Col, 2, 1, 3, 4, MoveDirection.UP));
		Assert.Equal(new[] { new Point(3, 5), new Point(3, 6) }, Range(AttRangeType.Col, 2, 1, 3, 4, MoveDirection.DOWN));
		Assert.Equal(63, Range(AttRangeType.All, 1, 1, 0, 0, MoveDirection.UP).Length);
		// a rect at the corner is clipped to the board and holds its centre
		Point[] rect = Range(AttRangeType.Rect, 1, 1, 0, 0, MoveDirection.UP);
		Assert.Equal(4, rect.Length);
		Assert.Contains(new Point(0, 0), rect);
	}

	[Fact]
	public void LargeEnemiesAttackAroundTheirWholeFootprint()
	{
		// a 2x2 enemy at (2,2) covers (2..3, 2..3); its normal attack is the 8 cells touching it
		Point[] around = Range(AttRangeType.Normal, 1, 2, 2, 2, MoveDirection.DOWN);
		Assert.Equal(8, around.Length);
		Assert.Contains(new Point(3, 4), around);
		Assert.Contains(new Point(4, 2), around);
		Assert.DoesNotContain(new Point(3, 3), around);
	}

	static ArrayList Path(Grid grid, int sx, int sy, int ex, int ey)
	{
		grid.setStartNode(sx, sy);
		grid.setEndNode(ex, ey);
		Astar astar = new Astar();
		return astar.findPath(grid) ? astar.path : null;
	}

	[Fact]
	public void AstarWalksFourWayAroundWalls()
	{
		Grid grid = new Grid(7, 9);
		ArrayList straight = Path(grid, 3, 8, 3, 4);
		Assert.Equal(5, straight.Count);

		// a wall across row 5 with one gap at column 0
		for (int x = 1; x < 7; x++)
			grid.setWalkable(x, 5, false);
		ArrayList path = Path(grid, 3, 8, 3, 2);
		Assert.NotNull(path);
		Node prev = null;
		foreach (Node n in path)
		{
			Assert.True(n.walkable);
			if (prev != null)
				Assert.Equal(1, System.Math.Abs(n.x - prev.x) + System.Math.Abs(n.y - prev.y));
			prev = n;
		}
		Assert.Contains(path.Cast<Node>(), n => n.x == 0 && n.y == 5);

		grid.setWalkable(0, 5, false);
		Assert.Null(Path(grid, 3, 8, 3, 2));
	}
}
