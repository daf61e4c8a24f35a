// Stand-in for the game server: HTTP on 127.0.0.1:PORT/game/<method>, one reply per request computed from in-memory state.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace GameServer
{
	public class Req
	{
		public NameValueCollection Form;
		public Player P;
		public string Str(string k) => Form[k];
		public int Int(string k) => int.TryParse(Form[k], out int v) ? v : throw new Fail(900);
		public int Int(string k, int def) => Form[k] == null ? def : Int(k);
	}

	// Bag changes in BagParse order: add, then change (items already edited in place), then remove with
	// indexes that refer to the list after the adds and before any removal.
	public class BagOp
	{
		public List<Item> Add = new List<Item>();
		public List<int> Change = new List<int>(), Remove = new List<int>();
		public bool Empty => Add.Count + Change.Count + Remove.Count == 0;
		public Dictionary<string, object> Commit(Player p)
		{
			Dictionary<string, object> d = new Dictionary<string, object>();
			p.Bag.AddRange(Add);
			if (Add.Count > 0) d["add"] = Add.Select(i => (object)i.Json()).ToList();
			if (Change.Count > 0) d["change"] = Change.Select(i => (object)Server.D("index", i, "level", p.Bag[i].Level, "exp", p.Bag[i].Exp)).ToList();
			if (Remove.Count > 0) d["remove"] = Remove.Select(i => (object)Server.D("index", i)).ToList();
			foreach (Item it in Remove.Select(i => p.Bag[i]).ToList()) p.Bag.Remove(it);
			return Server.M("bag", d);
		}
	}

	// Pet changes in BaobaoParse order; after removal every bagIndex is the new position.
	public class PetOp
	{
		public List<Pet> Add = new List<Pet>();
		public List<int> Change = new List<int>(), Remove = new List<int>();
		public bool Empty => Add.Count + Change.Count + Remove.Count == 0;
		public Dictionary<string, object> Commit(Player p)
		{
			Dictionary<string, object> d = new Dictionary<string, object>();
			if (Add.Count > 0) d["add"] = Add.Select((x, k) => (object)x.Json(p.Pets.Count + k)).ToList();
			p.Pets.AddRange(Add);
			if (Change.Count > 0) d["change"] = Change.Select(i => (object)p.Pets[i].Json(i)).ToList();
			if (Remove.Count > 0) d["remove"] = Remove.Select(i => (object)Server.D("bagIndex", i)).ToList();
			foreach (Pet x in Remove.Select(i => p.Pets[i]).ToList()) p.Pets.Remove(x);
			return Server.M("baobao", d);
		}
	}

	public partial class Server
	{
		public readonly int Port;
		public Tables T;
		public GameData Data;
		public Dictionary<string, string> Accounts = new Dictionary<string, string>();   // platform/test id -> gamer id
		public Dictionary<string, string> Pending = new Dictionary<string, string>();    // gamer id -> platform id, until CreateGamer
		public Dictionary<string, Player> Players = new Dictionary<string, Player>();
		public Dictionary<string, int> GiftUses = new Dictionary<string, int>();
		public Random Rng = new Random();
		public Func<DateTime> Clock = () => DateTime.Now;
		public readonly object Sync = new object();
		int nextId = 1;
		HttpListener listener;
		readonly Dictionary<string, Func<Req, List<object>>> methods;
		static readonly HashSet<string> NoLogin = new HashSet<string> { "Login", "LoginByTest", "CreateGamer", "GetNotice" };
		static readonly JsonSerializerOptions Out = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public Server(int port, string configDir, string dataFile)
		{
			Port = port;
			T = new Tables(configDir);
			Data = JsonSerializer.Deserialize<GameData>(File.ReadAllText(dataFile),
				new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true });
			methods = new Dictionary<string, Func<Req, List<object>>>
			{
				["Login"] = Login, ["LoginByTest"] = Login, ["CreateGamer"] = CreateGamer, ["GetGamer"] = GetGamer,
				["ChangeName"] = ChangeName, ["GuidLog"] = GuidLog, ["Guid"] = SaveGuid, ["GetNotice"] = r => new List<object>(),
				["BuyVitality"] = BuyVitality, ["OpenBag"] = OpenBag, ["OpenBaobaoBag"] = OpenBaobaoBag,
				["Sign"] = Sign, ["GetSignInfo"] = GetSignInfo, ["MailAndFriendCount"] = MailAndFriendCount,
				["MailList"] = MailList, ["GetMail"] = GetMail, ["GetGift"] = GetGift, ["SignMonthCard"] = SignMonthCard,
				["GetShopList"] = GetShopList, ["BuyItem"] = BuyItem, ["GetRMBShhop"] = GetRMBShop, ["ImLucky"] = ImLucky,
				["FriendList"] = FriendList, ["FriendApplyList"] = FriendApplyList, ["FriendAccept"] = FriendAccept,
				["FriendRefuse"] = FriendRefuse, ["FriendRemove"] = FriendRemove, ["FriendAdd"] = FriendAdd,
				["EventCopys"] = EventCopys, ["BattleFriendList"] = BattleFriendList, ["Battle"] = StartBattle,
				["BattleFinish"] = BattleFinish, ["Resurrection"] = Resurrection,
				["SellItem"] = SellItem, ["ChangeItem"] = ChangeItem, ["EquipLevelUp"] = EquipLevelUp, ["EquipUpgrade"] = EquipUpgrade,
				["MixItem"] = MixItem, ["SellBaobao"] = SellBaobao, ["BaoBaoLevelUp"] = BaoBaoLevelUp,
				["ChangeTeamIndex"] = ChangeTeamIndex, ["BaobaoUpgrade"] = BaobaoUpgrade,
			};
			Validate();
		}

		// Every id the data file hands out must exist in the client's tables.
		void Validate()
		{
			NewPlayer n = Data.newPlayer;
			List<int> items = new List<int> { n.weapon.Id };
			if (n.armor != null) items.Add(n.armor.Id);
			items.AddRange(n.bag.Select(i => i.Id).Concat(n.mail.Select(m => m.itemId)).Concat(Data.shop.Select(s => s.itemId))
				.Concat(Data.sign.Select(s => s.itemId)).Concat(Data.lucky.Values.SelectMany(l => l.pool))
				.Concat(Data.gifts.SelectMany(g => g.items.Keys.Select(int.Parse))));
			List<int> pets = n.baobaos.Select(x => x.CharId).Concat(Data.others.Select(o => o.baobaoId)).ToList();
			foreach (int id in items) if (!T.Items.ContainsKey(id)) throw new InvalidDataException("data.json: item " + id + " not in the item table");
			foreach (int id in pets) if (!T.Cards.ContainsKey(id)) throw new InvalidDataException("data.json: pet " + id + " has no card item");
			foreach (EventCopy e in Data.eventCopys)
				if (!T.Copies.Values.Any(c => c.ChapterId == e.chrapterId) || e.maps.Any(m => m != 0 && !T.Maps.ContainsKey(m)))
					throw new InvalidDataException("data.json: event copy " + e.copyId + " needs a copy-table chapter and map-table maps");
		}

		public void Start()
		{
			listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + Port + "/game/");
			listener.Start();
			new Thread(Loop) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			HttpListener l = listener;
			listener = null;
			if (l != null) { l.Stop(); l.Close(); }
		}

		void Loop()
		{
			HttpListener l = listener;
			while (l != null && l.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = l.GetContext(); } catch { return; }
				ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
			}
		}

		void Serve(HttpListenerContext ctx)
		{
			try
			{
				NameValueCollection form = HttpUtility.ParseQueryString(ctx.Request.Url.Query);
				if (ctx.Request.HasEntityBody)
				{
					NameValueCollection body = HttpUtility.ParseQueryString(new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd());
					foreach (string k in body.AllKeys) if (k != null) form[k] = body[k];
				}
				string method = ctx.Request.Url.AbsolutePath.Substring("/game/".Length).Trim('/');
				byte[] bytes = Encoding.UTF8.GetBytes(Call(method, form));
				ctx.Response.StatusCode = 200;
				ctx.Response.ContentType = "application/json; charset=utf-8";
				ctx.Response.ContentLength64 = bytes.Length;
				ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			}
			catch (Exception e) { Console.Error.WriteLine("GameServer: " + e.Message); }
			finally { try { ctx.Response.Close(); } catch { } }
		}

		// In-process entry (tests): same answer as the HTTP method of that name.
		public string Call(string method, IDictionary<string, string> form = null)
		{
			NameValueCollection f = new NameValueCollection();
			if (form != null) foreach (KeyValuePair<string, string> kv in form) f[kv.Key] = kv.Value;
			return Call(method, f);
		}

		public string Call(string method, NameValueCollection form)
		{
			object res;
			lock (Sync)
			{
				try
				{
					if (!methods.TryGetValue(method, out Func<Req, List<object>> fn)) throw new Fail(900);
					Req r = new Req { Form = form };
					if (!NoLogin.Contains(method))
					{
						string id = form["_id"];
						if (id == null || !Players.TryGetValue(id, out r.P)) throw new Fail(903);
						Regen(r.P);
					}
					res = fn(r);
				}
				catch (Fail e)
				{
					Dictionary<string, object> d = D("error", e.Code);
					if (e.Extra != null) foreach (KeyValuePair<string, object> kv in e.Extra) d[kv.Key] = kv.Value;
					res = d;
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("GameServer " + method + ": " + e);
					res = D("error", 900);
				}
			}
			return JsonSerializer.Serialize(res, Out);
		}

		public static Dictionary<string, object> D(params object[] kv)
		{
			Dictionary<string, object> d = new Dictionary<string, object>();
			for (int i = 0; i < kv.Length; i += 2) d[(string)kv[i]] = kv[i + 1];
			return d;
		}
		public static List<object> L(params object[] xs) => new List<object>(xs);
		public static Dictionary<string, object> M(string m, Dictionary<string, object> d) => D("m", m, "d", d);
		public static Dictionary<string, object> Value(string m, int v) => M(m, D("value", v));

		// Whole local days since 1970-01-01, the client's unit for the gacha days (UINiuDan).
		public int Today => (int)(Clock() - new DateTime(1970, 1, 1)).TotalDays;

		// Vitality: +1 every 300 s below the level's cap (GameTimer).
		public void Regen(Player p)
		{
			DateTime now = Clock();
			int cap = T.LevelOf(p.Level).Vitality;
			if (p.Vitality >= cap) { p.VitalityAt = now; return; }
			int n = (int)((now - p.VitalityAt).TotalSeconds / 300);
			if (n <= 0) return;
			p.Vitality = Math.Min(cap, p.Vitality + n);
			p.VitalityAt = p.Vitality >= cap ? now : p.VitalityAt.AddSeconds(300 * n);
		}

		public int TimeToVitality(Player p) =>
			p.Vitality >= T.LevelOf(p.Level).Vitality ? 0 : Math.Max(1, 300 - (int)(Clock() - p.VitalityAt).TotalSeconds);

		Dictionary<string, object> VitalityMsg(Player p) => M("Vitality", D("value", p.Vitality, "time", TimeToVitality(p)));

		void Pay(Player p, string currency, int cost, List<object> reply)
		{
			if (currency == "gold") { if (p.Money < cost) throw new Fail(110); p.Money -= cost; reply.Add(Value("gold", -cost)); }
			else if (currency == "friendly") { if (p.Friendly < cost) throw new Fail(112); p.Friendly -= cost; reply.Add(M("Friendly", D("value", p.Friendly))); }
			else { if (p.Rmb < cost) throw new Fail(105); p.Rmb -= cost; reply.Add(Value("rmb", -cost)); }
		}

		// Items go to the bag, pet cards (item type 4) become pets.
		void Grant(int itemId, int count, BagOp bag, PetOp pets)
		{
			ItemRow r = T.Item(itemId);
			for (int i = 0; i < count; i++)
			{
				if (r.Type == 4) pets.Add.Add(new Pet { CharId = r.BaobaoId });
				else bag.Add.Add(new Item(itemId));
			}
		}

		void CheckRoom(Player p, BagOp bag, PetOp pets)
		{
			if (bag != null && p.Bag.Count + bag.Add.Count - bag.Remove.Count > p.BagCount) throw new Fail(104);
			if (pets != null && p.Pets.Count + pets.Add.Count - pets.Remove.Count > p.BaobaoCount) throw new Fail(103);
		}

		static void Commit(Player p, List<object> reply, BagOp bag, PetOp pets)
		{
			if (bag != null && !bag.Empty) reply.Add(bag.Commit(p));
			if (pets != null && !pets.Empty) reply.Add(pets.Commit(p));
		}

		// Comma-separated distinct indexes into a list of `count` entries.
		static List<int> Indexes(string s, int count)
		{
			List<int> list = new List<int>();
			foreach (string part in (s ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				if (!int.TryParse(part.Trim(), out int i) || i < 0 || i >= count || list.Contains(i)) throw new Fail(900);
				list.Add(i);
			}
			return list;
		}

		// Picks `num` bag slots holding itemId, skipping `taken`; returns how many were found.
		static int TakeItems(Player p, int itemId, int num, List<int> taken)
		{
			int found = 0;
			for (int i = 0; i < p.Bag.Count && found < num; i++)
				if (p.Bag[i].Id == itemId && !taken.Contains(i)) { taken.Add(i); found++; }
			return found;
		}
	}

	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = 8080;
			string config = null, data = Path.Combine(AppContext.BaseDirectory, "data.json");
			for (int i = 0; i + 1 < args.Length; i++)
			{
				if (args[i] == "--port") port = int.Parse(args[i + 1]);
				else if (args[i] == "--config") config = args[i + 1];
				else if (args[i] == "--data") data = args[i + 1];
			}
			config = config ?? FindConfig(AppContext.BaseDirectory) ?? FindConfig(Directory.GetCurrentDirectory());
			if (config == null) { Console.Error.WriteLine("Resources/Config not found; use --config DIR"); Environment.Exit(1); }
			Server server = new Server(port, config, data);
			server.Start();
			Console.WriteLine("game server stand-in on http://127.0.0.1:" + port + "/game/ (tables " + config + ")");
			ManualResetEvent quit = new ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
			quit.WaitOne();
			server.Stop();
		}

		static string FindConfig(string dir)
		{
			for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
			{
				string c = Path.Combine(d.FullName, "Resources", "Config");
				if (Directory.Exists(c)) return c;
			}
			return null;
		}
	}
}
