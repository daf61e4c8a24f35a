/*
 * Checks the reply parsers that fill the static Gamer, Net and GameTimer state from JSON
 * dictionaries. The constructor loads Config and runs GamerParse on a fixed player, so each test
 * starts from level 1 with 90 exp, 3 vitality and a level-2 sword. D casts the MiniJSON result to
 * a dictionary.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;
using Xunit;

// The reply parsers that logging in and the top bar rest on.
public class ParserTests
{
	static Dictionary<string, object> D(string json) => (Dictionary<string, object>)Json.Deserialize(json);

	public ParserTests()
	{
		Config.GetInstance().LoadConfig();
		// finishedCopyId arrives as the string "1001" and is expected back as the int 1001.
		new GamerParse().Parse(D("{\"Gamer\":{\"id\":\"G1\",\"name\":\"Hero\",\"level\":1,\"exp\":90,\"money\":5,\"rmb\":6,\"vitality\":3,"
			+ "\"bagCount\":20,\"baobaoCount\":10,\"friendly\":7,\"guidStep\":999,\"timeToVitality\":120,\"finishedCopyId\":\"1001\","
			+ "\"weapon\":{\"id\":10001,\"level\":2,\"exp\":15},\"friends\":[\"P1\"],\"bag\":[],\"baobaos\":[]}}"));
	}

	[Fact]
	public void LoginAndGamerFillThePlayer()
	{
		// LoginParse stores the id both in Net.userId and under the PlayerPrefs key "gamer_id".
		new LoginParse().Parse(D("{\"id\":\"G1\"}"));
		Assert.Equal("G1", Net.userId);
		Assert.Equal("G1", PlayerPrefs.GetString("gamer_id"));

		Assert.Equal(1, Gamer.levelConfig.level);
		Assert.Equal(1001, Gamer.finishedCopyId);
		Assert.Equal(10001, Gamer.weapon.id);
		Assert.Equal(2, Gamer.weapon.level);
		Assert.Equal(15, Gamer.weapon.currentExp);
		Assert.True(Gamer.friendIds.Contains("P1"));
		// a second log-in in the same process: the list is the server's, not appended to
		new GamerParse().Parse(D("{\"Gamer\":{\"id\":\"G1\",\"name\":\"Hero\",\"level\":1,\"exp\":90,\"money\":5,\"rmb\":6,\"vitality\":3,"
			+ "\"bagCount\":20,\"baobaoCount\":10,\"friendly\":7,\"guidStep\":999,\"timeToVitality\":120,"
			+ "\"weapon\":{\"id\":10001,\"level\":2,\"exp\":15},\"friends\":[\"P2\"],\"bag\":[],\"baobaos\":[]}}"));
		// The friend list must hold only the second reply's "P2", not "P1" and "P2".
		Assert.Equal(new object[] { "P2" }, Gamer.friendIds.ToArray());
		Assert.Equal(120, GameTimer.vitalityTime);
	}

	[Fact]
	public void ExpAddsAndLevelsUpWithAFullVitalityRefill()
	{
		// 90 + 5 = 95 exp leaves the player at level 1, so vitality stays at 3.
		new ExpParse().Parse(D("{\"value\":5}"));
		Assert.Equal(95, Gamer.exp);
		Assert.Equal(1, Gamer.level);
		Assert.Equal(3, Gamer.vitality);

		// 95 + 10 = 105 exp reaches level 2, which brings in level 2's config, vitality and friend
		// cap.
		new ExpParse().Parse(D("{\"value\":10}"));
		GameLevelConfig two = Config.GetInstance().GetLevelConfigByLevel(2);
		Assert.Equal(2, Gamer.level);
		Assert.Same(two, Gamer.levelConfig);
		Assert.Equal(two.vitality, Gamer.vitality);
		Assert.Equal(two.friends, Gamer.friendCount);
	}

	[Fact]
	public void VitalityIsSetAndAnnounced()
	{
		int heard = 0;
		EventDispather.EventListenerDelegate listener = e => heard++;
		EventDispather.AddEventListener(EventName.VITALITY_CHANGED, listener);
		new VitalityParse().Parse(D("{\"value\":12,\"time\":30}"));
		// The listener is removed before asserting, so the count reflects only this one parse.
		EventDispather.RemoveEventListener(EventName.VITALITY_CHANGED, listener);
		Assert.Equal(12, Gamer.vitality);
		Assert.Equal(30, GameTimer.vitalityTime);
		Assert.Equal(1, heard);
	}
}
