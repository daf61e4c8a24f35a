// Stand-in for the game server: login, player, sign-in, mail, gift codes, shops, gacha and friends.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GameServer
{
	public partial class Server
	{
		List<object> LoginReply(string gid) { Players[gid].LastSeen = Clock(); return L(M("Login", D("id", gid))); }

		// Login / LoginByTest: a known id logs in; an unknown one gets 100 with a generated nickname and the id to create.
		List<object> Login(Req r)
		{
			string pid = r.Str("id");
			if (string.IsNullOrEmpty(pid)) throw new Fail(900);
			if (Accounts.TryGetValue(pid, out string gid)) return LoginReply(gid);
			gid = Pending.FirstOrDefault(kv => kv.Value == pid).Key;
			if (gid == null) { gid = "G" + (100000 + nextId++); Pending[gid] = pid; }
			string nick = Data.nickPrefix + gid.Substring(1);
			throw new Fail(100, D("nickName", Convert.ToBase64String(Encoding.UTF8.GetBytes(nick)), "id", gid));
		}

		string DecodeName(string b64, Player self)
		{
			string name;
			try { name = Encoding.UTF8.GetString(Convert.FromBase64String((b64 ?? "").Replace(' ', '+'))).Trim(); }
			catch (FormatException) { throw new Fail(101); }
			if (name.Length == 0 || name.Length > 12 || name.Any(char.IsControl)) throw new Fail(101);
			if (Players.Values.Any(o => o != self && o.Name == name)) throw new Fail(101);
			return name;
		}

		List<object> CreateGamer(Req r)
		{
			string gid = r.Str("id");
			if (gid != null && Players.ContainsKey(gid)) return LoginReply(gid);
			if (gid == null || !Pending.TryGetValue(gid, out string pid)) throw new Fail(900);
			string name = DecodeName(r.Str("name"), null);
			NewPlayer n = Data.newPlayer;
			Player p = new Player { Id = gid, PlatformId = pid, Name = name, Level = Math.Max(1, n.level), Exp = n.exp, Money = n.money,
				Rmb = n.rmb, Friendly = n.friendly, Vitality = n.vitality, BagCount = n.bagCount, BaobaoCount = n.baobaoCount,
				GuidStep = n.guidStep, FinishedCopyId = n.finishedCopyId, VitalityAt = Clock(),
				Weapon = n.weapon.Copy(), Armor = n.armor?.Copy() };
			p.Bag.AddRange(n.bag.Select(i => i.Copy()));
			p.Pets.AddRange(n.baobaos.Select(x => x.Copy()));
			p.Friends.AddRange(n.friends);
			p.Applies.AddRange(n.applys);
			foreach (MailRow m in n.mail)
				p.Mail.Add(new Mail { Index = p.NextMailIndex++, Title = m.title, Content = m.content, ItemId = m.itemId, Num = m.num });
			Pending.Remove(gid);
			Accounts[pid] = gid;
			Players[gid] = p;
			return LoginReply(gid);
		}

		Dictionary<string, object> MonthCardMsg(Player p) => p.MonthCardDays <= 0 ? M("MonthCard", D("state", 0))
			: M("MonthCard", D("state", 1, "remainDay", p.MonthCardDays, "reward", p.MonthCardReward, "isSignToday", p.MonthCardDay == Today));

		List<object> GetGamer(Req r)
		{
			Player p = r.P;
			Dictionary<string, object> g = D("id", p.Id, "name", p.Name, "level", p.Level, "exp", p.Exp, "money", p.Money, "rmb", p.Rmb,
				"vitality", p.Vitality, "bagCount", p.BagCount, "baobaoCount", p.BaobaoCount, "friendly", p.Friendly,
				"guidStep", p.GuidStep, "lastNiuDanTime", p.LastNiuDanDay, "lastFriendNiuDanTime", p.LastFriendNiuDanDay,
				"signMonth", p.SignMonth, "signTimes", p.SignTimes, "timeToVitality", TimeToVitality(p),
				"finishedCopyId", p.FinishedCopyId, "weapon", p.Weapon.Json(), "friends", p.Friends.Cast<object>().ToList(),
				"bag", p.Bag.Select(i => (object)i.Json()).ToList(), "baobaos", p.Pets.Select((x, i) => (object)x.Json(i)).ToList());
			if (p.Armor != null) g["armor"] = p.Armor.Json();
			return L(M("Gamer", D("Gamer", g)), MonthCardMsg(p));
		}

		List<object> ChangeName(Req r) { r.P.Name = DecodeName(r.Str("newName"), r.P); return L(); }
		List<object> GuidLog(Req r) { r.P.GuidLog.Add(r.Int("id")); return L(); }
		List<object> SaveGuid(Req r) { r.P.GuidStep = r.Int("id"); return L(); }

		List<object> BuyVitality(Req r)
		{
			Player p = r.P;
			List<object> reply = L();
			Pay(p, "rmb", Data.prices.vitality, reply);
			p.Vitality += T.LevelOf(p.Level).Vitality;
			reply.Add(VitalityMsg(p));
			return reply;
		}

		List<object> OpenBag(Req r)
		{
			List<object> reply = L();
			Pay(r.P, "rmb", Data.prices.openBag, reply);
			r.P.BagCount += Data.prices.bagStep;
			reply.Add(M("openBag", D("bagCount", r.P.BagCount)));
			return reply;
		}

		List<object> OpenBaobaoBag(Req r)
		{
			List<object> reply = L();
			Pay(r.P, "rmb", Data.prices.openBaobaoBag, reply);
			r.P.BaobaoCount += Data.prices.bagStep;
			reply.Add(M("openBaoBaoBag", D("bagCount", r.P.BaobaoCount)));
			return reply;
		}

		// The sign-in rewards cycle through the data file's rows: day n of the month gets row (n-1) % count.
		SignRow SignReward(int day) => Data.sign[(day - 1) % Data.sign.Count];

		List<object> Sign(Req r)
		{
			Player p = r.P;
			DateTime now = Clock();
			if (p.LastSignDay == Today) return L(M("Sign", D("signed", false)));
			if (p.SignYear != now.Year || p.SignMonth != now.Month) { p.SignYear = now.Year; p.SignMonth = now.Month; p.SignTimes = 0; }
			p.SignTimes++;
			p.LastSignDay = Today;
			List<object> reply = L(M("Sign", D("signed", true, "signTime", p.SignTimes, "signMonth", p.SignMonth)));
			BagOp bag = new BagOp();
			PetOp pets = new PetOp();
			Grant(SignReward(p.SignTimes).itemId, SignReward(p.SignTimes).count, bag, pets);
			Commit(p, reply, bag, pets);
			return reply;
		}

		List<object> GetSignInfo(Req r)
		{
			DateTime now = Clock();
			List<object> list = Enumerable.Range(1, DateTime.DaysInMonth(now.Year, now.Month))
				.Select(d => (object)D("day", d, "itemId", SignReward(d).itemId, "count", SignReward(d).count)).ToList();
			return L(M("signList", D("month", now.Month, "list", list)));
		}

		List<object> MailAndFriendCount(Req r) => L(M("mailAndFriend", D("mailCount", r.P.Mail.Count, "friend", r.P.Applies.Count)));

		List<object> MailList(Req r) => L(M("mail", D("list", r.P.Mail.Select(m => (object)D("title", m.Title, "content", m.Content,
			"itemId", m.ItemId, "index", m.Index, "num", m.Num)).ToList())));

		List<object> GetMail(Req r)
		{
			Player p = r.P;
			int index = r.Int("index");
			Mail m = p.Mail.FirstOrDefault(x => x.Index == index) ?? throw new Fail(111);
			BagOp bag = new BagOp();
			PetOp pets = new PetOp();
			Grant(m.ItemId, m.Num, bag, pets);
			CheckRoom(p, bag, pets);
			p.Mail.Remove(m);
			List<object> reply = L();
			Commit(p, reply, bag, pets);
			return reply;
		}

		List<object> GetGift(Req r)
		{
			Player p = r.P;
			string code = (r.Str("id") ?? "").Trim();
			GiftCode g = Data.gifts.FirstOrDefault(x => string.Equals(x.code, code, StringComparison.OrdinalIgnoreCase)) ?? throw new Fail(119);
			if (!g.usable) throw new Fail(120);
			if (g.expires != null && DateTime.Parse(g.expires) < Clock()) throw new Fail(121);
			if (p.Gifts.Contains(g.code)) throw new Fail(123);
			if (g.limit > 0 && GiftUses.GetValueOrDefault(g.code) >= g.limit) throw new Fail(122);
			BagOp bag = new BagOp();
			PetOp pets = new PetOp();
			Dictionary<string, object> list = new Dictionary<string, object>();
			foreach (KeyValuePair<string, int> kv in g.items) { Grant(int.Parse(kv.Key), kv.Value, bag, pets); list[kv.Key] = kv.Value; }
			CheckRoom(p, bag, pets);
			p.Gifts.Add(g.code);
			GiftUses[g.code] = GiftUses.GetValueOrDefault(g.code) + 1;
			List<object> reply = L(M("gift", D("list", list)));
			Commit(p, reply, bag, pets);
			return reply;
		}

		List<object> SignMonthCard(Req r)
		{
			Player p = r.P;
			if (p.MonthCardDays <= 0 || p.MonthCardDay == Today) throw new Fail(900);
			p.Rmb += p.MonthCardReward;
			p.MonthCardDays--;
			p.MonthCardDay = Today;
			return L(Value("rmb", p.MonthCardReward), M("MonthCard", D("state", 1, "remainDay", p.MonthCardDays,
				"reward", p.MonthCardReward, "isSignToday", true)));
		}

		// The shop stock refreshes at 08:00 and 20:00 local time (UIActivity).
		List<object> ShopStates(Player p)
		{
			DateTime t = Clock().AddHours(-8);
			string period = t.ToString("yyyyMMdd") + (t.Hour < 12 ? "a" : "b");
			if (p.ShopPeriod != period) { p.ShopPeriod = period; p.ShopSold.Clear(); }
			List<object> states = L(0);   // UIShop reads states[i + 1]
			for (int i = 0; i < Data.shop.Count; i++) states.Add(p.ShopSold.Contains(i) ? 1 : 0);
			return states;
		}

		List<object> GetShopList(Req r)
		{
			List<object> list = Data.shop.Select((s, i) => (object)D("itemId", s.itemId, i == 0 ? "money" : "rmb", s.price)).ToList();
			return L(M("ShopList", D("list", list, "states", ShopStates(r.P))));
		}

		// Row 0 is paid in gold, the other rows in diamonds (UIShop).
		List<object> BuyItem(Req r)
		{
			Player p = r.P;
			int itemId = r.Int("itemId");
			ShopStates(p);
			List<int> rows = Enumerable.Range(0, Data.shop.Count).Where(i => Data.shop[i].itemId == itemId).ToList();
			if (rows.Count == 0) throw new Fail(108);
			int row = rows.FirstOrDefault(i => !p.ShopSold.Contains(i), -1);
			if (row < 0) throw new Fail(118);
			BagOp bag = new BagOp();
			PetOp pets = new PetOp();
			Grant(itemId, 1, bag, pets);
			CheckRoom(p, bag, pets);
			List<object> reply = L();
			Pay(p, row == 0 ? "gold" : "rmb", Data.shop[row].price, reply);
			p.ShopSold.Add(row);
			reply.Insert(0, M("ShopList", D("states", ShopStates(p))));
			Commit(p, reply, bag, pets);
			return reply;
		}

		List<object> GetRMBShop(Req r) => L(M("RMBShopList", D("list", Data.rmbShop.Select(s => (object)D("id", s.id, "icon", s.icon,
			"title", s.title, "type", s.type, "amount", s.amount, "rmb", s.rmb, "everyDay", s.everyDay, "day", s.day, "desc", s.desc)).ToList(),
			"state", r.P.RmbSoldOut.Cast<object>().ToList())));

		// Gacha: types 1/2 cost friendship points, 3/4 diamonds; a pool with firstPrice has a daily first price.
		List<object> ImLucky(Req r)
		{
			Player p = r.P;
			if (!Data.lucky.TryGetValue(r.Int("type").ToString(), out LuckyPool pool)) throw new Fail(900);
			bool friendly = pool.currency == "friendly";
			bool daily = pool.firstPrice >= 0;
			int cost = daily && Today > (friendly ? p.LastFriendNiuDanDay : p.LastNiuDanDay) ? pool.firstPrice : pool.price;
			// Short of the currency is told before the random draw could overflow a bag.
			if ((friendly ? p.Friendly : p.Rmb) < cost) throw new Fail(friendly ? 112 : 105);
			List<int> ids = Enumerable.Range(0, pool.count).Select(_ => pool.pool[Rng.Next(pool.pool.Count)]).ToList();
			BagOp bag = new BagOp();
			PetOp pets = new PetOp();
			foreach (int id in ids) Grant(id, 1, bag, pets);
			CheckRoom(p, bag, pets);
			List<object> reply = L(M("lucky", D("list", ids.Cast<object>().ToList())));
			Pay(p, pool.currency, cost, reply);
			if (daily && friendly) p.LastFriendNiuDanDay = Today;
			else if (daily) p.LastNiuDanDay = Today;
			Commit(p, reply, bag, pets);
			return reply;
		}

		// Friend object F: another player (lead pet = team slot 0) or one of the data file's others.
		public Dictionary<string, object> FriendInfo(string id)
		{
			if (id != null && Players.TryGetValue(id, out Player o))
			{
				Pet lead = o.Pets.FirstOrDefault(x => x.TeamIndex == 0) ?? o.Pets.FirstOrDefault();
				return D("id", o.Id, "name", o.Name, "baobaoId", lead?.CharId ?? T.Cards.Keys.First(), "level", o.Level,
					"update", (int)(Clock() - o.LastSeen).TotalHours);
			}
			Other x = Data.others.FirstOrDefault(y => y.id == id);
			return x == null ? null : D("id", x.id, "name", x.name, "baobaoId", x.baobaoId, "level", x.level, "update", x.update);
		}

		List<object> Infos(IEnumerable<string> ids) => ids.Select(FriendInfo).Where(f => f != null).Cast<object>().ToList();

		List<object> FriendList(Req r) => L(M("friends", D("list", Infos(r.P.Friends))));
		List<object> FriendApplyList(Req r) => L(M("friendApplyList", D("list", Infos(r.P.Applies))));

		List<object> FriendAccept(Req r)
		{
			Player p = r.P;
			string id = r.Str("gamerId");
			if (id == null || !p.Applies.Contains(id)) throw new Fail(900);
			if (p.Friends.Count >= T.LevelOf(p.Level).Friends) throw new Fail(115);
			p.Applies.Remove(id);
			if (!p.Friends.Contains(id)) p.Friends.Add(id);
			if (Players.TryGetValue(id, out Player o)) { o.Sent.Remove(p.Id); if (!o.Friends.Contains(p.Id)) o.Friends.Add(p.Id); }
			return L(M("friends", D("add", FriendInfo(id))));
		}

		List<object> FriendRefuse(Req r)
		{
			string id = r.Str("gamerId");
			r.P.Applies.Remove(id);
			if (id != null && Players.TryGetValue(id, out Player o)) o.Sent.Remove(r.P.Id);
			return L();
		}

		List<object> FriendRemove(Req r)
		{
			string id = r.Str("gamerId");
			if (id == null || !r.P.Friends.Remove(id)) throw new Fail(900);
			if (Players.TryGetValue(id, out Player o)) o.Friends.Remove(r.P.Id);
			return L(M("friends", D("remove", id)));
		}

		// A friend request: recorded as sent, and as pending on the target when it is a player.
		List<object> FriendAdd(Req r)
		{
			Player p = r.P;
			string id = r.Str("gamerId");
			if (id == p.Id || FriendInfo(id) == null) throw new Fail(900);
			if (p.Friends.Contains(id) || p.Sent.Contains(id)) return L();
			if (p.Friends.Count >= T.LevelOf(p.Level).Friends) throw new Fail(115);
			p.Sent.Add(id);
			if (Players.TryGetValue(id, out Player o) && !o.Applies.Contains(p.Id) && !o.Friends.Contains(p.Id)) o.Applies.Add(p.Id);
			return L();
		}
	}
}
