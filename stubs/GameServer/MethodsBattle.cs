// Stand-in for the game server: event copies, helpers, battles and their rewards.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		// A main-line copy from the copy table, or an event copy from the data file.
		public CopyRow FindCopy(int id)
		{
			if (T.Copies.TryGetValue(id, out CopyRow c)) return c;
			EventCopy e = Data.eventCopys.FirstOrDefault(x => x.copyId == id);
			return e == null ? null : new CopyRow { ChapterId = e.chrapterId, Id = e.copyId, Name = e.copyName, Exp = e.exp,
				Gold = e.gold, Cost = e.cost, Maps = e.maps.Where(m => m != 0).ToList() };
		}

		List<object> EventCopys(Req r) => L(M("EventCopys", D("list", Data.eventCopys.Select(e => (object)D("copyId", e.copyId,
			"chrapterId", e.chrapterId, "chrapterName", e.chrapterName, "copyName", e.copyName, "prop", e.prop,
			"mapIds", e.maps.Cast<object>().ToList(), "cost", e.cost)).ToList())));

		// The player's friends, then the data file's helpers (never empty: the battle needs a helper).
		List<object> BattleFriendList(Req r)
		{
			IEnumerable<string> ids = r.P.Friends.Concat(Data.others.Where(o => o.helper).Select(o => o.id)).Where(id => id != r.P.Id).Distinct();
			return L(M("battleFriends", D("list", Infos(ids))));
		}

		// Battle: monsters from the map table rows of the copy's maps, each with one drop rolled from its odds.
		List<object> StartBattle(Req r)
		{
			Player p = r.P;
			CopyRow c = FindCopy(r.Int("id")) ?? throw new Fail(900);
			if (p.Vitality < c.Cost) throw new Fail(102);
			Battle b = new Battle { CopyId = c.Id, HelpId = r.Str("helpId"), Exp = c.Exp, Gold = c.Gold, MainLine = c.MainLine };
			List<object> maps = L();
			foreach (int mapId in c.Maps)
			{
				if (!T.Maps.TryGetValue(mapId, out List<Enemy> enemies)) continue;
				List<object> monsters = L();
				foreach (Enemy e in enemies)
				{
					int drop = 0;
					for (int k = 0; k < 5 && drop == 0; k++)
						if (e.Drops[k] > 0 && T.Items.ContainsKey(e.Drops[k]) && Rng.Next(10000) < e.Odds[k]) drop = e.Drops[k];
					if (drop > 0) b.Drops.Add((drop, e.BigBoss));
					monsters.Add(D("id", e.Id, "atk", e.Atk, "hp", e.Hp, "crit", e.Crit, "def", e.Def, "drop", drop,
						"bigBoss", e.BigBoss, "boss", e.Boss, "skill", e.Skill, "skillCondition", e.SkillCondition));
				}
				MapItems mi = Data.mapItems.GetValueOrDefault(mapId.ToString()) ?? Data.mapItems["0"];
				maps.Add(D("id", mapId, "round", mapId == 1001 || enemies.Any(e => e.Boss) ? 20 : 10, "rock", mi.rock, "trap", mi.trap,
					"hpRock", mi.hpRock, "hpBottle", mi.hpBottle, "monsters", monsters));
			}
			if (maps.Count == 0) throw new Fail(900);
			p.Vitality -= c.Cost;
			p.Battle = b;
			return L(M("copyInfo", D("maps", maps, "exp", c.Exp, "gold", c.Gold)), VitalityMsg(p));
		}

		// BattleFinish: result 0/1 = win (1: the big boss was held back, so its drop is not won), -1 = gave up.
		// The answer is computed once and repeated for the client's retries.
		List<object> BattleFinish(Req r)
		{
			Player p = r.P;
			Battle b = p.Battle;
			if (b == null) return L();
			if (b.Reply != null) return b.Reply;
			int result = r.Int("result", 0);
			if (result < 0) { p.Battle = null; return L(); }
			int gain = Math.Max(0, Math.Min(b.Exp, T.Levels[T.Levels.Count - 1].Exp - 1 - p.Exp));   // level stays below the last row
			p.Exp += gain;
			int level = T.LevelByExp(p.Exp);
			if (level > p.Level) { p.Level = level; p.Vitality = T.LevelOf(level).Vitality; p.VitalityAt = Clock(); }
			p.Money += b.Gold;
			List<object> reply = L(Value("exp", gain), Value("gold", b.Gold));
			BagOp bag = new BagOp();
			PetOp pets = new PetOp();
			foreach ((int drop, bool bigBoss) in b.Drops) if (!(bigBoss && result == 1)) Grant(drop, 1, bag, pets);
			Commit(p, reply, bag, pets);
			if (b.MainLine && b.CopyId > p.FinishedCopyId) p.FinishedCopyId = b.CopyId;
			reply.Add(Value("copyId", p.FinishedCopyId));
			b.Reply = reply;
			return reply;
		}

		List<object> Resurrection(Req r)
		{
			List<object> reply = L();
			Pay(r.P, "rmb", Data.prices.resurrection, reply);
			return reply;
		}
	}
}
