// Stand-in for the game server: bag and equipment, crafting, pets.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		List<object> SellItem(Req r)
		{
			Player p = r.P;
			List<int> idx = Indexes(r.Str("indexs"), p.Bag.Count);
			if (idx.Count == 0) return L();
			int sum = idx.Sum(i => T.Item(p.Bag[i].Id).Sell);
			BagOp bag = new BagOp { Remove = idx };
			List<object> reply = L(bag.Commit(p), Value("gold", sum));
			p.Money += sum;
			return reply;
		}

		// Team pets cannot be sold (the client does not offer them).
		List<object> SellBaobao(Req r)
		{
			Player p = r.P;
			List<int> idx = Indexes(r.Str("indexs"), p.Pets.Count);
			if (idx.Count == 0) return L();
			if (idx.Any(i => p.Pets[i].TeamIndex >= 0)) throw new Fail(900);
			int sum = idx.Sum(i => T.Card(p.Pets[i].CharId).Sell);
			PetOp pets = new PetOp { Remove = idx };
			List<object> reply = L(pets.Commit(p), Value("gold", sum));
			p.Money += sum;
			return reply;
		}

		// index: a bag weapon (type 2) or armour (type 3); the equipped one goes back to the bag.
		List<object> ChangeItem(Req r)
		{
			Player p = r.P;
			int i = r.Int("index");
			if (i < 0 || i >= p.Bag.Count) throw new Fail(108);
			Item it = p.Bag[i];
			int type = T.Item(it.Id).Type;
			if (type != 2 && type != 3) throw new Fail(901);
			BagOp bag = new BagOp();
			Item old = type == 2 ? p.Weapon : p.Armor;
			if (old != null) bag.Add.Add(old);
			bag.Remove.Add(i);
			if (type == 2) p.Weapon = it; else p.Armor = it;
			return L(M(type == 2 ? "weaponChange" : "armorChange", D("item", it.Json())), bag.Commit(p));
		}

		Item Equip(Player p, int index) =>
			(index == -1 ? p.Weapon : index == -2 ? p.Armor : index >= 0 && index < p.Bag.Count ? p.Bag[index] : null) ?? throw new Fail(108);

		// Up to five feeder indexes from fields first..first+4 (only filled slots are sent).
		static List<int> Feeders(Req r, string prefix, int first, int count, int target)
		{
			List<int> list = new List<int>();
			for (int k = first; k < first + 5; k++)
			{
				if (r.Str(prefix + k) == null) continue;
				int i = r.Int(prefix + k);
				if (i < 0 || i >= count || i == target || list.Contains(i)) throw new Fail(900);
				list.Add(i);
			}
			if (list.Count == 0) throw new Fail(900);
			return list;
		}

		// EquipLevelUp: item1 = bag index, -1 weapon, -2 armour; item2..6 = feeders. Exp as UIEquipLevelup previews it.
		List<object> EquipLevelUp(Req r)
		{
			Player p = r.P;
			int t = r.Int("item1");
			Item target = Equip(p, t);
			ItemRow tr = T.Item(target.Id);
			List<int> feeders = Feeders(r, "item", 2, p.Bag.Count, t);
			if (target.Level >= tr.MaxLevel) throw new Fail(109);
			int cost = target.Level * 100 * feeders.Count;
			if (p.Money < cost) throw new Fail(110);
			float add = 0;
			foreach (int f in feeders)
			{
				ItemRow fr = T.Item(p.Bag[f].Id);
				add += (fr.Exp + p.Bag[f].Exp / 2f) * (fr.Property == tr.Property ? 1.5f : 1f);
			}
			target.Exp = Math.Min(target.Exp + (int)add, T.ItemExpCap(tr));
			target.Level = T.ItemLevel(target.Exp, tr);
			p.Money -= cost;
			BagOp bag = new BagOp { Remove = feeders };
			List<object> reply = L();
			if (t >= 0) bag.Change.Add(t);
			else reply.Add(M(t == -1 ? "weaponChange" : "armorChange", D("item", target.Json())));
			reply.Add(bag.Commit(p));
			reply.Add(Value("gold", -cost));
			return reply;
		}

		// EquipUpgrade: the equipup recipe of the item; it must be at max level. A bag item is replaced by add + remove.
		List<object> EquipUpgrade(Req r)
		{
			Player p = r.P;
			int o = r.Int("orgIndex");
			Item org = Equip(p, o);
			if (!T.EquipUps.TryGetValue(org.Id, out Recipe rc)) throw new Fail(109);
			ItemRow or = T.Item(org.Id);
			T.Item(rc.Id);
			if (org.Level < or.MaxLevel) throw new Fail(117);
			List<int> taken = o >= 0 ? new List<int> { o } : new List<int>();
			for (int k = 0; k < 5; k++)
				if (rc.Nums[k] > 0 && TakeItems(p, rc.Items[k], rc.Nums[k], taken) < rc.Nums[k]) throw new Fail(107);
			int cost = or.Star * 10000;
			if (p.Money < cost) throw new Fail(110);
			p.Money -= cost;
			Item made = new Item(rc.Id);
			BagOp bag = new BagOp { Remove = taken };
			List<object> reply = L();
			if (o >= 0) bag.Add.Add(made);
			else
			{
				if (o == -1) p.Weapon = made; else p.Armor = made;
				reply.Add(M(o == -1 ? "weaponChange" : "armorChange", D("item", made.Json())));
			}
			if (!bag.Empty) reply.Add(bag.Commit(p));
			reply.Add(Value("gold", -cost));
			return reply;
		}

		// MixItem: id = mixture recipe = product; rmb=1 buys the missing materials at their item-table diamond price.
		List<object> MixItem(Req r)
		{
			Player p = r.P;
			if (!T.Mixes.TryGetValue(r.Int("id"), out Recipe rc)) throw new Fail(106);
			bool useRmb = r.Str("rmb") == "1";
			List<int> taken = new List<int>();
			int cost = 0;
			for (int k = 0; k < 5; k++)
			{
				if (rc.Nums[k] <= 0) continue;
				int have = TakeItems(p, rc.Items[k], rc.Nums[k], taken);
				if (have < rc.Nums[k] && !useRmb) throw new Fail(107);
				cost += T.Item(rc.Items[k]).Rmb * (rc.Nums[k] - have);
			}
			BagOp bag = new BagOp { Remove = taken };
			PetOp pets = new PetOp();
			Grant(rc.Id, 1, bag, pets);
			CheckRoom(p, bag, pets);
			List<object> reply = L();
			if (cost > 0) Pay(p, "rmb", cost, reply);
			Commit(p, reply, bag, pets);
			return reply;
		}

		Pet PetAt(Player p, int i) => i >= 0 && i < p.Pets.Count ? p.Pets[i] : throw new Fail(200);

		// BaoBaoLevelUp: baobao1 = target, baobao2..6 = feeders. Exp as UIBaobaoLevelUp previews it.
		List<object> BaoBaoLevelUp(Req r)
		{
			Player p = r.P;
			int t = r.Int("baobao1");
			Pet target = PetAt(p, t);
			ItemRow card = T.Card(target.CharId);
			List<int> feeders = Feeders(r, "baobao", 2, p.Pets.Count, t);
			if (target.Level >= card.MaxLevel) throw new Fail(109);
			int cost = target.Level * 100 * feeders.Count;
			if (p.Money < cost) throw new Fail(110);
			int prop = T.CharProperty.GetValueOrDefault(target.CharId);
			float add = 0;
			foreach (int f in feeders)
			{
				ItemRow fc = T.Card(p.Pets[f].CharId);
				add += (fc.Exp + p.Pets[f].Exp / 2) * (fc.Property == prop ? 1.5f : 1f);
			}
			target.Exp = Math.Min(target.Exp + (int)add, T.ItemExpCap(card));
			target.Level = T.ItemLevel(target.Exp, card);
			p.Money -= cost;
			PetOp pets = new PetOp { Change = { t }, Remove = feeders };
			return L(pets.Commit(p), Value("gold", -cost));
		}

		// ChangeTeamIndex: index = pet (or -1 to empty the slot) put into team slot toIndex; the pet there goes back to the bag.
		List<object> ChangeTeamIndex(Req r)
		{
			Player p = r.P;
			int idx = r.Int("index"), to = r.Int("toIndex");
			if (to < 0 || to > 3) throw new Fail(900);
			if (idx != -1) PetAt(p, idx);
			PetOp pets = new PetOp();
			for (int i = 0; i < p.Pets.Count; i++)
				if (p.Pets[i].TeamIndex == to && i != idx) { p.Pets[i].TeamIndex = -1; pets.Change.Add(i); }
			if (idx >= 0 && p.Pets[idx].TeamIndex != to) { p.Pets[idx].TeamIndex = to; pets.Change.Add(idx); }
			return L(pets.Commit(p));
		}

		// BaobaoUpgrade: monsterup recipe of the pet; slot 1 takes spare pets of item1's baobaoId (as UIBaobaoUpgrade counts them), 2-5 bag items.
		List<object> BaobaoUpgrade(Req r)
		{
			Player p = r.P;
			int o = r.Int("orgIndex");
			Pet org = PetAt(p, o);
			if (!T.MonsterUps.TryGetValue(org.CharId, out Recipe rc)) throw new Fail(109);
			ItemRow card = T.Card(org.CharId);
			T.Card(rc.Id);
			if (org.Level < card.MaxLevel) throw new Fail(109);
			List<int> petTaken = new List<int>(), itemTaken = new List<int>();
			for (int k = 0; k < 5; k++)
			{
				if (rc.Nums[k] <= 0) continue;
				ItemRow mr = T.Item(rc.Items[k]);
				int have = 0;
				if (k == 0)
				{
					for (int i = 0; i < p.Pets.Count && have < rc.Nums[k]; i++)
						if (i != o && p.Pets[i].TeamIndex < 0 && p.Pets[i].CharId == mr.BaobaoId) { petTaken.Add(i); have++; }
				}
				else have = TakeItems(p, rc.Items[k], rc.Nums[k], itemTaken);
				if (have < rc.Nums[k]) throw new Fail(107);
			}
			int cost = card.Star * 10000;
			if (p.Money < cost) throw new Fail(110);
			p.Money -= cost;
			org.CharId = rc.Id;
			org.Level = 1;
			org.Exp = 0;
			PetOp pets = new PetOp { Change = { o }, Remove = petTaken };
			BagOp bag = new BagOp { Remove = itemTaken };
			List<object> reply = L(pets.Commit(p));
			if (!bag.Empty) reply.Add(bag.Commit(p));
			reply.Add(Value("gold", -cost));
			return reply;
		}
	}
}
