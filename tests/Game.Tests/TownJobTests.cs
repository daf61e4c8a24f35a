/*
 * Each job test starts a logged-in session on the home screen, drives the game with host commands,
 * and checks both the rendered screen text from Show and the server's player record, which the
 * tests also edit directly to set up full bags, full friend lists or low diamonds. The two parser
 * tests skip the network and feed deserialized JSON straight to FriendPare and MailParse, then
 * read Gamer's static lists. Because Gamer and UCGameSdk state is static and shared, the tests
 * compare against baselines taken at the start rather than absolute counts.
 */
using System.Collections.Generic;
using System.Linq;
using MiniJSON;
using UnityEngine;
using Xunit;

// J17-J21: mail, friends, shop, diamond shop and month card, gift codes; then the parsers they rest on.
public class TownJobTests
{
	/// <summary>
	/// Login lands on the main menu; ToFrist then opens the home screen, which every job here
	/// starts from.
	/// </summary>
	static Session Home()
	{
		Session s = Session.LoggedIn();
		s.host.Run("call UIBottomBar ToFrist");
		return s;
	}

	/// <summary>
	/// Counts matching entries rather than reading a stack size, so the mail of three jellies adds
	/// three entries, as J17 expects.
	/// </summary>
	static int InBag(int id) => Gamer.bag.Cast<ItemConfig>().Count(i => i.id == id);

	[Fact]
	public void J17_MailListsAndTheAttachedItemGoesToTheBag()
	{
		using (Session s = Home())
		{
			// The starting bag may already hold this item, so gains are measured from here.
			int had = InBag(20001);
			s.host.Run("call UIFristUI OpenMail");
			string mail = s.host.Show();
			Assert.Contains("countLabel  \"2/200\"", mail);
			Assert.Contains("mailItem20001  [20001] \"果冻\" \"新手礼包\" \"合成材料若干。\" \"X3\"", mail);
			s.host.Run("click mailItem20001");
			Assert.Equal(had + 3, InBag(20001));
			mail = s.host.Show();
			Assert.Contains("prompt(Clone)  \"获得[果冻] X 3\"", mail);
			Assert.Contains("countLabel  \"1/200\"", mail);
			Assert.DoesNotContain("mailItem20001", mail);
			Assert.Single(s.Player.Mail);

			// a full pet bag: the server keeps the pet mail, the pet-bag dialog opens, and no prompt says "got"
			s.Player.BaobaoCount = s.Player.Pets.Count;
			// With the pet count equal to the capacity, claiming the pet mail is refused.
			s.host.Run("click mailItem30101");
			mail = s.host.Show();
			Assert.Contains("UITopBar/baobaoUI", mail);
			Assert.DoesNotContain("获得[蓝蓝卡]", mail);
			Assert.Contains("mailItem30101", mail);
			Assert.Single(s.Player.Mail);

			// room again: that mail and a new one, both clicked before either answer, each go
			s.host.Run("call UITopBar HideBaobaoNotEnoughUI");
			// One free pet slot again.
			s.Player.BaobaoCount++;
			s.Player.Mail.Add(new GameServer.Mail { Index = 9, ItemId = 20001, Num = 2, Title = "补偿", Content = "果冻" });
			s.host.Run("call UITopBar OnBackClick");
			s.host.Run("call UIFristUI OpenMail");
			s.host.Click("mailItem30101");
			s.host.Click("mailItem20001");
			// One frame lets both replies be handled; the list must end empty, so neither answer
			// may undo the other's removal.
			s.host.Frames(1);
			mail = s.host.Show();
			Assert.DoesNotContain("mailItem", mail);
			Assert.Empty(s.Player.Mail);
		}
	}

