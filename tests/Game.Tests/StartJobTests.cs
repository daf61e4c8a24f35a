using UnityEngine;
using Xunit;

// J1-J4: start, log in, the home screen with its sign-in, the top bar and settings.
public class StartJobTests
{
	[Fact]
	public void J1_StartLoadsTheTablesAndShowsTheStartButton()
	{
		using (Session s = new Session())
		{
			Assert.Equal("布甲", Config.GetInstance().GetItemConfig(10003).name);
			Assert.Contains("UILogin/logoAndBtn", s.host.Show());
		}
	}

	[Fact]
	public void J1_TheWaitingMaskComesOnlyForLongWaitsAndGoesOnAnyNetworkError()
	{
		using (Session s = new Session())
		{
			Net net = Object.FindObjectsOfType<Net>()[0];
			net.ShowWaiting();
			s.host.Frames(3);
			Assert.Contains("waiting(Clone)/mask", s.host.Show());
			net.HideWaiting();
			net.ShowWaiting();
			s.host.Frames(1);
			Assert.DoesNotContain("waiting(Clone)/mask", s.host.Show());
			net.HideWaiting();

			// an HTTP error, not a refused connection
			net.host = s.url.Replace("/game/", "/none/");
			s.host.Run("call UILogin StarGame");
			s.host.Frames(4);
			Assert.DoesNotContain("waiting(Clone)/mask", s.host.Show());
			Assert.Empty(net.formMap);
		}
	}

	[Fact]
	public void J2_NewPlayerTakesANameThenComesStraightIn()
	{
		using (Session s = new Session("sid-new"))
		{
			s.host.Run("call UILogin StarGame");
			s.host.Frames(3);
			// code 100: the name prompt holds the server's nickname
			Assert.StartsWith("冒险者", s.host.Find("input").GetComponent<UILabel>().text);
			// an empty name sends nothing
			s.host.Run("type input ");
			s.host.Run("call UILogin CreateGamer");
			Assert.Empty(s.server.Players);

			s.host.Run("type input Hero");
			s.host.Run("call UILogin CreateGamer");
			s.host.Frames(2);
			Assert.Equal(3, Engine.loadedLevel);
			string bar = s.host.Show();
			Assert.Contains("nameLabel  \"Hero\"", bar);
			Assert.Contains("levelLabel  \"1\"", bar);
			Assert.Contains("moneyLabel  \"20000\"", bar);
			Assert.Contains("rmbLabel  \"500\"", bar);
			Assert.Contains("vitalityLabel  \"30/30\"", bar);

			// the same platform id again: no prompt, straight to the main menu
			new Host(s.url, "sid-new").Frames(1);
			s.host.Run("call UILogin StarGame");
			s.host.Frames(3);
			Assert.Equal(3, Engine.loadedLevel);
			Assert.Single(s.server.Players);
		}
	}

	[Fact]
	public void J3_HomeScreenSignsInOncePerDayAndShowsTheBadges()
	{
		using (Session s = Session.LoggedIn())
		{
			Assert.Equal(1, Gamer.signTime);
			Assert.Contains("signDayLabel  \"1\"", s.host.Show());
			// back home the same day: no second sign-in, the badges carry the server's counts
			s.host.Run("call UIBottomBar ToFrist");
			string home = s.host.Show();
			Assert.DoesNotContain("signDayLabel", home);
			Assert.Contains("mailCountLabel  \"" + s.Player.Mail.Count + "\"", home);
			Assert.Contains("friendCountLabel  \"" + s.Player.Applies.Count + "\"", home);
		}
	}

	[Fact]
	public void J4_TopBarBuysVitalityAndSettingsKeepVolumeAndName()
	{
		using (Session s = Session.LoggedIn())
		{
			s.host.Run("call UITopBar ShowVitality");
			s.host.Run("call UITopBar BuyVitality");
			Assert.Equal(60, Gamer.vitality);
			Assert.Equal(450, Gamer.rmb);
			Assert.Contains("rmbLabel  \"450\"", s.host.Show());

			// too few diamonds: the server's refusal is shown and nothing changes
			s.Player.Rmb = 10;
			s.host.Run("call UITopBar BuyVitality");
			Assert.Contains("钻石不足", s.host.Show());
			Assert.Equal(60, Gamer.vitality);

			s.host.Run("call UITopBar OpenSettingUI");
			s.host.Find("musicSlider").GetComponent<UISlider>().value = 0.25f;
			s.host.Run("call UISetting MusicVolume");
			Assert.Equal(0.25f, PlayerPrefs.GetFloat("BMGVolume", 1));
			s.host.Run("type newNameInput Zed");
			s.host.Run("call UISetting ChnageName");
			Assert.Contains("nameLabel  \"Zed\"", s.host.Show());
			Assert.Equal("Zed", s.Player.Name);
		}
	}
}
