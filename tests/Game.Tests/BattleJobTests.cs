using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// A battle played as a player: into a stage through the menus, then paths dragged from the hero over one colour.
public static class Fight
{
	public const string Helper = "B16981476F8646F799485ABBD2648195";   // the server's system helper

	public static MainRole Hero => GameObject.Find("Hero").GetComponent<MainRole>();

	public static void Enter(Session s, int copyId, string helper)
	{
		// the same boards, spreads and drops on every run (the server's seed gives 1-1 two drops)
		UnityEngine.Random.seed = copyId;
		s.server.Rng = new System.Random(copyId + 1);
		s.host.Run("call UIBottomBar ToGuan");
		s.host.Run("click charpter" + Config.GetInstance().GetCopyInfo(copyId).chrapterId);
		s.host.Run("click copy" + copyId);
		s.host.Run("click friend" + helper);
		s.host.Run("call UIBattleReady Battle");
		Until(s, Ready);
	}

	// In battle, waiting for a path (Game.state outlives the scene).
	public static bool Ready() => Engine.loadedLevel == 2 && Game.state == GameState.STATE_GAMER_OPERAT;

	public static void Until(Session s, Func<bool> done, float seconds = 30)
	{
		for (float t = 0; t < seconds && !done(); t += 0.25f) s.host.Frames(0.25f);
		Assert.True(done(), s.host.Show());
	}

	// The turn is over when the board waits for a path again, the battle has ended or the big boss is offered.
	static bool Settled(Session s) => Game.state == GameState.STATE_GAMER_OPERAT || Game.state == GameState.STATE_END || s.host.Find("bigBossUI") != null;

	public static Point[] Turn(Session s, bool reach = true)
	{
		Point[] path = Path(reach);
		// Hemmed in: a quick second tap on the hero spends the turn where it stands.
		if (path.Length == 1) s.host.Drag(path);
		s.host.Run("drag " + string.Join(" ", path.Select(p => p.x + "," + p.y)));
		Until(s, () => Settled(s));
		return path;
	}

	public static void PlayUntil(Session s, Func<bool> stop, bool reach = true)
	{
		for (int i = 0; i < 40 && !stop(); i++) Turn(s, reach);
		Assert.True(stop(), s.host.Show());
	}

	// Up to 8 tiles of one colour from the hero (8 neighbours, no enemy, rock or wall), passing as many enemies as it can
	// (reach), else the longest.
	public static Point[] Path(bool reach = true)
	{
		Dictionary<(int, int), Block> board = Object.FindObjectsOfType<Block>().ToDictionary(b => (b.x, b.y));
		bool Foe(int x, int y) => Game.GetGameObjectsByPosition(x, y).OfType<Enemy>().Any();
		List<Point> path = new List<Point> { Hero.currentPoint.Clone() }, best = null;
		int bestScore = -1;
		void Walk(Property colour)
		{
			Point last = path[path.Count - 1];
			int score = path.Count + (reach ? 10 : 0) * path.Skip(1).Sum(p => new[] { (1, 0), (-1, 0), (0, 1), (0, -1) }.Count(d => Foe(p.x + d.Item1, p.y + d.Item2)));
			if (score > bestScore) { bestScore = score; best = path.ToList(); }
			if (path.Count == 8) return;
			for (int dx = -1; dx <= 1; dx++)
				for (int dy = -1; dy <= 1; dy++)
				{
					Point n = new Point(last.x + dx, last.y + dy);
					if (!board.TryGetValue((n.x, n.y), out Block b) || path.Contains(n) || !b.IsSelectable()
						|| Game.GetGameObjectsByPosition(n.x, n.y).Count > 0 || path.Count > 1 && b.property != colour) continue;
					path.Add(n);
					Walk(b.property);
					path.RemoveAt(path.Count - 1);
				}
		}
		Walk(Property.white);
		return best.ToArray();
	}

	public static float EnemyHp(IEnumerable<Enemy> enemies) => enemies.Sum(e => e.GetAttribute().hp);
}