	[Fact]
	public void J18_FriendsAcceptRefuseAndRemove()
	{
		using (Session s = Home())
		{
			// Two requests were already pending, so this one raises the badge to 3.
			s.Player.Applies.Add("P1001");
			s.host.Run("call UIFristUI OpenFriend");
			Assert.Contains("friendGrid/friendItem(Clone)  \"小红\" \"Lv 4\"", s.host.Show());
			s.host.Run("call UIFriend SwitchFriendApplyList");
			Assert.Contains("applyCountLabel  \"3\"", s.host.Show());

			// a full friend list (10 at level 1): the server refuses, the request stays
			s.Player.Friends.AddRange(Enumerable.Range(0, 9).Select(i => "X" + i));
			s.host.Run("click friendApplyItem(Clone)#0/agreeBtn");
			Assert.Contains("好友数量达到上限", s.host.Show());
			s.Player.Friends.RemoveAll(f => f.StartsWith("X"));

			s.host.Run("click friendApplyItem(Clone)#0/agreeBtn");
			s.host.Run("click friendApplyItem(Clone)/refuseBtn");
			Assert.DoesNotContain("applyCountLabel", s.host.Show());
			Assert.Equal(new[] {"P1003"}, s.Player.Applies);
			s.host.Run("call UIFriend SwitchFriendList");
			Assert.Contains("friendItem(Clone)#1  \"丽丽\" \"Lv 6\"", s.host.Show());
			Assert.Equal(new[] {"P1002", "P1004"}, s.Player.Friends);

			// Selecting the first friend shows its delete button; removing it leaves only 丽丽,
			// P1004, on both client and server.
			s.host.Run("click friendItem(Clone)#0");
			s.host.Run("click friendItem(Clone)#0/delBtn");
			Assert.Equal("丽丽", Gamer.friends.Cast<FriendInfo>().Single().name);
			Assert.Equal(new[] {"P1004"}, s.Player.Friends);
		}
	}

	[Fact]
	public void J19_ShopBuysWithGoldOrDiamondsAndShowsSoldOut()
	{
		using (Session s = Home())
		{
			int had = InBag(20001);
			s.host.Run("call UIFristUI OpenShop");
			Assert.Contains("shopItem(Clone)#0  [20001] \"果冻\" \"果冻\" \"300\" [money]", s.host.Show());
			s.host.Run("click shopItem(Clone)#0/buyBtn");
			s.host.Run("click shopItem(Clone)#1/buyBtn");
			string shop = s.host.Show();
			Assert.Contains("shopItem(Clone)#0  [20001] \"果冻\" \"果冻\" \"300\" [money] [soldOut]", shop);
			Assert.Contains("shopItem(Clone)#1  [20002] \"翅膀\" \"翅膀\" \"10\" [rmb] [soldOut]", shop);
			// 20000 minus the 300 gold price gives 19700, and 500 minus 10 diamonds gives 490.
			Assert.Contains("moneyLabel  \"19700\"", shop);
			Assert.Contains("rmbLabel  \"490\"", shop);
			Assert.Equal(had + 1, InBag(20001));
			// A sold-out item loses its buy button entirely.
			Assert.Null(s.host.Find("shopItem(Clone)#0/buyBtn"));

			// too few diamonds: refused, nothing spent or sold
			s.Player.Rmb = 50;
			s.host.Run("click shopItem(Clone)#3/buyBtn");
			Assert.Contains("钻石不足", s.host.Show());
			Assert.Equal(50, s.Player.Rmb);
			Assert.DoesNotContain(3, s.Player.ShopSold);
		}
	}

	[Fact]
	public void J20_DiamondShopGoesToBillingAndTheMonthCardShowsItsState()
	{
		using (Session s = Home())
		{
			// payRequests is static and accumulates, so only requests made after this count are
			// checked.
			int asked = UCGameSdk.payRequests.Count;
			s.host.Run("call UIFristUI OpenRMBShop");
			Assert.Contains("shopItem(Clone)#1  \"￥30\" \"300钻石\" \"300钻石\"", s.host.Show());
			s.host.Run("click shopItem(Clone)#1/buyBtn");
			Assert.StartsWith("30 ", UCGameSdk.payRequests.Last());
			// Paying goes to billing only; diamonds stay at 500 locally and on the server until a
			// payment is confirmed.
			Assert.Equal(500, Gamer.rmb);
			Assert.Equal(500, s.Player.Rmb);

			// no card yet: the month-card button buys one (the type-3 row), still unpaid
			s.host.Run("call UIBottomBar ToFrist");
			s.host.Run("call UIFristUI OpenActivity");
			Assert.Contains("monthLabel  \"你还未购买月卡\"", s.host.Show());
			s.host.Run("call UIActivity MonthCardClick");
			// Two requests: the 30-yuan pack and the month card.
			Assert.Equal(asked + 2, UCGameSdk.payRequests.Count);
			// The URL-encoded form of "id":"3".
			Assert.Contains("%22id%22%3a%223%22", UCGameSdk.payRequests.Last());
			Assert.False(Gamer.hasMonthCard);

			// a card holder (the server's state, at the next login) claims today's diamonds once
			s.Player.MonthCardDays = 30;
			s.Player.MonthCardReward = 100;
			// A new Host restarts the game with the same id, so login reads the edited card state.
			new Host(s.url, "player-1").Frames(1);
			s.host.Run("call UILogin StarGame");
			s.host.Frames(2);
			s.host.Run("call UIBottomBar ToFrist");
			s.host.Run("call UIFristUI OpenActivity");
			Assert.Contains("monthBtnLabel  \"领取\"", s.host.Show());
			Assert.Contains("monthLabel  \"今日可以领取100钻石\"", s.host.Show());
			s.host.Run("call UIActivity MonthCardClick");
			string act = s.host.Show();
			// Thirty days minus today's claim leave 29, and 500 plus 100 gives 600 diamonds.
			Assert.Contains("monthLabel  \"今日已领取，剩余29次\"", act);
			Assert.DoesNotContain("monthBtnLabel", act);
			Assert.Equal(600, Gamer.rmb);
		}
	}

