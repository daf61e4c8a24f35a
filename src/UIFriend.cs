/*
 * Runs the friend screen with two grids, one for friends and one for incoming requests, switched
 * by SwitchFriendList and SwitchFriendApplyList. Start requests both lists. The friend grid is
 * rebuilt from Gamer.friends, while request rows are built from the reply data. Accepting a
 * request removes its row and asks the server, whose reply rebuilds the friend grid. Refusing and
 * deleting remove the row and notify the server without a callback, and Update keeps a badge
 * showing the number of request rows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIFriend : UI 
{
	public UIGrid friendGrid;
	public UIGrid applyGrid;
	public GameObject friendItem_pre;
	public GameObject friendApplyItem_pre;
	public UILabel applyCountLabel;

	public ArrayList friendApplys = new ArrayList();
	// Use this for initialization
	void Start () 
	{
		//获取好友列表
		WWWForm form = new WWWForm();
		Net.Send("FriendList", form, OnFriendListGet);
		//获取好友请求列表
		form = new WWWForm();
		Net.Send("FriendApplyList", form, OnFriendApplyGet);
		SwitchFriendList();
	}
	//显示好友
	public void SwitchFriendList()
	{
		// Switching lists hides the delete buttons on the list being hidden.
		BetterList<Transform> applyList = applyGrid.GetChildList();
		foreach(Transform child in applyList)
		{
			child.GetComponent<FriendApplyItem>().HideDelBtn();
		}
		friendGrid.gameObject.SetActive(true);
		applyGrid.gameObject.SetActive(false);
		friendGrid.Reposition();
	}
	//显示请求列表
	public void SwitchFriendApplyList()
	{
		BetterList<Transform> friendList = friendGrid.GetChildList();
		foreach(Transform child in friendList)
		{
			child.GetComponent<FriendItem>().HideDelBtn();
		}
		friendGrid.gameObject.SetActive(false);
		applyGrid.gameObject.SetActive(true);
		applyGrid.Reposition();
	}
	//显示好友信息
	void OnFriendListGet (object data, int code)
	{
		if(code != 0)
		{
			return;
		}
		// Destroy takes effect at the end of the frame, so rows are deactivated first to vanish at
		// once.
		foreach(Transform child in friendGrid.transform)
		{
			child.gameObject.SetActive(false);
			Destroy(child.gameObject);
		}
		// Rows come from Gamer.friends rather than from the reply data, which this method ignores;
		// it is also the callback for FriendAccept.
		foreach(FriendInfo fi in Gamer.friends)
		{
			GameObject go = Instantiate(friendItem_pre) as GameObject;
			friendGrid.AddChild(go.transform);
			go.transform.localScale = Vector3.one;
			
			BattleFriendSelectItem item = go.GetComponent<BattleFriendSelectItem>();
			item.SetInfo(fi);
			FriendItem fitem  = go.GetComponent<FriendItem>();
			fitem.delCallBack = Delete;
		}
	}
	//获取好友请求
	void OnFriendApplyGet (object obj, int code)
	{
		if(code != 0)
		{
			return;
		}
		// The reply is a list of messages, each a dictionary with a name under "m" and data under
		// "d". Only "friendApplyList" messages are used, reading the entries under their "list"
		// key.
		List<object> list = obj as List<object>;
		foreach(object o in list)
		{
			Dictionary<string, object> dic = o as Dictionary<string, object>;
			string m = dic["m"] as string;
			if(m == "friendApplyList")
			{
				List<object> apps = (dic["d"] as Dictionary<string, object>)["list"] as List<object>;
				for(int j = 0; j < apps.Count; j ++)
				{
					Dictionary<string, object> frnd = apps[j] as Dictionary<string, object>;
					GameObject go = Instantiate(friendApplyItem_pre) as GameObject;
					applyGrid.AddChild(go.transform);
					go.transform.localScale = Vector3.one;
					
					BattleFriendSelectItem item = go.GetComponent<BattleFriendSelectItem>();
					FriendInfo fi = new FriendInfo();
					// baobaoId is parsed from its text, while level and update are cast directly
					// to int; the one "level" value fills both level and baobaoLevel.
					fi.baobaoId = int.Parse(frnd["baobaoId"].ToString());
					
					fi.baobaoLevel = (int)frnd["level"];
					fi.name = frnd["name"].ToString();
					fi.id = frnd["id"].ToString();
					fi.level = (int)frnd["level"];
					fi.update = (int)frnd["update"];
					
					item.SetInfo(fi);
					FriendApplyItem fitem  = go.GetComponent<FriendApplyItem>();
					fitem.agreeCallBack = Agree;
					fitem.refuseCallBack = Refuse;
				}
				applyGrid.Reposition();
			}
		}
	}
	void Update () 
	{
		// The request badge is hidden when the request grid has no children.
		if(applyGrid.GetChildList().size > 0)
		{
			applyCountLabel.gameObject.SetActive(true);
			applyCountLabel.text = applyGrid.GetChildList().size.ToString();
		}else{
			applyCountLabel.gameObject.SetActive(false);
		}
	}
	//处理好友申请
	private void Agree(GameObject go)
	{
		FriendInfo fi = go.GetComponent<BattleFriendSelectItem>().GetFriendInfo();
		Destroy(go);
		// The row is removed from the grid in the same call, so the badge count drops at once.
		applyGrid.RemoveChild(go.transform);
		WWWForm form = new WWWForm();
		form.AddField("gamerId", fi.id);
		// The accept reply goes to OnFriendListGet, which rebuilds the friend grid.
		Net.Send("FriendAccept", form, OnFriendListGet);
	}
	private void Refuse(GameObject go)
	{
		FriendInfo fi = go.GetComponent<BattleFriendSelectItem>().GetFriendInfo();
		Destroy(go);
		applyGrid.RemoveChild(go.transform);
		WWWForm form = new WWWForm();
		form.AddField("gamerId", fi.id);
		Net.Send("FriendRefuse", form, null);
	}
	private void Delete(GameObject go)
	{
		FriendInfo fi = go.GetComponent<BattleFriendSelectItem>().GetFriendInfo();
		Destroy(go);
		friendGrid.RemoveChild(go.transform);

		WWWForm form = new WWWForm();
		form.AddField("gamerId", fi.id);
		Net.Send("FriendRemove", form, null);
	}
	
	public override void EnterTransition ()
	{
		GetComponent<TweenAlpha>().PlayForward();
	}
	public override void ExitTransition ()
	{
		GetComponent<TweenAlpha>().PlayReverse();
	}
}
