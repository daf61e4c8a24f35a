using System;
using System.Collections;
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

	// Only the enemies given stand on the board (the stage's own are taken off), each started by a frame.
	static Enemy[] Place(Session s, params (int id, int x, int y, int def)[] enemies)
	{
		foreach (Enemy e in Object.FindObjectsOfType<Enemy>()) { Game.RmoveEnemy(e); Object.Destroy(e.gameObject); }
		foreach (var (id, x, y, def) in enemies) Game.AddEnemy(new MapEnemyInfo { id = id, hp = 300, atk = 5, def = def, point = new Point(x, y) });
		s.host.Frames(0.1f);
		return Game.GetEnemys().Cast<Enemy>().ToArray();
	}

	[Fact]
	public void EnemiesThatKeepInLineOrFleeStayOnTheBoardOrStayPut()
	{
		using (Session s = Session.LoggedIn())
		{
			s.server.Data.mapItems["0"].hpBottle = 0;
			Fight.Enter(s, 1001, Fight.Helper);
			// a 2x2 slime king at 5,5 under a slime at 5,4; two slimes in the top left corner
			Enemy[] e = Place(s, (301, 5, 5, 0), (201, 5, 4, 0), (201, 0, 1, 0), (201, 0, 0, 0));
			MainRole hero = Fight.Hero;
			void OnBoard(ArrayList path)
			{
				Assert.True(path.Count > 1);
				Assert.All(path.Cast<Node>(), n => Assert.True(n.x + 1 < 7 && n.y + 1 < 9, n.x + "," + n.y));
			}
			// fleeing the hero at 3,8, or lining up with him at 0,2, the king goes up round the slime's left:
			// round its right is shorter but half off the board
			OnBoard(BattleUtils.LeaveMeAlong(e[0], hero, 3));
			hero.currentPoint = new Point(0, 2);
			OnBoard(BattleUtils.KeepInLine(e[0], hero, 3, 5));
			hero.currentPoint = new Point(3, 8);
			// the slime at 0,1 would flee to 0,0, where the other one stands: with no way there it stays put
			Node stay = Assert.Single(BattleUtils.LeaveMeAlong(e[2], hero, 1).Cast<Node>());
			Assert.Equal((0, 1), (stay.x, stay.y));
		}
	}

	[Fact]
	public void AKnockedBackKingHoldsAllItsCellsAndAShieldIsUsedUp()
	{
		using (Session s = Session.LoggedIn())
		{
			Fight.Enter(s, 1001, Fight.Helper);
			Enemy king = Place(s, (301, 2, 2, 0))[0];
			// knocked back 2 by the hero below its columns, it slides up to 2,0 and holds 2..3 by 0..1
			king.HitBack(Fight.Hero.gameObject, 2);
			Assert.Equal(new Point(2, 0), king.currentPoint);
			for (int x = 2; x < 4; x++)
				for (int y = 0; y < 4; y++)
					Assert.Equal(y < 2, Game.GetGameObjectsByPosition(x, y).Contains(king));
			// a shield of 5 takes 5 of a 12 hit and is used up: the next 10 land in full
			king.GetAttribute().sheild = 5;
			king.ChangeHP(12, false, Property.white);
			king.ChangeHP(10, false, Property.white);
			Assert.Equal(283, king.GetAttribute().hp);
			// the hero's shield alike
			Attribute hero = Fight.Hero.GetAttribute();
			float hp = hero.hp;
			hero.sheild = 5;
			Fight.Hero.ChangeHP(12, false, Property.white);
			Fight.Hero.ChangeHP(10, false, Property.white);
			Assert.Equal(hp - 17, hero.hp);
		}
	}

	[Fact]
	public void EveryEnemyActsInTheRoundTheHeroIsDizzy()
	{
		using (Session s = Session.LoggedIn())
		{
			s.server.Data.mapItems["0"].hpBottle = 0;
			Fight.Enter(s, 1001, Fight.Helper);
			Enemy[] enemies = Object.FindObjectsOfType<Enemy>();
			Point[] start = enemies.Select(e => e.currentPoint.Clone()).ToArray();
			// the first round starts with the hero stunned (the buff of the slime king's skill): the enemies come on
			BuffConfig stun = Config.GetInstance().GetBuffConfig(101).Clone();
			stun.round = 1;
			Fight.Hero.AddBuff(stun);
			Game.state = GameState.STATE_GAMER_OPERAT_PRE;
			Fight.Until(s, Fight.Ready);
			Assert.Equal(new Point(3, 8), Fight.Hero.currentPoint);
			Assert.All(enemies.Select((e, i) => e.currentPoint.Equals(start[i])), Assert.False);
		}
	}

	[Fact]
	public void SkillsHitOrHealARoleOnSeveralTilesOnce()
	{
		using (Session s = Session.LoggedIn())
		{
			s.server.Data.mapItems["0"].hpBottle = 0;
			Fight.Enter(s, 1001, Fight.Helper);
			MainRole hero = Fight.Hero;   // at 3,8 facing up
			hero.GetAttribute().crit = 0;
			SkillConfig Config(AttRangeType type, int range, int ratio)
			{
				SkillConfig c = global::Config.GetInstance().GetSkillConfig(2002);
				c.attack_type = type; c.range = range; c.demageratio = ratio; c.spec = true;
				return c;
			}
			void Play(Role caster, SkillConfig c)
			{
				Skill skill = SkillManager.PlaySkill(caster, c);
				skill.SetOnFinishListener(() => { });
				Fight.Until(s, skill.IsEnd, 5);
			}
			// the cross's upper arm (3,7 to 3,5) meets a king at 3,5 on two tiles; its defence makes each hit 1
			Enemy king = Place(s, (301, 3, 5, 10000))[0];
			Play(hero, Config(AttRangeType.CrossFly, 3, 10000));
			Assert.Equal(299, king.GetAttribute().hp);
			// a king at 2,4 is on the shot's line (3,7 to 3,4) twice but off its track: it is hit once as the
			// shot ends, at the skill's 3 times
			king = Place(s, (301, 2, 4, 0))[0];
			float one = Game.Attack(hero.GetAttribute(), king.GetAttribute());
			Play(hero, Config(AttRangeType.HoldFlyObject, 4, 30000));
			Assert.InRange(300 - king.GetAttribute().hp, 2.8f * one, 3.2f * one);
			// a slime's heal (a fifth of the max HP) over all four tiles of a wounded king heals it once
			Enemy[] e = Place(s, (301, 2, 2, 0), (201, 1, 1, 0));
			e[0].GetAttribute().hp = 100;
			SkillConfig heal = global::Config.GetInstance().GetSkillConfig(2003);
			heal.isSkill = false;
			Play(e[1], heal);
			Assert.Equal(160, e[0].GetAttribute().hp);
			// a shot at the nearest target, played with none in front, ends
			Place(s);
			SkillConfig shot = Config(AttRangeType.FlyObject, 2, 10000);
			shot.playInTarget = false;
			Play(hero, shot);
		}
	}

	[Fact]
	public void APetsComboBreaksRocksAgainAfterAWholeBoardOne()
	{
		using (Session s = Session.LoggedIn())
		{
			Fight.Enter(s, 1001, Fight.Helper);
			Fight.Turn(s, false);
			BaoBao pet = Fight.Hero.nextBaoBao;
			pet.comboSkill.attack_type = AttRangeType.Rect;
			pet.GetAttribute().combo_skill_condition = new[] { -1 };
			// a square of range 9 around the hero is the whole board: it leaves the rocks; a square of 1 breaks them
			pet.GetAttribute().combo_skill_range = new[] { 9 };
			pet.ComboSkill();
			Assert.False(pet.comboSkill.IsDestoryRock);
			pet.GetAttribute().combo_skill_range = new[] { 1 };
			pet.ComboSkill();
			Assert.True(pet.comboSkill.IsDestoryRock);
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