	[Fact]
	public void J21_GiftCodeRewardsAreShownAndAddedOnce()
	{
		using (Session s = Home())
		{
			int had = InBag(20001), pets = Gamer.baobaos.Count;
			s.host.Run("call UIFristUI OpenActivity");
			s.host.Run("call UIActivity OpenGift");
			s.host.Run("type idInput welcome");
			s.host.Run("call UIGift SendGiftId");
			string gift = s.host.Show();
			// The welcome code gives three jellies and one pet.
			Assert.Contains("giftUI/numLabels0  \"x3\"", gift);
			Assert.Contains("giftUI/blocks1/nameLabel  \"红红卡\"", gift);
			Assert.Equal(had + 3, InBag(20001));
			Assert.Equal(pets + 1, Gamer.baobaos.Count);

			// the same code again
			s.host.Run("call UIGift SendGiftId");
			// Sending the same code again is refused and the bag stays unchanged.
			Assert.Contains("你已经领过该礼包了", s.host.Show());
			Assert.Equal(had + 3, InBag(20001));
		}
	}

	/// <summary>
	/// Shapes a JSON string into the dictionary the parsers receive from the network.
	/// </summary>
	static Dictionary<string, object> D(string json) => (Dictionary<string, object>)Json.Deserialize(json);

	[Fact]
	public void FriendsParserReplacesAddsAndRemoves()
	{
		FriendPare p = new FriendPare();
		// baobaoId arrives once as a string and once as a number; both are read as ints, and level
		// becomes baobaoLevel.
		p.Parse(D("{\"list\":[{\"id\":\"P1\",\"name\":\"A\",\"baobaoId\":\"101\",\"level\":3,\"update\":2},"
			+ "{\"id\":\"P2\",\"name\":\"B\",\"baobaoId\":102,\"level\":4,\"update\":0}]}"));
		FriendInfo a = (FriendInfo)Gamer.friends[0];
		Assert.Equal(new object[] {"P1", "P2"}, Gamer.friendIds.ToArray());
		Assert.Equal(101, a.baobaoId);
		Assert.Equal(3, a.baobaoLevel);

		p.Parse(D("{\"add\":{\"id\":\"P3\",\"name\":\"C\",\"baobaoId\":103,\"level\":1,\"update\":9}}"));
		// add appends and remove drops by id, keeping the order of the rest.
		p.Parse(D("{\"remove\":\"P1\"}"));
		Assert.Equal(new object[] {"P2", "P3"}, Gamer.friendIds.ToArray());
		Assert.Equal(new[] {"B", "C"}, Gamer.friends.Cast<FriendInfo>().Select(f => f.name));

		// An empty list clears both friends and the parallel id list.
		p.Parse(D("{\"list\":[]}"));
		Assert.Empty(Gamer.friends);
		Assert.Empty(Gamer.friendIds);
	}

	[Fact]
	public void MailParserReplacesTheListAndKeepsItWithoutOne()
	{
		MailParse p = new MailParse();
		p.Parse(D("{\"list\":[{\"title\":\"T\",\"content\":\"C\",\"itemId\":\"20001\",\"index\":7,\"num\":3}]}"));
		MailInfo m = (MailInfo)Gamer.mailList[0];
		Assert.Equal(new object[] {7, 20001, 3, "T", "C"}, new object[] {m.index, m.itemId, m.count, m.title, m.content});
		// With no list key the existing list, and the very same MailInfo object, stay in place.
		p.Parse(D("{}"));
		Assert.Same(m, Gamer.mailList.Cast<MailInfo>().Single());
	}
}
