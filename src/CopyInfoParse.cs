/*
 * Rebuilds BattleInfo.mapInfos from the "maps" array, turning each map and its "monsters" entries
 * into MapInfo and MapEnemyInfo objects, then sets BattleInfo.battleReward from the top-level
 * "exp" and "gold". The code reads "maps", "exp" and "gold" without checking that the keys exist.
 */
using System.Collections;
using System.Collections.Generic;

public class CopyInfoParse : Parse
{
	public CopyInfoParse()
	{
	}

	#region Parse implementation 
	
	public string GetName ()
	{
		return "copyInfo";
	}

	public void Parse (Dictionary<string, object> data)
	{
		// The list is replaced rather than appended to, so each message discards the maps from the
		// previous one.
		BattleInfo.mapInfos = new ArrayList();
		List<object> list = data["maps"] as List<object>;
		for(int i = 0; i < list.Count; ++ i)
		{
			Dictionary<string, object> map = list[i] as Dictionary<string,object>;
			MapInfo mapInfo = new MapInfo();
			// Ids go through ToString and int.Parse, so a string or a number works; the other
			// numeric fields are unboxed directly and must already be int.
			mapInfo.mapId = int.Parse(map["id"].ToString());
			mapInfo.round = ( int)map["round"];
			mapInfo.rock = ( int)map["rock"];
			mapInfo.trap = ( int)map["trap"];
			mapInfo.hpRock = ( int)map["hpRock"];
			mapInfo.hpBottle = ( int)map["hpBottle"];
			mapInfo.enemys = new ArrayList();
			List<object> monsters = map["monsters"] as List<object>;
			for(int j = 0; j < monsters.Count; ++ j)
			{
				Dictionary<string, object> monster = monsters[j] as Dictionary<string,object>;
				
				MapEnemyInfo enemyInfo = new MapEnemyInfo();
				enemyInfo.id = int.Parse(monster["id"].ToString());
				enemyInfo.atk = ( int)monster["atk"];
				enemyInfo.hp = ( int)monster["hp"];
				enemyInfo.crit = ( int)monster["crit"];
				enemyInfo.def = ( int)monster["def"];
				enemyInfo.drop = int.Parse(monster["drop"].ToString());
				// Both boss flags must arrive as boxed booleans, or the casts throw.
				enemyInfo.bigBoss = (bool)monster["bigBoss"];
				enemyInfo.boss = (bool)monster["boss"];
				enemyInfo.skill = int.Parse(monster["skill"].ToString());
				enemyInfo.skillCondition = ( int)monster["skillCondition"];

				mapInfo.enemys.Add(enemyInfo);
			}
			
			BattleInfo.mapInfos.Add(mapInfo);
		}

		BattleInfo.battleReward = new BattleReward();
		BattleInfo.battleReward.exp = ( int)data["exp"];
		BattleInfo.battleReward.gold = ( int)data["gold"];
	}

	#endregion
}
