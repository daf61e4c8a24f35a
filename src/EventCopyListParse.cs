/*
 * Builds the event chapter list from a "list" of flat records, each naming a copy and the chapter
 * it belongs to. Records are grouped by chrapterId into ChrapterConfig objects, whose copyConfigs
 * collect CopyInfo entries in record order. The finished list replaces
 * UIEventCharpterList.chrapters.
 */
using System.Collections;
using System.Collections.Generic;

public class EventCopyListParse : Parse
{
	public EventCopyListParse()
	{
	}

	#region Parse implementation

	public string GetName ()
	{
		return "EventCopys";
	}

	public void Parse (Dictionary<string, object> data)
	{
		List<object> datas = data["list"] as List<object>;

		Dictionary<int, ChrapterConfig> chrapterMap = new Dictionary<int, ChrapterConfig>();
		foreach(Dictionary<string, object> dic in datas){
			int copyId = int.Parse(dic["copyId"].ToString());
			int chrapterId = int.Parse(dic["chrapterId"].ToString());
			string chrapterName = dic["chrapterName"].ToString();
			string copyName = dic["copyName"].ToString();
			Property prop = (Property)int.Parse(dic["prop"].ToString());
			List<object> maps = dic["mapIds"] as List<object>;
			int cost = int.Parse(dic["cost"].ToString());
			
			CopyInfo info = new CopyInfo();
			info.chrapterId = chrapterId;
			info.id = copyId;
			info.name = copyName;
			info.cost = cost;
			info.maps = new int[maps.Count];
			for(int i = 0; i < maps.Count; ++i)
			{
				info.maps[i] = int.Parse(maps[i].ToString());
			}

			// The first record of a chapter supplies its name and property. Later records with the
			// same chrapterId only add their copy, so a different name or prop on them is ignored.
			ChrapterConfig config = null;
			if(! chrapterMap.ContainsKey(chrapterId))
			{
				config = new ChrapterConfig();
				config.name = chrapterName;
				config.property = prop;
				config.copyConfigs = new ArrayList();
				chrapterMap.Add(chrapterId,config);
			}else{
				config = chrapterMap[chrapterId];
			}
			config.copyConfigs.Add(info);
		}

		// Chapter order comes from enumerating the Dictionary values, which is not guaranteed to
		// follow insertion order.
		ArrayList chrapters = new ArrayList();
		foreach(ChrapterConfig config in chrapterMap.Values)
		{
			chrapters.Add(config);
		}
		UIEventCharpterList.chrapters = chrapters;
	}

	#endregion
}