// J5-J9: pick a stage, pick a helper and go in, play it, special skills, the end of a battle.
public class BattleJobTests
{
	[Fact]
	public void J5_StagesOpenUpToTheLastFinishedOneAndEventsComeFromTheServer()
	{
		using (Session s = Session.LoggedIn())
		{
			s.host.Run("call UIBottomBar ToGuan");
			string chapters = s.host.Show();
			Assert.Contains("grid/charpter1001  [bg3] \"第一章\" \"第1章\"", chapters);
			Assert.DoesNotContain("charpter1002", chapters);
			s.host.Run("click charpter1001");
			// name, vitality cost, map count (the copy table's 5 map slots); the first stage is new, the next one locked
			Assert.Contains("grid/copy1001  [bg3] \"1-1\" \"5\" \"5\"", s.host.Show());
			Assert.NotNull(s.host.Find("copy1001/newSign"));
			Assert.Null(s.host.Find("copy1002"));

			// with 1-2 finished, the second chapter opens and is new
			Gamer.finishedCopyId = 1002;
			s.host.Run("call UIBottomBar ToGuan");
			Assert.Contains("grid/charpter1002  [bg2] \"第二章\" \"第2章\"", s.host.Show());
			Assert.NotNull(s.host.Find("charpter1002/newLabel"));

			// event stages come from the server; one costing more than the level's full vitality is left out
			s.server.Data.eventCopys.Add(new GameServer.EventCopy { copyId = 9003, chrapterId = 1001, chrapterName = "活动",
				copyName = "体力试炼", prop = 4, cost = 99, maps = new List<int> { 10011 } });
			s.host.Run("call UICharpterList ShowEventChrapterList");
			s.host.Run("click chrapterListItem(Clone)");
			string events = s.host.Show();
			Assert.Contains("grid/copy9001  [bg3] \"金币试炼\" \"5\" \"1\"", events);
			Assert.Contains("grid/copy9002  [bg3] \"材料试炼\" \"6\" \"1\"", events);
			Assert.DoesNotContain("copy9003", events);
			CopyInfo gold = (CopyInfo)((ChrapterConfig)UIEventCharpterList.chrapters[0]).copyConfigs[0];
			Assert.Equal(new[] { 10021 }, gold.maps);
		}
	}

	[Fact]
	public void J6_AHelperAndTheTeamGoIntoBattleForVitality()
	{
		using (Session s = Session.LoggedIn())
		{
			s.host.Run("call UIBottomBar ToGuan");
			s.host.Run("click charpter1001");
			s.host.Run("click copy1001");
			string helpers = s.host.Show();
			Assert.Contains("grid/friendP1002  \"小红\" \"Lv 4\"", helpers);
			Assert.Contains("grid/friendB16981476F8646F799485ABBD2648195  \"系统助手\" \"Lv 5\"", helpers);
			s.host.Run("click friendP1001");
			string team = s.host.Show();
			Assert.Contains("baobaoBlock1/icon  [30101]", team);
			Assert.Contains("baobaoBlock2/icon  [30102]", team);
			// the helper's pet comes at the helper's level
			Assert.Contains("baobaoBlock5/icon  [30101]", team);
			Assert.Contains("baobaoBlock5/levelLabel  \"Lv 3\"", team);

			// too little vitality: the server answers 102 and the top bar offers to buy some
			s.Player.Vitality = 3;
			s.host.Run("call UIBattleReady Battle");
			Assert.Equal(3, Engine.loadedLevel);
			Assert.NotNull(s.host.Find("UITopBar/vitalityUI"));

			s.Player.Vitality = 30;
			s.host.Run("call UIBattleReady Battle");
			Fight.Until(s, Fight.Ready);
			Assert.Equal(25, s.Player.Vitality);
			Assert.Equal(25, Gamer.vitality);
			string battle = s.host.Show();
			Assert.Contains("copyNameLabel  \"1-1\"", battle);
			Assert.Contains("floorLabel  \"1-1\"", battle);
			Assert.Contains("baobaoIcons0/icon  [30101]", battle);
			Assert.Contains("baobaoIcons1/icon  [30102]", battle);
			Assert.Contains("baobaoIcons4/icon  [30101]", battle);
			// hero 300 plus the pets' 120, 100 and 144 (the helper's level 3)
			Assert.Contains("Hero at 3,8 hp 664/664", battle);
			Assert.Equal(new[] { 50f, 60, 60 }, Object.FindObjectsOfType<Enemy>().Select(e => e.GetAttribute().maxHp).OrderBy(h => h));
		}
	}

