/*
 * Rebuilds the whole player state in the static Gamer fields from one "Gamer" record. This covers
 * counters, level config, timers, equipped weapon and armor, friend ids, the bag and the baobao
 * list. Keys tested with ContainsKey are optional and leave the previous Gamer value untouched
 * when absent; every other key must be present or the lookup throws. The bag and baobaos are built
 * into new lists and assigned whole.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GamerParse : Parse {
		
	public GamerParse ()
	{
	}

	#region Parse implementation

	public string GetName ()
	{
		return "Gamer";
	}

	public void Parse (Dictionary<string, object> data)
	{
		Dictionary<string,object> gamer = data["Gamer"] as Dictionary<string, object>;
		
		Gamer.id = gamer["id"].ToString();
		Gamer.name = gamer["name"].ToString();
		Gamer.level = ( int)gamer["level"];
		Gamer.exp = ( int)gamer["exp"];
		Gamer.money = ( int)gamer["money"];
		Gamer.rmb = ( int)gamer["rmb"];
		Gamer.vitality = ( int)gamer["vitality"];
		Gamer.bagCount = ( int)gamer["bagCount"];
		Gamer.baobaoCount = ( int)gamer["baobaoCount"];
		// The level config must be read after the level is set, because friendCount is taken from
		// the config rather than from the record.
		Gamer.levelConfig = Config.GetInstance().GetLevelConfigByLevel(Gamer.level);
		Gamer.friendCount = Gamer.levelConfig.friends;
		
		Gamer.friendly = ( int)gamer["friendly"];
		// The record key read here is "guidStep", which is stored into Gamer.guildStep.
		Gamer.guildStep = ( int)gamer["guidStep"];
		
		if(gamer.ContainsKey("lastNiuDanTime")){
			Gamer.lastNiudanDay = ( int)gamer["lastNiuDanTime"];
		}
		
		if(gamer.ContainsKey("lastFriendNiuDanTime")){
			Gamer.lastFriendlyNiudanDay = ( int)gamer["lastFriendNiuDanTime"];
		}

		if(gamer.ContainsKey("signMonth")){
			Gamer.signMonth = ( int)gamer["signMonth"];
		}
		if(gamer.ContainsKey("signTimes")){
			Gamer.signTime = ( int)gamer["signTimes"];
		}
		GameTimer.vitalityTime = ( int)gamer["timeToVitality"];


		if(gamer.ContainsKey("finishedCopyId")){
				Gamer.finishedCopyId = int.Parse(gamer["finishedCopyId"].ToString());
		}
		
		Dictionary<string, object> weapon = gamer["weapon"] as Dictionary<string, object>;
		int weaponId = int.Parse(weapon["id"].ToString());
		
		// The weapon config is fetched at level 1 and then overwritten with the sent level and
		// exp. The bag below instead fetches each item at its own level.
		Gamer.weapon = Config.GetInstance().GetItemConfig(weaponId , 1);
		Gamer.weapon.level = ( int)weapon["level"];
		Gamer.weapon.currentExp = ( int)weapon["exp"];

		List<object> friends = gamer["friends"] as List<object>;
		Gamer.friendIds = new ArrayList();
		// Friend ids are stored as strings, whatever type the JSON gave them.
		foreach (object id in friends) {
			Gamer.friendIds.Add(id.ToString());
		}

		// Without an "armor" key, Gamer.armor keeps whatever it held before. ArmorChangeParse
		// handles a null armor by creating one.
		if( gamer.ContainsKey("armor") )
		{
			Dictionary<string, object> armor = gamer["armor"] as Dictionary<string, object>;
			int armorId = int.Parse(armor["id"].ToString());
			
			Gamer.armor = Config.GetInstance().GetItemConfig(armorId , 1);
			Gamer.armor.level = ( int)armor["level"];
			Gamer.armor.currentExp = ( int)armor["exp"];
		}

		List<object> bag = gamer["bag"] as List<object>;
		
		ArrayList itemConfigs = new ArrayList();
		foreach(object item in bag)
		{
			Dictionary<string, object> it = item as Dictionary<string, object>;
			int id = int.Parse(it["id"].ToString());
			int level = ( int)it["level"];
			int exp = ( int)it["exp"];
			
			ItemConfig itemConfig = Config.GetInstance().GetItemConfig(id, level);
			itemConfig.currentExp = exp;
			itemConfigs.Add(itemConfig);

		}
		
		Gamer.bag = itemConfigs;

		ArrayList baobaos = new ArrayList();
		
		// When the "baobaos" key is missing, Gamer.baobaos is still replaced, with an empty list.
		if(gamer.ContainsKey("baobaos"))
		{
			List<object> baobaoList = gamer["baobaos"] as List<object>;
			
			for(int i = 0; i < baobaoList.Count; ++i)
			{
				
				Dictionary<string, object> baobao = baobaoList[i] as Dictionary<string,object>;
				
				int charId = int.Parse(baobao["charId"].ToString());
				int level = ( int)baobao["level"];
				int teamIndex = ( int)baobao["teamIndex"];
				int bagIndex = ( int)baobao["bagIndex"];
				int exp = ( int)baobao["exp"];
				BaoBaoInfo baobaoinfo = new BaoBaoInfo( teamIndex, charId, level);
				baobaoinfo.bagIndex = bagIndex;
				baobaoinfo.exp = exp;
				baobaos.Add(baobaoinfo);
				
			}
		}
		
		Gamer.baobaos = baobaos;
		
		Umeng.GA.SetUserLevel(Gamer.level);
	}

	#endregion
}
