using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MiniJSON;
using UnityEngine;
using Xunit;

// J15-J16: pets (bag, feeding, views, evolution) and the gacha; then the pet parser they rest on.
public class PetJobTests
{
	static int Owned() => Gamer.bag.Count + Gamer.baobaos.Count;

	[Fact]
	public void J15_PetsAreSoldFedAndEvolvedAndTheBagGrows()
	{
		using (Session s = new Session())
		{
			// the lead pet starts at level 4 (150 exp), with three spare pets of its kind
			s.server.Data.newPlayer.baobaos[0].Level = 4;
			s.server.Data.newPlayer.baobaos[0].Exp = 150;
			s.server.Data.newPlayer.baobaos.Add(new GameServer.Pet { CharId = 101 });
			s.server.Data.newPlayer.baobaos.Add(new GameServer.Pet { CharId = 101 });
			s.LogIn();

			// detail (long press) and view read the pet's own level and exp: 50 short of level 5 (200)
			s.host.Run("call UIBottomBar ToBaobao");
			s.host.Run("click btn1");
			s.host.Run("hold teamMember1");
			Assert.Contains("baobaoDital(Clone)/remainExpLabel  \"剩余50经验值升级\"", s.host.Show());
			Assert.Equal(52, s.host.Find("baobaoDital(Clone)/expBar").GetComponent<UISprite>().width);
			s.host.Run("call UIBaobaoDetail Close");
			s.host.Run("click teamMember1");
			Assert.Contains("baobaoViewUi(Clone)/remainExpLabel  \"剩余50经验值升级\"", s.host.Show());

			// bag: nothing marked sends nothing; a team pet cannot be marked; a spare one sells for its card's price
			s.host.Run("call UITopBar OnBackClick");
			s.host.Run("call UITopBar OnBackClick");
			s.host.Run("click btn5");
			s.host.Run("call UIBaobaoBag Sell");
			Assert.Equal(5, s.Player.Pets.Count);
			s.host.Run("click bagGrid/baobaoBlock(Clone)#0");
			s.host.Run("click bagGrid/baobaoBlock(Clone)#4");
			Assert.Contains("sellLabel  \"50\"", s.host.Show());
			s.host.Run("call UIBaobaoBag Sell");
			Assert.Equal(20050, Gamer.money);
			Assert.Equal(4, Gamer.baobaos.Count);
			s.host.Run("call UIBaobaoBag OpenLockUI");
			s.host.Run("call UIBaobaoBag OpenLock");
			Assert.Contains("countLabel  \"4/15\"", s.host.Show());
			Assert.Equal(450, Gamer.rmb);

			// feeding one spare: (50 exp) x 1.5 for the same property, capped at max level 5; cost 4 x 100;
			// the target's own team slot, clicked again, does not feed it to itself
			s.host.Run("call UITopBar OnBackClick");
			s.host.Run("click btn2");
			s.host.Run("click teamBaobaoBlock1");
			s.host.Run("click teamBaobaoBlock1");
			s.host.Run("click grid/baobaoBlock(Clone)#0");
			string feed = s.host.Show();
			Assert.Contains("levelLabel  \"4[00ff00](+1)[-]\"", feed);
			Assert.Contains("costLabel  \"400\"", feed);
			s.host.Run("call UIBaobaoLevelUp LevelUp");
			BaoBaoInfo lead = (BaoBaoInfo)Gamer.baobaos[0];
			Assert.Equal(new[] { 5, 200 }, new[] { lead.level, lead.exp });
			Assert.Equal(19650, Gamer.money);
			Assert.Equal(3, s.Player.Pets.Count);

			// evolution (monsterup): one spare 蓝蓝 and three 翅膀 (20002) for 10000 gold make 蓝蓝王 (103) at level 1
			s.host.Run("call UITopBar OnBackClick");
			s.host.Run("click btn3");
			// 红红 in team slot 2 has no evolution: its slot is not shown
			Assert.Null(s.host.Find("teamBlock2"));
			s.host.Run("click teamBlock1");
			Assert.Contains("baobaoUpgradeUi(Clone)/num1  \"1\"", s.host.Show());
			s.host.Run("call UIBaobaoUpgrade Upgrade");
			Assert.Equal(new[] { 103, 1, 0 }, new[] { lead.charId, lead.level, lead.teamIndex });
			Assert.Equal(new[] { 103, 102 }, s.Player.Pets.Select(p => p.CharId));
			Assert.DoesNotContain(s.Player.Bag, i => i.Id == 20002);
			Assert.Equal(9650, Gamer.money);

			// 红红 fed from its team slot leaves that slot
			s.host.Run("call UITopBar OnBackClick");
			s.host.Run("call UITopBar OnBackClick");
			s.host.Run("click btn2");
			s.host.Run("click teamBaobaoBlock1");
			s.host.Run("click teamBaobaoBlock2");
			s.host.Run("call UIBaobaoLevelUp LevelUp");
			Assert.Equal(new[] { 103 }, s.Player.Pets.Select(p => p.CharId));
			Assert.DoesNotContain("teamBaobaoBlock2/icon", s.host.Show());
		}
	}

