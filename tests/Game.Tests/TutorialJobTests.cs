using UnityEngine;
using Xunit;

// J10: a new player's tutorial, from the main menu through the guided first battle and back.
public class TutorialJobTests
{
	[Fact]
	public void J10_TutorialGuidesTheFirstBattleAndSavesItsSteps()
	{
		using (Session s = new Session("sid-new", guidStep: 1))
		{
			s.LogIn();
			Assert.Equal(1, Gamer.guildStep);
			Assert.Contains("Guid/guildText  \"欢迎来到冒险的世界！点击屏幕继续。\"", s.host.Show());
			s.host.Run("call Guid OnMaskClick");
			s.host.Frames(1);
			Assert.Contains("点击下方的“关卡”按钮", s.host.Show());
			// step 3 waits for the chapter list, then lifts the named chapter above the mask
			s.host.Run("call Guid OnMaskClick");
			s.host.Run("call UIBottomBar ToGuan");
			s.host.Frames(2);
			Assert.Contains("Guid/objectParet/charpter1001", s.host.Show());
			s.host.Run("click charpter1001");
			Assert.Contains("选择第一个关卡开始战斗。", s.host.Show());
			// the empty step 5 is skipped
			s.host.Run("call Guid OnMaskClick");
			Assert.Contains("Guid/objectParet/copy1001", s.host.Show());
			Assert.Equal(6, s.Player.GuidStep);

			// step 6 starts the battle on the guide's board
			s.host.Run("click copy1001");
			s.host.Frames(8);
			string board = s.host.Show();
			Assert.Contains("按住勇者", board);
			Assert.Contains("8 gybHybg", board);
			s.host.Run("call Guid OnMaskClick");
			// stopping short of the arrows' end is undone
			s.host.Run("drag 3,8 3,7 3,6");
			Assert.Contains("Hero at 3,8", s.host.Show());
			s.host.Run("drag 3,8 3,7 3,6 3,5 3,4 3,3 3,2");
			s.host.Frames(7);
			board = s.host.Show();
			Assert.Contains("敌人行动结束了", board);
			Assert.Contains("Hero at 3,2", board);
			// past the guided round the player picks any tile
			s.host.Run("call Guid OnMaskClick");
			s.host.Run("drag 3,2 2,3");
			s.host.Frames(2);
			Assert.Contains("Game/battleUI/winUI", s.host.Show());

			s.host.Run("click Game/battleUI/winUI");
			s.host.Frames(2);
			string reward = s.host.Show();
			Assert.Contains("胜利了！", reward);
			Assert.Contains("UIBattleReward/goldLabel  \"100\"", reward);
			s.host.Run("call Guid OnMaskClick");
			s.host.Run("click UIBattleReward");
			Assert.Equal(3, Engine.loadedLevel);
			Assert.Contains("继续冒险，变得更强吧！", s.host.Show());
			Assert.Equal(999, s.Player.GuidStep);
			s.host.Run("call Guid OnMaskClick");
			Assert.Equal(999, Gamer.guildStep);
			Assert.DoesNotContain("Guid", s.host.Show());
			Assert.Equal(new[] {1, 2, 3, 4, 6, 7, 7, 8, 8, 9, 9, 10, 10}, s.Player.GuidLog);

			// the next login reads the finished tutorial from the server
			new Host(s.url, "sid-new").Frames(1);
			s.host.Run("call UILogin StarGame");
			s.host.Frames(3);
			Assert.Equal(999, Gamer.guildStep);
			Assert.DoesNotContain("Guid", s.host.Show());
		}
	}

	[Fact]
	public void J10_AStepWithTextWaitsQuietlyForItsTargetAndTheRoundTapGoesOn()
	{
		using (Session s = new Session("sid-new", guidStep: 6))
		{
			// step 6 also has a line of text, step 7 points at the round counter
			Config.GetInstance().GetGuildStep(6).text = "选择第一个关卡开始战斗。";
			Config.GetInstance().GetGuildStep(7).pointObjectName = "Round";
			s.LogIn();
			s.host.Run("call UIBottomBar ToGuan");
			s.host.Frames(2);
			s.host.Run("click charpter1001");
			s.host.Frames(2);
			// shown and reported once, when its target is there
			Assert.Equal(new[] {6, 6}, s.Player.GuidLog);
			Assert.Contains("Guid/objectParet/copy1001", s.host.Show());

			s.host.Run("click copy1001");
			// the round counter sits in the battle's top bar
			GameObject.Find("Round").transform.parent = GameObject.Find("Top").transform;
			s.host.Frames(8);
			Assert.Contains("Guid/hand2", s.host.Show());
			s.host.Run("click Round");
			Assert.Equal(8, Gamer.guildStep);
			string board = s.host.Show();
			Assert.DoesNotContain("Guid/hand2", board);
			Assert.DoesNotContain("Guid/objectParet/Round", board);
			Assert.Equal("Top", GameObject.Find("Round").transform.parent.name);
		}
	}
}
