using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// J11-J14 from the item menu (UIBottomBar.ToEquip): the bag, gear and team, strengthening, crafting.
// A new player's bag: jelly x5, wing x3, bow, jelly x2 (the day-1 sign-in).
public class ItemJobTests
{
	static int Count(int id) => Gamer.bag.Cast<ItemConfig>().Count(i => i.id == id);

	static int Cells(UISkillRangeBlock block) =>
		((ArrayList)typeof(UISkillRangeBlock).GetField("range", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(block)).Count;

	[Fact]
	public void J11_BagShowsDetailsSellsTheMarkedSlotsAndOpensARow()
	{
		using (Session s = Session.LoggedIn())
		{
			s.host.Run("call UIBottomBar ToEquip");
			s.host.Run("click btn5");
			// the bow's detail: stats, and its combo range (cross 2, then cross 1) switching every 3 s
			s.host.Run("hold itemBlock(Clone)#8");
			string bow = s.host.Show();
			Assert.Contains("itemDital(Clone)/atkLabelBox/atkLabel  \"18\"", bow);
			Assert.Contains("itemDital(Clone)/critLabelBox/critLabel  \"6%\"", bow);
			UIItemDetail detail = Object.FindObjectsOfType<UIItemDetail>()[0];
			int first = Cells(detail.comboSkillRange);
			s.host.Frames(3);
			Assert.Equal(new[] { 8, 4 }, new[] { first, Cells(detail.comboSkillRange) });
			s.host.Run("call UIItemDetail Close");
			// a jelly's detail: its text and the recipe that takes it, no skill
			s.host.Run("hold itemBlock(Clone)#0");
			string jelly = s.host.Show();
			Assert.Contains("itemDital(Clone)/descLabel  \"史莱姆掉落的果冻，可用于合成\"", jelly);
			Assert.Contains("itemDital(Clone)/grid/mixItem(Clone)  [物品框金] [10004]", jelly);
			Assert.DoesNotContain("skillRange", jelly);
			Assert.False(Object.FindObjectsOfType<UIItemDetail>()[0].IsInvoking("switchRange"));
			s.host.Run("call UIItemDetail Close");

			// nothing marked: an empty list goes out and nothing is sold
			s.host.Run("call UIBag Sell");
			Assert.Equal(11, s.Player.Bag.Count);
			// a jelly (10) and the bow (40)
			s.host.Run("click itemBlock(Clone)#0");
			s.host.Run("click itemBlock(Clone)#8");
			Assert.Contains("sellLabel  \"50\"", s.host.Show());
			s.host.Run("call UIBag Sell");
			Assert.Equal(20050, s.Player.Money);
			Assert.Equal(0, Count(10004));
			string sold = s.host.Show();
			Assert.Contains("moneyLabel  \"20050\"", sold);
			Assert.Contains("bagCountLabel  \"9/20\"", sold);

			s.host.Run("call UIBag OpenLockUI");
			s.host.Run("call UIBag OpenLock");
			Assert.Contains("bagCountLabel  \"9/25\"", s.host.Show());
			Assert.Equal(25, s.host.Find("bagGrid").transform.childCount);
			Assert.Equal(450, Gamer.rmb);
		}
	}

	[Fact]
	public void J11_AWeaponWithoutAComboSkillOrAnySkillStillShowsItsDetail()
	{
		using (Session s = Session.LoggedIn())
		{
			s.host.Run("call UIBottomBar ToEquip");
			s.host.Run("click btn5");
			ItemConfig bow = Gamer.bag.Cast<ItemConfig>().First(i => i.id == 10004);
			TextWriter was = System.Console.Error;
			StringWriter log = new StringWriter();
			System.Console.SetError(log);
			// the bow without a combo skill, then without any skill
			bow.combo_skill = 0;
			s.host.Run("hold itemBlock(Clone)#8");
			s.host.Run("call UIItemDetail Close");
			bow.skill = 0;
			s.host.Run("hold itemBlock(Clone)#8");
			System.Console.SetError(was);
			Assert.DoesNotContain("Exception", log.ToString());
			Assert.True(Object.FindObjectsOfType<UIItemDetail>()[0].IsInvoking("switchRange"));
		}
	}

	[Fact]
	public void J12_BagWeaponSwapsWithTheEquippedOneAndPetsFillTeamSlots()
	{
		using (Session s = Session.LoggedIn())
		{
			s.host.Run("call UIBottomBar ToEquip");
			s.host.Run("click btn4");
			// the blank block for the empty fourth slot: -1 goes out and no pet moves
			s.host.Run("click baobaoBlock4");
			s.host.Run("click blankBlock");
			s.host.Frames(1);
			Assert.Equal(new[] { 0, 1, -1 }, s.Player.Pets.Select(p => p.TeamIndex));
			string team = s.host.Show();
			Assert.Contains("hpLabel  \"520\"", team);
			Assert.Contains("atkLabelBox/atkLabel  \"30\"", team);
			// the spare pet into the empty third slot: its 120 HP join the total
			s.host.Run("click baobaoBlock3");
			s.host.Run("click baobaoBlock101");
			s.host.Frames(1);
			Assert.Equal(2, ((BaoBaoInfo)Gamer.baobaos[2]).teamIndex);
			team = s.host.Show();
			Assert.Contains("hpLabel  \"640\"", team);
			Assert.Contains("baobaoBlock3/icon  [30101]", team);

			// the bow for the wooden sword, which goes to the bag: attack 10 + 20 becomes 10 + 18
			s.host.Run("call UIEquipSelect ShowWeaponList");
			s.host.Run("click bagGrid/itemBlock(Clone)");
			s.host.Frames(1);
			Assert.Equal(10004, s.Player.Weapon.Id);
			Assert.Equal(10001, ((ItemConfig)Gamer.bag[Gamer.bag.Count - 1]).id);
			Assert.Equal(0, Count(10004));
			Assert.Contains("atkLabelBox/atkLabel  \"28\"", s.host.Show());
			// the bow's own crit and kind, not the sword's
			Assert.Equal(600, Gamer.weapon.crit);
			Assert.Equal(3, Gamer.weapon.subType);
		}
	}

	[Fact]
	public void J12_ArmourIntoTheEmptySlotKeepsItsLevelAndExp()
	{
		using (Session s = new Session())
		{
			s.server.Data.newPlayer.armor = null;
			s.server.Data.newPlayer.bag.Add(new GameServer.Item(10003, 2, 7));
			s.LogIn();
			s.host.Run("call UIBottomBar ToEquip");
			s.host.Run("click btn4");
			s.host.Run("call UIEquipSelect ShowArmorList");
			s.host.Run("click bagGrid/item10003");
			s.host.Frames(1);
			Assert.Equal(10003, s.Player.Armor.Id);
			Assert.Equal(2, Gamer.armor.level);
			Assert.Equal(7, Gamer.armor.currentExp);
		}
	}

	[Fact]
	public void J13_FeedingLevelsTheSwordToItsCapThenItUpgradesToTheIronSword()
	{
		using (Session s = new Session())
		{
			s.server.Data.newPlayer.weapon = new GameServer.Item(10001, 4, 140);
			s.LogIn();
			s.host.Run("call UIBottomBar ToEquip");
			s.host.Run("click btn2");
			s.host.Run("click heroWeaponBlock");
			// no feed chosen: nothing goes out
			s.host.Run("call UIEquipLevelup LevelUp");
			Assert.Equal(20000, s.Player.Money);
			// two jellies and a wing, 20 exp each: 140 + 60 = 200, level 5 (max) for 4 x 100 x 3 gold
			s.host.Run("click grid/itemBlock(Clone)#0");
			s.host.Run("click grid/itemBlock(Clone)#0");
			s.host.Run("click grid/itemBlock(Clone)#3");
			string preview = s.host.Show();
			Assert.Contains("expAddLabel  \"(+60)\"", preview);
			Assert.Contains("nextLevelLabel  \"(+1)\"", preview);
			Assert.Contains("costLabel  \"1200\"", preview);
			s.host.Run("call UIEquipLevelup LevelUp");
			Assert.Equal(new[] { 5, 200 }, new[] { Gamer.weapon.level, Gamer.weapon.currentExp });
			Assert.Equal(8, Gamer.bag.Count);
			Assert.Equal(18800, s.Player.Money);
			Assert.Contains("levelLabel  \"5(MAX)\"", s.host.Show());

			// the equipup row: jelly x5 + wing x2 and 10000 gold make the iron sword
			s.host.Run("call UITopBar OnBackClick");
			s.host.Run("click btn3");
			s.host.Run("click weaponBlock");
			string upgrade = s.host.Show();
			Assert.Contains("name2  \"铁剑\"", upgrade);
			Assert.Contains("num1  \"5\"", upgrade);
			s.host.Run("call UIEquipUpgrade Upgrade");
			Assert.Equal(new[] { 10002, 1 }, new[] { Gamer.weapon.id, Gamer.weapon.level });
			Assert.Equal(10002, s.Player.Weapon.Id);
			Assert.Equal(new[] { 10004 }, Gamer.bag.Cast<ItemConfig>().Select(i => i.id));
			Assert.Equal(8800, Gamer.money);
		}
	}

	[Fact]
	public void J14_CraftingTakesTheMaterialsAndOffersMissingOnesForDiamonds()
	{
		using (Session s = Session.LoggedIn())
		{
			s.host.Run("call UIBottomBar ToEquip");
			s.host.Run("click btn1");
			s.host.Run("call UIMixList ShowGongList");
			s.host.Run("click mixItem10004");
			Assert.Contains("hasLabel1  \"7\"", s.host.Show());
			// three jellies and two wings make a second bow
			s.host.Run("call UIMix TryMix");
			Assert.Equal(new[] { 2, 4, 1 }, new[] { Count(10004), Count(20001), Count(20002) });
			Assert.Equal(2, s.Player.Bag.Count(i => i.Id == 10004));
			s.host.Frames(3);
			s.host.Run("click mixEffect");

			// cloth armour needs two wings, one is left: the prompt asks 5 diamonds and nothing goes out
			s.host.Run("call UIMixList ShowAromorLst");
			s.host.Run("click mixItem10003");
			s.host.Run("call UIMix TryMix");
			Assert.Contains("prompt/buyItemNeenRmbLabel  \"5\"", s.host.Show());
			Assert.Equal(1, s.Player.Bag.Count(i => i.Id == 20002));
			// where wings drop: stage 1-1, the stages past it locked
			s.host.Run("click subItem1");
			string from = s.host.Show();
			Assert.Contains("itemFromUi(Clone)/grid/item(Clone)#0  [bg3] \"1-1\"", from);
			Assert.Contains("\"???\"", from);
			s.host.Run("call UIItemFrom Close");
			s.host.Run("call UIMix TryMixUseRMB");
			Assert.Equal(495, Gamer.rmb);
			Assert.Equal(new[] { 1, 0 }, new[] { Count(10003), Count(20002) });
			Assert.Equal(495, s.Player.Rmb);
		}
	}
}
