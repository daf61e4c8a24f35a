/*
 * Keeps Gamer.friends and Gamer.friendIds in step. "list" replaces both collections, "add" appends
 * one entry to each, and "remove" drops one id from both. The sections run in that order, so a
 * single message can load a list and then adjust it.
 */
using System.Collections;
using System.Collections.Generic;

public class FriendPare : Parse
{
	public FriendPare()
	{
	}

	#region Parse implementation

	public string GetName ()
	{
		return "friends";
	}

	public void Parse (Dictionary<string, object> data)
	{
		if(data.ContainsKey("list")){
			List<object> friend_infos = data["list"] as List<object>;
			
			Gamer.friends = new ArrayList();
			Gamer.friendIds = new ArrayList();

			for(int i = 0; i < friend_infos.Count; ++i)
			{
				Dictionary<string, object> info = friend_infos[i] as Dictionary<string,object>;
				FriendInfo friendInfo = new FriendInfo();
				// baobaoLevel and level are both filled from the same "level" key.
				friendInfo.baobaoId = int.Parse(info["baobaoId"].ToString());
				friendInfo.baobaoLevel = ( int)info["level"];
				friendInfo.name = info["name"].ToString();
				friendInfo.id = info["id"].ToString();
				friendInfo.level = ( int)info["level"];
				friendInfo.update = ( int)info["update"];
				
				
				Gamer.friends.Add(friendInfo);
				Gamer.friendIds.Add(friendInfo.id);
			}
		}

		
		//增加
		if( data.ContainsKey("add")){
			Dictionary<string, object> info = data["add"] as Dictionary<string,object>;
			FriendInfo friendInfo = new FriendInfo();
			friendInfo.baobaoId = int.Parse(info["baobaoId"].ToString());
			friendInfo.baobaoLevel = ( int)info["level"];
			friendInfo.name = info["name"].ToString();
			friendInfo.id = info["id"].ToString();
			friendInfo.level = ( int)info["level"];
			friendInfo.update = ( int)info["update"];
			
			Gamer.friends.Add(friendInfo);
			Gamer.friendIds.Add(friendInfo.id);
		}
		
		if( data.ContainsKey("remove")){
			// ArrayList.Remove drops only the first id equal to this string.
			string id = data["remove"].ToString();
			Gamer.friendIds.Remove(id);
			for(int i = 0; i < Gamer.friends.Count; ++ i){
				FriendInfo friendInfo = Gamer.friends[i] as FriendInfo;
				if( friendInfo != null && friendInfo.id == id){
					// The loop exits right after the removal, because the list has just shifted;
					// only the first friend with this id is removed.
					Gamer.friends.Remove(friendInfo);
					break;
				}
			}
		}
		
	}


	#endregion
}
