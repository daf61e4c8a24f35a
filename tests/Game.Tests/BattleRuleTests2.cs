using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The rules J7-J9 rest on, inside a running battle: damage and the colour cycle, the range an enemy shows,
// a 2x2 enemy's path and the board refill.
public class BattleRuleTests2
{
	[Fact]
	public void DamageFollowsTheColourCycleDefenceCritAndCombo()
	{
		using (Session s = Session.LoggedIn())
		{
			Fight.Enter(s, 1001, Fight.Helper);
			int Hit(Property from, Property to, int def = 0, bool crit = false, bool monster = false) =>
				Game.Attack(new Attribute { property = from, atk = 100, isMonster = monster }, new Attribute { property = to, def = def }, crit);
			Game.hit = 0;
			// half the attack times (1 + relation), then up to 5 % more at random: the colour one beats +1,
			// the one that beats it -0.5, any other 0
			Assert.InRange(Hit(Property.blue, Property.red), 100, 105);
			Assert.InRange(Hit(Property.red, Property.green), 100, 105);
			Assert.InRange(Hit(Property.green, Property.yellow), 100, 105);
			Assert.InRange(Hit(Property.yellow, Property.blue), 100, 105);
			Assert.InRange(Hit(Property.blue, Property.yellow), 25, 26);
			Assert.InRange(Hit(Property.blue, Property.green), 50, 52);
			// defence comes off before the spread, a crit is worth 1.5, each combo hit past the first adds 0.1
			Assert.InRange(Hit(Property.blue, Property.green, 20), 30, 31);
			Assert.InRange(Hit(Property.blue, Property.green, 0, true), 75, 78);
			Game.hit = 3;
			Assert.InRange(Hit(Property.blue, Property.green), 60, 63);
			// a monster's hit goes by the armour's colour (green cloth): 0.8 if the armour beats it, less half the defence
			Assert.InRange(Hit(Property.yellow, Property.white, 10, false, true), 75, 78);
			Assert.InRange(Hit(Property.red, Property.white, 10, false, true), 95, 99);
		}
	}

	[Fact]
	public void PressingAnEnemyShowsWhereItCanGoAndHit()
	{
		using (Session s = Session.LoggedIn())
		{
			s.server.Data.mapItems["0"].hpBottle = 0;   // nothing on the board to walk around
			Fight.Enter(s, 1001, Fight.Helper);
			Enemy e = Object.FindObjectsOfType<Enemy>().First();
			Input.SetMousePosition(Host.CellToScreen(e.currentPoint.x, e.currentPoint.y));
			Input.SetMouseButton(0, true);
			s.host.Frames(0.1f);
			// within its speed (4-way steps) it moves, one step further it hits (a normal attack), the rest is out of reach
			BattleRange range = Object.FindObjectsOfType<BattleRange>()[0];
			int speed = e.GetAttribute().speed;
			for (int x = 0; x < 7; x++)
				for (int y = 0; y < 9; y++)
				{
					int d = Math.Abs(x - e.currentPoint.x) + Math.Abs(y - e.currentPoint.y);
					SpriteRenderer mark = range.rangeSignObjects[x, y];
					Assert.True(mark.gameObject.activeSelf);
					Assert.Equal(d <= speed ? "moveRangeSprite" : d == speed + 1 ? "attRangeSprite" : "unableSprite", mark.sprite.name);
				}
			Input.SetMouseButton(0, false);
			s.host.Frames(0.1f);
			Assert.DoesNotContain(range.rangeSignObjects.Cast<SpriteRenderer>(), m => m.gameObject.activeSelf);
		}
	}

	[Fact]
	public void AstarBringsATwoByTwoEnemyNextToTheHeroAroundTheOthers()
	{
		using (Session s = Session.LoggedIn())
		{
			s.server.Data.mapItems["0"].hpBottle = 0;
			Fight.Enter(s, 1001, Fight.Helper);
			bool Free(int x, int y) => Game.GetGameObjectsByPosition(x, y).Count == 0;
			// the slime king covers 2x2 cells from its top-left one; it comes in where nothing is around it
			Point corner = (from y in Enumerable.Range(0, 7) from x in Enumerable.Range(0, 6)
				where Enumerable.Range(-1, 4).All(i => Enumerable.Range(-1, 4).All(j => Free(x + i, y + j))) select new Point(x, y)).First();
			Game.AddEnemy(new MapEnemyInfo { id = 301, hp = 300, atk = 35, point = corner });
			Enemy king = Object.FindObjectsOfType<Enemy>().First(e => e.GetAttribute().volume == 2);
			Point hero = Fight.Hero.currentPoint;
			List<Point> taken = Object.FindObjectsOfType<Enemy>().Where(e => e != king).Select(e => e.currentPoint).Append(hero).ToList();

			List<Node> path = BattleUtils.CloseTo(king, Fight.Hero, 20).Cast<Node>().ToList();
			Assert.Equal(corner, new Point(path[0].x, path[0].y));
			for (int i = 0; i < path.Count; i++)
			{
				if (i > 0) Assert.Equal(1, Math.Abs(path[i].x - path[i - 1].x) + Math.Abs(path[i].y - path[i - 1].y));
				Point[] cells = { new Point(path[i].x, path[i].y), new Point(path[i].x + 1, path[i].y), new Point(path[i].x, path[i].y + 1), new Point(path[i].x + 1, path[i].y + 1) };
				Assert.All(cells, c => Assert.True(c.x < 7 && c.y < 9 && !taken.Contains(c)));
				// it ends with one of its cells next to the hero
				if (i == path.Count - 1) Assert.Contains(cells, c => Math.Abs(c.x - hero.x) + Math.Abs(c.y - hero.y) == 1);
			}
			// a turn takes it no further than its speed
			Assert.Equal(Math.Min(path.Count, king.GetAttribute().speed + 1), BattleUtils.CloseTo(king, Fight.Hero, king.GetAttribute().speed).Count);
		}
	}

	[Fact]
	public void UsedTilesAreRefilledAtTheTopOfTheirColumns()
	{
		using (Session s = Session.LoggedIn())
		{
			Fight.Enter(s, 1001, Fight.Helper);
			Dictionary<Block, int> rowBefore = Object.FindObjectsOfType<Block>().ToDictionary(b => b, b => b.y);
			Point[] path = Fight.Turn(s, false);
			Block[] after = Object.FindObjectsOfType<Block>();
			Assert.Equal(63, after.Select(b => b.y * 7 + b.x).Distinct().Count());
			// every tile of the path is used up; a new one comes under the hero, the others fall in at the top
			// of their column while the old tiles keep their order below
			Point hero = Fight.Hero.currentPoint;
			Assert.False(rowBefore.ContainsKey(after.Single(b => b.x == hero.x && b.y == hero.y)));
			for (int x = 0; x < 7; x++)
			{
				List<Block> column = after.Where(b => b.x == x && !(x == hero.x && b.y == hero.y)).OrderBy(b => b.y).ToList();
				int fresh = path.Count(p => p.x == x) - (x == hero.x ? 1 : 0);
				Assert.All(column.Take(fresh), b => Assert.False(rowBefore.ContainsKey(b)));
				List<Block> old = column.Skip(fresh).ToList();
				Assert.All(old, b => Assert.True(rowBefore.ContainsKey(b)));
				Assert.Equal(old.OrderBy(b => rowBefore[b]), old);
			}
		}
	}
}
