/*
 * Applies a "bag" update to Gamer.bag in three passes: "add" appends new item configs, "change"
 * rewrites level and exp at given indexes, and "remove" drops items at given indexes. The add and
 * remove passes each dispatch ITEM_CHANGE once after their loop, while change dispatches nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class BagParse :Parse
{
	public BagParse()
	{
	}

	#region Parse implementation

	public string GetName ()
	{
		return "bag";
	}

	public void Parse (Dictionary<string, object> data)
	{
		if(data.ContainsKey("add")) 
		{
			List<object> listAdd = data["add"] as List<object>;
			
			for(int i = 0; i < listAdd.Count; ++i)
			{
				Dictionary<string, object> item = listAdd[i] as Dictionary<string,object>;
				
				int id = int.Parse(item["id"].ToString());
				// Unlike id, level and exp are a direct unboxing cast, which only succeeds if the
				// value is boxed as an int.
				int level = (int)item["level"];
				int exp = (int)item["exp"];
				
				ItemConfig itemConfig = Config.GetInstance().GetItemConfig(id, level);
				itemConfig.level = level;
				itemConfig.currentExp = exp;
				
				Gamer.bag.Add(itemConfig);
			}
	
			EventDispather.DispatchEvent( new GameEvent(EventName.ITEM_CHANGE));
		}
		
		if(data.ContainsKey("change"))
		{
			List<object> listChange = data["change"] as List<object>;
			for(int i = 0; i < listChange.Count; ++i)
			{
				Dictionary<string, object> items = listChange[i] as Dictionary<string,object>;
				
				int index = (int)items["index"];		
				int level = (int)items["level"];
				int exp  = (int)items["exp"];
				// These indexes refer to the bag as it stands after the "add" pass has run.
				ItemConfig item = Gamer.bag[index] as ItemConfig;
				item.level = level;
				item.currentExp = exp;
			}
		}

		if(data.ContainsKey("remove"))
		{
			List<object> listRemove = data["remove"] as List<object>;
			
			// Items are resolved first and removed afterwards, since removing while resolving
			// would shift later positions. With indexes 1 and 2 in a bag of four, removing slot 1
			// first would make index 2 point at the original fourth item.
			ArrayList removeList = new ArrayList();
			
			for(int i = 0; i < listRemove.Count; ++i)
			{
				Dictionary<string, object> items = listRemove[i] as Dictionary<string,object>;
				
				int index = ( int)items["index"];		
				ItemConfig item = Gamer.bag[index] as ItemConfig;
			
				removeList.Add(item);
			}
			
			foreach(ItemConfig item in removeList)
			{
				Gamer.bag.Remove(item);
			}
			
			EventDispather.DispatchEvent( new GameEvent(EventName.ITEM_CHANGE));
		}
	}

	#endregion
}