	[Fact]
	public void J7_PathsMoveTheHeroRoundsCountAndFloorsLeadToTheBigBoss()
	{
		using (Session s = Session.LoggedIn())
		{
			s.Player.FinishedCopyId = Gamer.finishedCopyId = 1001;   // as if 1-1 had been won
			Fight.Enter(s, 1002, Fight.Helper);
			Assert.Contains("floorLabel  \"2-1\"", s.host.Show());
			// a drag that does not start on the hero does nothing
			s.host.Run("drag 0,0 1,0");
			Assert.Equal(GameState.STATE_GAMER_OPERAT, Game.state);
			Assert.Equal(new Point(3, 8), Fight.Hero.currentPoint);

			Enemy[] enemies = Object.FindObjectsOfType<Enemy>();
			Point[] start = enemies.Select(e => e.currentPoint.Clone()).ToArray();
			float hp = Fight.EnemyHp(enemies);
			Point[] path = Fight.Turn(s);
			Assert.Equal(path[path.Length - 1], Fight.Hero.currentPoint);
			string board = s.host.Show();
			Assert.Contains("roundSprite1  [9]", board);
			Assert.DoesNotContain("#", board.Substring(board.IndexOf("board (")));
			// the enemies were hit or came closer
			Assert.True(Fight.EnemyHp(enemies) < hp || enemies.Where((e, i) => !e.currentPoint.Equals(start[i])).Any());

			Fight.PlayUntil(s, () => s.host.Find("bigBossUI") != null);
			string offer = s.host.Show();
			Assert.Contains("floorLabel  \"2-2\"", offer);
			Assert.Contains("bigBossUI/item1/nameLabel  \"史莱姆王卡\"", offer);
			Assert.Contains("bigBossUI/bossBlock/icon  [30301]", offer);
			// declined: the stage is won without the boss, whose card is not given
			s.host.Run("call UIBigBoss Cancel");
			Assert.NotNull(s.host.Find("winUI"));
			Assert.Equal(1, UIBattleReward.win);
			s.host.Run("click winUI");
			s.host.Frames(1);
			Assert.Equal(1002, s.Player.FinishedCopyId);
			Assert.DoesNotContain(s.Player.Pets, p => p.CharId == 301);
		}
	}

	[Fact]
	public void J8_AFullGaugePlaysThePetsSkillAndCancelGivesTheTurnBack()
	{
		using (Session s = Session.LoggedIn())
		{
			// tough but harmless bosses (a boss map allows 20 rounds)
			foreach (GameServer.Enemy e in s.server.T.Maps[10011]) { e.Hp = 3000; e.Atk = 5; e.Boss = true; }
			Fight.Enter(s, 1001, "P1001");
			// the hero's gauge is empty: the skill button does nothing
			s.host.Run("call UIBattleHeroInfo TryPlaySkill");
			Assert.Equal(GameState.STATE_GAMER_OPERAT, Game.state);

			UIBaoBaoIcon[] icons = Object.FindObjectsOfType<UIBaoBaoIcon>().Where(i => i.property == Property.blue).ToArray();   // the two 101s
			Fight.PlayUntil(s, () => icons.Any(i => i.pow == 100), false);
			UIBaoBaoIcon icon = icons.First(i => i.pow == 100);
			// then next to an enemy, so that the skill's square holds one
			Fight.PlayUntil(s, () => Object.FindObjectsOfType<Enemy>().Any(e => e.currentPoint.GetDistance(Fight.Hero.currentPoint) == 1));
			s.host.Run("click " + icon.name);
			Assert.Equal(GameState.STATE_SPCESKILL_PRE, Game.state);
			Assert.Contains("UISpecSkill/skilldescLabel  \"对周围方形区域内的敌人造成大量伤害\"", s.host.Show());
			s.host.Run("call UISpecSkill CancelSkill");
			Assert.Equal(GameState.STATE_GAMER_OPERAT, Game.state);
			Assert.Equal(100, icon.pow);

			// the pet's skill (2001, a square of the pet's skill range 1) plays from the hero's tile; the round is not used up
			string rounds = string.Join(" ", s.host.Show().Split('\n').Where(l => l.Contains("roundSprite")));
			Enemy[] enemies = Object.FindObjectsOfType<Enemy>();
			List<Point> area = AttRange.GetRangeByAttType(AttRangeType.Rect, 1, 1, Fight.Hero.currentPoint, MoveDirection.UP).Cast<Point>().ToList();
			Enemy[] hit = enemies.Where(e => area.Contains(e.currentPoint)).ToArray(), missed = enemies.Except(hit).ToArray();
			float hitHp = Fight.EnemyHp(hit), missedHp = Fight.EnemyHp(missed);
			s.host.Run("click " + icon.name);
			s.host.Run("call UISpecSkill PlaySkill");
			Fight.Until(s, () => Game.state == GameState.STATE_GAMER_OPERAT);
			Assert.Equal(0, icon.pow);
			Assert.NotEmpty(hit);
			Assert.True(Fight.EnemyHp(hit) < hitHp);
			Assert.Equal(missedHp, Fight.EnemyHp(missed));
			Assert.Equal(rounds, string.Join(" ", s.host.Show().Split('\n').Where(l => l.Contains("roundSprite"))));
		}
	}

