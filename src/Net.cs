/*
 * A Unity component that posts forms to the game server and routes the JSON replies. Send hands a
 * form to the single live instance, which starts a WWW request, remembers its callback and waits
 * in a coroutine. A list reply is split into records whose "m" names a registered Parse that
 * updates game state, while a dictionary reply carries an "error" code shown to the player. All
 * parsers must be registered in Start, since unknown names are skipped silently.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Net : MonoBehaviour
{
	public string host = "http://203.0.113.12:8080/game/";
	/// <summary>
	/// Receives the decoded reply and a code: -1 on network failure, 0 for list or empty replies,
	/// and otherwise the server's error code.
	/// </summary>
	public delegate void NetCallBack(object datas, int code);
	static Net net;
	/// <summary>
	/// Keyed by the request's WWW object so each reply finds its own callback. An entry is removed
	/// when its reply or error is handled.
	/// </summary>
	public Dictionary<WWW, NetCallBack> callBackMap = new Dictionary<WWW, NetCallBack>();
	public Dictionary<WWW, WWWForm> formMap = new Dictionary<WWW, WWWForm>();
	public Dictionary<string, Parse> parses = new Dictionary<string, Parse>();
	public static string userId;
	public GameObject erroPrompt_pre;
	public GameObject waiting_pre;
	public GameObject relogin_pre;
	UIWaiting waiting;
	UILabel erroPrompt;
	void Start()
	{
		// Any later Net destroys its own object, so only the first one, kept across scene loads,
		// handles requests.
		if(net != null)
		{
			GameObject.Destroy(gameObject);
		}
		else
		{
			net = this;
			DontDestroyOnLoad(this);
			AddParse(new LoginParse());	
			AddParse(new GamerParse());	
			AddParse(new CopyInfoParse());
			AddParse(new BagParse());
			AddParse(new ExpParse());
			AddParse(new GoldParse());
			AddParse(new RMBParse());
			AddParse(new BaobaoParse());
			AddParse(new OpenBagParse());
			AddParse(new OpenBaobaoBagParse());
			AddParse(new ArmorChangeParse());
			AddParse(new WeaponChangeParse());
			AddParse(new VitalityParse());
			AddParse(new FriendlyParse());
			AddParse(new MailParse());
			AddParse(new EventCopyListParse());
			AddParse(new FriendPare());
			AddParse(new MonthCardParse());
		}
	}
	
	/// <summary>
	/// Does nothing until Start has registered an instance, so requests issued that early are
	/// dropped without any callback.
	/// </summary>
	public static void Send(string method, WWWForm form, NetCallBack callBack = null)
	{
		if(net == null)
		{
			return;
		}
		net.send(method, form, callBack);
	}

	//异步方式
	void send(string method, WWWForm form, NetCallBack callBack)
	{
		// Once userId is set, it is added to every outgoing form.
		if(userId != null )
		{
			form.AddField("_id", userId);
		}
		
		WWW www = new WWW(host + method, form);
		formMap.Add(www , form);
			
		// Only requests that have a callback show the waiting indicator; requests without one run
		// silently.
		if(callBack != null)
		{
			callBackMap.Add(www , callBack);
			ShowWaiting();
		}

		StartCoroutine(WaitResponse (www));
	}
	
	IEnumerator WaitResponse(WWW www)
	{
		yield return www;
		formMap.Remove(www);
		// Exceptions from parsers or callbacks are logged and swallowed. A throw abandons the
		// remaining records and the callback, and the waiting indicator has already been hidden by
		// then.
		if(string.IsNullOrEmpty(www.error))
		{
			try
			{
				OnResponse (www);
			}
			catch(Exception e)
			{
				Debug.Log (e.Message);
			}
		}
		else
		{
			OnNetError(www);
		}
	}
		
	void OnNetError(WWW www)
	{
		NetCallBack callBack = null;
		HideWaiting();
		callBackMap.TryGetValue(www,out callBack);
		callBackMap.Remove(www);
		// Callbacks whose Target is null, as for static methods, are never invoked.
		if(callBack != null && callBack.Target != null)
		{
			callBack( null , -1);
		}
		
		// Only a failed connection gets a message here; other transport errors only reach the
		// callback as -1.
		switch(www.error)
		{
			case "couldn't connect to host":			
				ShowErrorString("无法连接到服务器");
				break;
		}
	}
	
	//响应
	void OnResponse(WWW www)
	{
		HideWaiting();
		NetCallBack callBack = null;
		callBackMap.TryGetValue(www,out callBack);
				
		if(callBack != null){
			callBackMap.Remove(www);
		}

		string data = www.data;
		//log
		Debug.Log(data);

		// An empty body counts as success with no data, and the callback gets code 0.
		if(data == string.Empty)
		{
			if(callBack != null && callBack.Target != null)
			{
				callBack(null, 0);
			}
			return;
		}
		
		object json = MiniJSON.Json.Deserialize(data);
		
		// A JSON array is a batch of state updates. Each element's "d" goes to the parser named by
		// "m", all before the callback sees the list, so callers read already-updated Gamer state.
		if(json is List<object>)
		{
			List<object> jsonList = json as List<object>;
			
			for(int i = 0; i < jsonList.Count; ++i)
			{
				Dictionary<string, object> results = jsonList[i] as Dictionary<string,object>;
				string method = results["m"] as string;
				Parse parse = GetParse(method);
				if(parse != null)
				{
					parse.Parse(results["d"] as Dictionary<string,object>);
				}
			}
			
			if( callBack != null && callBack.Target != null)
			{
				callBack(jsonList, 0);
			}
			

		}
		else if( json is Dictionary<string, object>)
		{
			Dictionary<string,object> results = json as Dictionary<string, object>;
			int code = int.Parse(results["error"].ToString());

			if(callBack != null  && callBack.Target != null)
			{
				callBack( results, code);
			}

			// Code 903 opens the relogin prompt and 100 shows nothing; any other code goes to
			// ShowError, where a code with no case shows an empty message. The callback has
			// already run before this point.
			if(code == 903){
				ShowRelogin();
			}else if( code != 100){
				ShowError(code);
			}
			
		}
	}
	
	void AddParse(Parse parse)
	{
		// Dictionary.Add throws on a duplicate key, so each parser's GetName must be unique.
		parses.Add(parse.GetName(), parse);
	}
	
	Parse GetParse(string name)
	{
		Parse p = null;
		parses.TryGetValue(name, out p);
		return p;
	}
	
	void ShowError(int code)
	{
		string str = string.Empty;
		
		switch(code)
		{
			case 100:
				str = "用户不存在";
				break;
			case 101:
				str = "不能使用此名称";
				break;
			case 102:
				// Codes 102 to 104 only dispatch their event and return before any message is
				// shown.
				EventDispather.DispatchEvent( new GameEvent(EventName.VITALITY_NOT_ENOUGH) );
				return;
			case 103:
				EventDispather.DispatchEvent( new GameEvent(EventName.BAOBAOBAG_NOT_ENOUGH) );
				str = "宠物背包空间不足";
				return;
			case 104:
				EventDispather.DispatchEvent( new GameEvent(EventName.ITEMBAG_NOT_ENOUGH) );
				str = "背包空间不足";
				return;
			case 105:
				str = "钻石不足";
				break;
			case 106:
				str = "不能合成";
				break;
			case 107:
				str = "材料不足";
				break;
			case 108:
				str = "物品不存在";
				break;
			case 109:
				str = "无法升级";
				break;
			case 110:
				str = "金币不足";
				break;
			case 111:
				str = "没有找到邮件";
				break;
			case 112:
				str = "友情值不足";
				break;
			case 113:
				str = "等级不足";
				break;
			case 115:
				str = "好友数量达到上限";
				break;
			case 117:
				str = "物品没有强化到满级";
				break;
			case 118:
				str = "物品已售罄";
				break;
			case 119:
				str = "礼包码错误";
				break;
			case 200:
				str = "没有找到宠物";
				break;
			case 900:
				str = "错误的参数";
				break;
			case 901:
				str = "错误的类型";
				break;
			case 120:
				str = "礼包码不可用";
				break;
			case 121:
				str = "礼包码已过期";
				break;
			case 122:
				str = "礼包码不可用";
				break;
			case 123:
				str = "你已经领过该礼包了";
				break;
		}

		ShowErrorString(str);
	}
	
	void ShowErrorString(string str)
	{
		if(erroPrompt != null)
		{
			GameObject.Destroy(erroPrompt.gameObject);
			erroPrompt = null;
		}
		
		// CancelInvoke drops a pending HideError from an earlier message so it cannot remove this
		// new label early. The new label hides after three seconds.
		CancelInvoke();
		erroPrompt = ((GameObject)GameObject.Instantiate(erroPrompt_pre)).GetComponent<UILabel>();
		erroPrompt.text =  str;
		erroPrompt.transform.parent = UICamera.mainCamera.transform; 
		erroPrompt.transform.localScale = Vector3.one;
		erroPrompt.gameObject.SetActive(true);

		erroPrompt.GetComponent<TweenPosition>().ResetToBeginning();
		erroPrompt.GetComponent<TweenPosition>().PlayForward();
		
		erroPrompt.GetComponent<TweenAlpha>().ResetToBeginning();
		erroPrompt.GetComponent<TweenAlpha>().PlayForward();
		
		Invoke("HideError", 3);
	}
	
	public void HideError()
	{
		if(erroPrompt != null)
		{
			GameObject.Destroy(erroPrompt.gameObject);
		}
		erroPrompt = null;	
	}
	
	public void ShowWaiting()
	{
		// The waiting indicator is created once, parented under the UI camera, and reused on later
		// calls.
		if(waiting == null)
		{
			waiting = ((GameObject)GameObject.Instantiate(waiting_pre)).GetComponent<UIWaiting>();
			waiting.gameObject.SetActive(false);
			waiting.transform.parent = UICamera.mainCamera.transform; 
			waiting.transform.localScale = Vector3.one;
		}
		
		waiting.Show();
	}
	
	public void HideWaiting()
	{
		if(waiting != null)
		{
			waiting.Hide();
		}
	}
	
	public void ShowRelogin(){
		// Each call adds a new relogin prompt, which is neither tracked nor removed here.
		GameObject go = ((GameObject)GameObject.Instantiate(relogin_pre)); 
		go.transform.parent = UICamera.mainCamera.transform; 
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
	}
}
