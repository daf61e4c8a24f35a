// Stand-in for the game server: player state, the fixture data file and the client's config tables.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GameServer
{
	public class Fail : Exception
	{
		public int Code;
		public Dictionary<string, object> Extra;
		public Fail(int code, Dictionary<string, object> extra = null) : base("error " + code) { Code = code; Extra = extra; }
	}

	public class Item
	{
		public int Id, Level = 1, Exp;
		public Item() { }
		public Item(int id, int level = 1, int exp = 0) { Id = id; Level = level; Exp = exp; }
		public Item Copy() => new Item(Id, Level, Exp);
		public Dictionary<string, object> Json() => Server.D("id", Id, "level", Level, "exp", Exp);
	}

	// bagIndex is always the position in Player.Pets.
	public class Pet
	{
		public int CharId, Level = 1, Exp, TeamIndex = -1;
		public Pet Copy() => new Pet { CharId = CharId, Level = Level, Exp = Exp, TeamIndex = TeamIndex };
		public Dictionary<string, object> Json(int bagIndex) =>
			Server.D("charId", CharId, "level", Level, "teamIndex", TeamIndex, "bagIndex", bagIndex, "exp", Exp);
	}

	public class Mail
	{
		public int Index, ItemId, Num;
		public string Title, Content;
	}

	public class Battle
	{
		public int CopyId, Exp, Gold;
		public bool MainLine;
		public string HelpId;
		public List<(int drop, bool bigBoss)> Drops = new List<(int, bool)>();
		public List<object> Reply;   // the BattleFinish answer, computed once
	}

	public class Player
	{
		public string Id, PlatformId, Name;
		public int Level = 1, Exp, Money, Rmb, Friendly, Vitality, BagCount, BaobaoCount, GuidStep, FinishedCopyId;
		public DateTime VitalityAt, LastSeen;
		public Item Weapon, Armor;
		public List<Item> Bag = new List<Item>();
		public List<Pet> Pets = new List<Pet>();
		public List<string> Friends = new List<string>(), Applies = new List<string>(), Sent = new List<string>();
		public List<Mail> Mail = new List<Mail>();
		public int NextMailIndex = 1;
		public int SignYear, SignMonth, SignTimes, LastSignDay = -1;
		public int LastNiuDanDay, LastFriendNiuDanDay;
		public int MonthCardDays, MonthCardReward, MonthCardDay = -1;
		public string ShopPeriod;
		public HashSet<int> ShopSold = new HashSet<int>();
		public List<string> RmbSoldOut = new List<string>();
		public HashSet<string> Gifts = new HashSet<string>();
		public List<int> GuidLog = new List<int>();
		public Battle Battle;
	}

	// data.json
	public class GameData
	{
		public NewPlayer newPlayer;
		public string nickPrefix;
		public List<Other> others;
		public List<ShopRow> shop;
		public List<RmbRow> rmbShop;
		public List<SignRow> sign;
		public Dictionary<string, LuckyPool> lucky;
		public List<GiftCode> gifts;
		public List<EventCopy> eventCopys;
		public Prices prices;
		public Dictionary<string, MapItems> mapItems;   // by map id, "0" = any other map
	}
	public class NewPlayer
	{
		public int level, exp, money, rmb, friendly, vitality, bagCount, baobaoCount, guidStep, finishedCopyId;
		public Item weapon, armor;
		public List<Item> bag;
		public List<Pet> baobaos;
		public List<string> friends, applys;
		public List<MailRow> mail;
	}
	public class MailRow { public string title, content; public int itemId, num; }
	public class Other { public string id, name; public int level, baobaoId, update; public bool helper; }
	public class ShopRow { public int itemId, price; }
	public class RmbRow { public string id, icon, title, desc; public int type, amount, rmb, everyDay, day; }
	public class SignRow { public int itemId, count; }
	public class LuckyPool { public int count = 1, price, firstPrice = -1; public string currency; public List<int> pool; }
	public class GiftCode { public string code, expires; public bool usable = true; public int limit; public Dictionary<string, int> items; }
	public class EventCopy { public int copyId, chrapterId, prop, cost, exp, gold; public string chrapterName, copyName; public List<int> maps; }
	public class Prices { public int vitality, resurrection, openBag, openBaobaoBag, bagStep; }
	public class MapItems { public int rock, trap, hpRock, hpBottle; }

	public class ItemRow { public int Id, Type, Star, Property, Sell, BaobaoId, Exp, MaxLevel, Rmb; public string Name; }
	public class Enemy
	{
		public int Id, Crit, Hp, Atk, Def, Skill, SkillCondition;
		public bool Boss, BigBoss;
		public int[] Drops = new int[5], Odds = new int[5];
	}
	public class CopyRow { public int ChapterId, Id, Exp, Gold, Cost; public string Name; public List<int> Maps = new List<int>(); public bool MainLine; }
	public class Recipe { public int Id, OrgId; public int[] Items = new int[5], Nums = new int[5]; }
	public class LevelRow { public int Level, Exp, Vitality, Friends; }

	// The client's tab tables (Resources/Config/*.txt), the columns the server needs.
	public class Tables
	{
		public Dictionary<int, ItemRow> Items = new Dictionary<int, ItemRow>();
		public Dictionary<int, ItemRow> Cards = new Dictionary<int, ItemRow>();   // by baobaoId
		public Dictionary<int, int> CharProperty = new Dictionary<int, int>();
		public Dictionary<int, List<Enemy>> Maps = new Dictionary<int, List<Enemy>>();
		public Dictionary<int, CopyRow> Copies = new Dictionary<int, CopyRow>();
		public List<LevelRow> Levels = new List<LevelRow>();
		public List<int>[] ExpCurve = new List<int>[7];
		public Dictionary<int, Recipe> Mixes = new Dictionary<int, Recipe>(), EquipUps = new Dictionary<int, Recipe>(), MonsterUps = new Dictionary<int, Recipe>();

		static List<string[]> Rows(string dir, string name) =>
			File.ReadAllText(Path.Combine(dir, name + ".txt")).Split('\n').Skip(1)
				.Select(l => l.TrimEnd('\r').Split('\t')).Where(v => v[0] != "").ToList();

		static Recipe ReadRecipe(string[] v, int id, int org, int first)
		{
			Recipe r = new Recipe { Id = id, OrgId = org };
			for (int i = 0; i < 5; i++) { r.Items[i] = int.Parse(v[first + 2 * i]); r.Nums[i] = int.Parse(v[first + 2 * i + 1]); }
			return r;
		}

		public Tables(string dir)
		{
			foreach (string[] v in Rows(dir, "item"))
			{
				ItemRow r = new ItemRow { Id = int.Parse(v[0]), Name = v[1], Type = int.Parse(v[2]), Star = int.Parse(v[3]),
					Property = int.Parse(v[4]), Sell = int.Parse(v[17]), BaobaoId = int.Parse(v[20]), Exp = int.Parse(v[21]),
					MaxLevel = int.Parse(v[22]), Rmb = int.Parse(v[24]) };
				Items[r.Id] = r;
				if (r.BaobaoId != 0) Cards[r.BaobaoId] = r;
			}
			foreach (string[] v in Rows(dir, "character")) CharProperty[int.Parse(v[0])] = int.Parse(v[2]);
			foreach (string[] v in Rows(dir, "map"))
			{
				Enemy e = new Enemy { Id = int.Parse(v[1]), Crit = int.Parse(v[2]), Hp = int.Parse(v[3]), Atk = int.Parse(v[4]),
					Def = int.Parse(v[5]), Boss = v[6] != "0", BigBoss = v[7] != "0", Skill = int.Parse(v[8]), SkillCondition = int.Parse(v[9]) };
				for (int i = 0; i < 5; i++) { e.Drops[i] = int.Parse(v[10 + 2 * i]); e.Odds[i] = int.Parse(v[11 + 2 * i]); }
				int id = int.Parse(v[0]);
				if (!Maps.ContainsKey(id)) Maps[id] = new List<Enemy>();
				Maps[id].Add(e);
			}
			foreach (string[] v in Rows(dir, "copy"))
			{
				CopyRow c = new CopyRow { ChapterId = int.Parse(v[0]), Id = int.Parse(v[1]), Name = v[3], Exp = int.Parse(v[10]),
					Gold = int.Parse(v[11]), Cost = int.Parse(v[12]), MainLine = true };
				for (int i = 5; i <= 9; i++) if (int.Parse(v[i]) != 0) c.Maps.Add(int.Parse(v[i]));
				Copies[c.Id] = c;
			}
			foreach (string[] v in Rows(dir, "game"))
				Levels.Add(new LevelRow { Level = int.Parse(v[0]), Exp = int.Parse(v[1]), Vitality = int.Parse(v[2]), Friends = int.Parse(v[3]) });
			for (int s = 1; s <= 6; s++) ExpCurve[s] = new List<int>();
			foreach (string[] v in Rows(dir, "exp"))
				for (int s = 1; s <= 6; s++) ExpCurve[s].Add(int.Parse(v[s]));
			foreach (string[] v in Rows(dir, "mixture")) { Recipe r = ReadRecipe(v, int.Parse(v[0]), 0, 1); Mixes[r.Id] = r; }
			foreach (string[] v in Rows(dir, "equipup")) { Recipe r = ReadRecipe(v, int.Parse(v[0]), int.Parse(v[2]), 3); EquipUps[r.OrgId] = r; }
			foreach (string[] v in Rows(dir, "monsterup")) { Recipe r = ReadRecipe(v, int.Parse(v[0]), int.Parse(v[2]), 3); MonsterUps[r.OrgId] = r; }
		}

		public ItemRow Item(int id) => Items.TryGetValue(id, out ItemRow r) ? r : throw new Fail(108);
		public ItemRow Card(int charId) => Cards.TryGetValue(charId, out ItemRow r) ? r : throw new Fail(200);
		public LevelRow LevelOf(int level) => Levels[Math.Clamp(level, 1, Levels.Count) - 1];
		public int LevelByExp(int exp) => Levels.Where(l => l.Exp <= exp).Select(l => l.Level).DefaultIfEmpty(1).Max();
		// Same rule as Config.getItemLevelByExp, capped at the item's maxLevel.
		public int ItemLevel(int exp, ItemRow r)
		{
			List<int> curve = ExpCurve[Math.Clamp(r.Star, 1, 6)];
			int level = 1;
			for (int i = curve.Count - 1; i >= 0; i--) if (curve[i] <= exp) { level = i + 1; break; }
			return Math.Min(level, r.MaxLevel);
		}
		public int ItemExpCap(ItemRow r) => ExpCurve[Math.Clamp(r.Star, 1, 6)][Math.Min(r.MaxLevel, ExpCurve[1].Count) - 1];
	}
}