	[Fact]
	public void J9_AWonStageOffersTheHelperAsFriendThenTheLevelUpThenTheChests()
	{
		using (Session s = Session.LoggedIn())
		{
			s.Player.Exp = Gamer.exp = 90;   // as if earlier stages had brought 90 exp
			int bag = Gamer.bag.Count;
			Fight.Enter(s, 1001, "P1001");
			int drops = s.Player.Battle.Drops.Count;
			Assert.Equal(2, drops);
			Fight.PlayUntil(s, () => s.host.Find("winUI") != null);
			Assert.Equal(0, UIBattleReward.win);
			s.host.Run("click winUI");
			Assert.Equal(4, Engine.loadedLevel);
			// the helper is no friend yet: the friend offer comes first
			Assert.Contains("addFriend/friendItem/nameLabel  \"小明\"", s.host.Show());
			s.host.Run("call UIAddFriends AddFriend");
			Assert.Contains("P1001", s.Player.Sent);
			// then the level-up panel (30 exp: level 2); the top bar shows the refilled vitality
			string up = s.host.Show();
			Assert.Contains("levelUpUI/hpfromLabel  \"300\"", up);
			Assert.Contains("levelUpUI/hptoLabel  \"330\"", up);
			Assert.Contains("levelUpUI/vitaddLabel  \"(+2)\"", up);
			Assert.Contains("UITopBar/levelLabel  \"2\"", up);
			Assert.Contains("UITopBar/vitalityLabel  \"32/32\"", up);
			Assert.Equal(20100, Gamer.money);

			// a click closes the panel and the chests open into the drops the server planted
			s.host.Run("click UIBattleReward");
			Assert.Equal(drops, s.host.Show().Split('\n').Count(l => l.Contains("UIBattleReward/itemGrid/")));
			Assert.Equal(bag + drops, Gamer.bag.Count);
			// a retry of BattleFinish gets the same answer and adds nothing
			NameValueCollection form = new NameValueCollection { { "_id", Net.userId }, { "result", "0" } };
			Assert.Equal(s.server.Call("BattleFinish", form), s.server.Call("BattleFinish", form));
			Assert.Equal(120, s.Player.Exp);
			s.host.Run("click UIBattleReward");
			Assert.Equal(3, Engine.loadedLevel);
			Assert.Equal(1001, Gamer.finishedCopyId);
		}
	}

	[Fact]
	public void J9_BattleFinishIsRetriedEveryFourSecondsWhileTheServerIsDownAndStopsOnAnError()
	{
		using (Session s = Session.LoggedIn())
		{
			Fight.Enter(s, 1001, Fight.Helper);
			Fight.PlayUntil(s, () => s.host.Find("winUI") != null);
			// the server is down for a while, then back but without the player (a restart): one retry gets the
			// log-in-again answer, and no other follows
			s.server.Stop();
			s.host.Run("click winUI");
			s.host.Frames(9);
			s.server.Players.Remove(Net.userId);
			s.server.Start();
			s.host.Frames(9);
			string shown = s.host.Show();
			Assert.Contains("UI Camera/relogin(Clone)", shown);
			Assert.DoesNotContain("relogin(Clone)#", shown);
		}
	}

	[Fact]
	public void J9_ALostStageRevivesForDiamondsOrIsGivenUp()
	{
		using (Session s = Session.LoggedIn())
		{
			foreach (GameServer.Enemy e in s.server.T.Maps[10011]) { e.Hp = 3000; e.Atk = 400; }
			Fight.Enter(s, 1001, Fight.Helper);
			Fight.PlayUntil(s, () => s.host.Find("heroDeadUI") != null);
			// too few diamonds: the server refuses and the dialog stays
			s.Player.Rmb = 10;
			s.host.Run("call UIHeroDead TryResurgence");
			Assert.Contains("钻石不足", s.host.Show());
			Assert.NotNull(s.host.Find("heroDeadUI"));

			s.Player.Rmb = 500;
			s.host.Run("call UIHeroDead TryResurgence");
			Assert.Equal(480, s.Player.Rmb);
			Assert.Equal(480, Gamer.rmb);
			Assert.Equal(GameState.STATE_GAMER_OPERAT, Game.state);
			Assert.Equal(660f, Fight.Hero.GetAttribute().hp);

			Fight.PlayUntil(s, () => s.host.Find("heroDeadUI") != null);
			s.host.Run("call UIHeroDead Cancel");
			Assert.Equal(3, Engine.loadedLevel);
			Assert.Null(s.Player.Battle);
			Assert.Equal(0, s.Player.FinishedCopyId);
			Assert.NotNull(s.host.Find("copyList(Clone)/grid/copy1001"));
		}
	}
}