	[Fact]
	public void J16_GachaSpendsFriendshipOrDiamondsAndAddsTheDraws()
	{
		using (Session s = Session.LoggedIn())
		{
			s.host.Run("call UIBottomBar ToNiudan");
			Assert.Contains("type1CastLabel  \"每日首次免费\"", s.host.Show());
			int had = Owned();
			// the day's first friendship draw is free, the next costs 200
			s.host.Run("call UINiuDan base1");
			Assert.Equal(400, Gamer.friendly);
			Assert.Equal(s.server.Today, Gamer.lastFriendlyNiudanDay);
			Assert.Contains("type1CastLabel  \"消耗友情值200\"", s.host.Show());
			s.host.Run("call UINiuDan base1");
			Assert.Equal(200, Gamer.friendly);
			Assert.Equal(had + 2, Owned());

			// ten draws cost 1800: with 200 points the server refuses and nothing is drawn
			s.host.Run("call UINiuDan base10");
			Assert.Contains("\"友情值不足\"", s.host.Show());
			Assert.Equal(had + 2, Owned());
			s.Player.Friendly = 2000;
			s.Player.BaobaoCount = s.Player.BagCount = 40;   // room for any draw
			s.host.Run("call UINiuDan base10");
			Assert.Equal(200, Gamer.friendly);
			Assert.Equal(had + 12, Owned());
			Assert.True(s.host.Find("baobaoBlocks9").activeSelf);

			// a swipe slides the pages as ToBase / ToVIP do; the day's first diamond draw costs 120, then 180
			TweenPosition page = s.host.Find("subUI").GetComponents<TweenPosition>()[0];
			Assert.Equal("swiped right", s.host.Run("swipe right"));
			Assert.Equal(1f, page.tweenFactor);
			s.host.Run("call UINiuDan ToVIP");
			Assert.Equal(0f, page.tweenFactor);
			s.host.Run("call UINiuDan vip1");
			Assert.Equal(380, Gamer.rmb);
			Assert.Contains("type3CastLabel  \"180\"", s.host.Show());
			Assert.Equal(had + 13, Owned());
		}
	}

	[Fact]
	public void PetDetailAndViewShowAPetWithoutAComboSkillOrAnySkill()
	{
		using (Session s = Session.LoggedIn())
		{
			Attribute red = ((Dictionary<int, Attribute>)typeof(Config).GetField("attributeConfigs", BindingFlags.NonPublic | BindingFlags.Instance)
				.GetValue(Config.GetInstance()))[102];
			red.combo_skill = 0;
			s.host.Run("call UIBottomBar ToBaobao");
			s.host.Run("click btn1");
			// 红红 without a combo skill, then without any skill: both screens still show and cycle the ranges
			foreach (int skill in new[] { red.skill, 0 })
			{
				red.skill = skill;
				s.host.Run("hold teamMember2");
				Assert.True(Object.FindObjectsOfType<UIBaobaoDetail>()[0].IsInvoking("switchRange"));
				s.host.Run("call UIBaobaoDetail Close");
				s.host.Run("click teamMember2");
				Assert.True(Object.FindObjectsOfType<UIBaobaoView>()[0].IsInvoking("switchRange"));
				s.host.Run("call UITopBar OnBackClick");
			}
		}
	}

	static Dictionary<string, object> D(string json) => (Dictionary<string, object>)Json.Deserialize(json);

	static string Pets() => string.Join(" ", Gamer.baobaos.Cast<BaoBaoInfo>().Select(b => b.bagIndex + ":" + b.charId + "/" + b.level + "/" + b.exp + "/" + b.teamIndex));

	[Fact]
	public void BaobaoEntriesAddThenChangeThenRemoveAndRenumber()
	{
		Gamer.baobaos = new ArrayList();
		// add appends with the bagIndex as sent
		new BaobaoParse().Parse(D("{\"add\":[{\"charId\":\"101\",\"level\":1,\"teamIndex\":0,\"bagIndex\":0,\"exp\":0},"
			+ "{\"charId\":102,\"level\":2,\"teamIndex\":-1,\"bagIndex\":1,\"exp\":30},{\"charId\":101,\"level\":1,\"teamIndex\":-1,\"bagIndex\":2,\"exp\":5}]}"));
		Assert.Equal("0:101/1/0/0 1:102/2/30/-1 2:101/1/5/-1", Pets());

		// in one entry: the add lands first, change and remove use indexes from before any removal,
		// change sets every field (a new charId too), and the rest are renumbered 0..n-1
		new BaobaoParse().Parse(D("{\"add\":[{\"charId\":103,\"level\":1,\"teamIndex\":-1,\"bagIndex\":3,\"exp\":0}],"
			+ "\"change\":[{\"charId\":103,\"bagIndex\":2,\"level\":1,\"exp\":0,\"teamIndex\":1}],\"remove\":[{\"bagIndex\":0},{\"bagIndex\":1}]}"));
		Assert.Equal("0:103/1/0/1 1:103/1/0/-1", Pets());
	}
}
