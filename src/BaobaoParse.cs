/*
 * Applies changes to the shared Gamer.baobaos list from optional "add", "change" and "remove"
 * sections, handled in that order. Entries are addressed by bagIndex, which the code treats as the
 * entry's position in the list.
 */
using System.Collections;
using System.Collections.Generic;

public class BaobaoParse : Parse
{
	public BaobaoParse()
	{
	}

	#region Parse implementation

	public string GetName ()
	{
		return "baobao";
	}

	public void Parse (Dictionary<string, object> data)
	{
		if(data.ContainsKey("add")) 
		{
			List<object> listAdd = data["add"] as List<object>;
			
			// New entries are appended at the end, but their bagIndex comes from the message
			// rather than from their list position.
			for(int i = 0; i < listAdd.Count; ++i)
			{
				Dictionary<string, object> baobaos = listAdd[i] as Dictionary<string,object>;
				
				int charId = int.Parse(baobaos["charId"].ToString());
				int level = (int)baobaos["level"];		
				int teamIndex  = (int)baobaos["teamIndex"];
				int bagIndex = (int)baobaos["bagIndex"];
				int exp  = (int)baobaos["exp"];
				BaoBaoInfo baobao = new BaoBaoInfo(teamIndex, charId, level);
				baobao.bagIndex = bagIndex;
				baobao.exp = exp;
				Gamer.baobaos.Add(baobao);
			}
		}
		
		if(data.ContainsKey("change"))
		{
			List<object> listChange = data["change"] as List<object>;
			for(int i = 0; i < listChange.Count; ++i)
			{
				Dictionary<string, object> baobaos = listChange[i] as Dictionary<string,object>;
				
				int charId = int.Parse(baobaos["charId"].ToString());
				int index = (int)baobaos["bagIndex"];		
				int level = (int)baobaos["level"];		
				int exp  = (int)baobaos["exp"];
				int teamIndex = (int)baobaos["teamIndex"];
				
				// Uses bagIndex as a list position, so this only finds the right entry while
				// bagIndex matches position.
				BaoBaoInfo baobaoinfo = Gamer.baobaos[index] as BaoBaoInfo;
				baobaoinfo.level = level;
				baobaoinfo.exp = exp;
				baobaoinfo.teamIndex = teamIndex;
				baobaoinfo.bagIndex = index;
				baobaoinfo.charId = charId;
			}
		}
		
		if(data.ContainsKey("remove"))
		{
			List<object> listRemove = data["remove"] as List<object>;
			
			ArrayList removeList = new ArrayList();
			
			// Entries are collected before any removal because each removal shifts later
			// positions: with entries at 0, 1, 2 and removals for 1 and 2, removing 1 first would
			// make index 2 out of range.
			for(int i = 0; i < listRemove.Count; ++i)
			{
				Dictionary<string, object> baobaos = listRemove[i] as Dictionary<string,object>;
				
				int index = (int)baobaos["bagIndex"];		
				BaoBaoInfo baobaoinfo = Gamer.baobaos[index] as BaoBaoInfo;
				removeList.Add(baobaoinfo);
			}
			
			foreach(BaoBaoInfo baobaoinfo in removeList)
			{
				Gamer.baobaos.Remove(baobaoinfo);
			}
				
			// Renumbers the remaining entries so bagIndex equals position again; removing 1 from
			// 0, 1, 2 gives the old entry 2 a bagIndex of 1.
			for(int i = 0; i < Gamer.baobaos.Count; i ++)
			{
				BaoBaoInfo baobaoinfo = Gamer.baobaos[i] as BaoBaoInfo;
				baobaoinfo.bagIndex = i;
			}
			
		}
	}

	#endregion
}
