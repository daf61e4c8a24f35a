/*
 * Drives the main menu screen. When no guide step is active it checks sign-in on start. After a
 * successful sign-in reply it asks for mail and friend-request counts to show as badges, and the
 * public methods open other screens through MainUI.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIFristUI : UI {
	public UILabel mailCountLabel;
	public UILabel friendCountLabel;
	// Use this for initialization
	void Start () {
		gameObject.name = "fristUI";
		
		//判断签到
		if(Guid.currentStep == null)
		{
			//检查签到
			WWWForm form = new WWWForm();
			// The count request is sent only from the sign reply, so neither badge updates while a
			// guide step is active or when the sign request fails.
			Net.Send("Sign", form, OnSignResponse);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	//获取邮件数量和好友请求数量
	void OnResponse (object obj, int code)
	{
		if(code != 0)
		{
			return;
		}
		// Unity's == reports a destroyed component as null, so a reply that arrives after this
		// screen is gone is dropped.
		if(this == null)
		{
			return;
		}
		List<object> list = obj as List<object>;
		foreach(object o in list)
		{
			Dictionary<string, object> dic = o as Dictionary<string, object>;
			string m = dic["m"] as string;
			if(m == "mailAndFriend")
			{
				Dictionary<string, object> mfDic = dic["d"] as Dictionary<string, object>;
				int mailCount = (int)mfDic["mailCount"];
				int applyCount = (int)mfDic["friend"];
				// Badges are shown only for positive counts, and nothing here hides them again.
				if(mailCount > 0)
				{
					mailCountLabel.text = mailCount.ToString();
					mailCountLabel.gameObject.SetActive(true);
				}
				if(applyCount > 0)
				{
					friendCountLabel.text = applyCount.ToString();
					friendCountLabel.gameObject.SetActive(true);
				}
			}
		}
	}
	
	//签到状态请求的回调
	void OnSignResponse (object obj, int code)
	{
		if(code != 0)
		{
			return;
		}
		List<object> list = obj as List<object>;
		foreach(object o in list)
		{
			Dictionary<string, object> dic = o as Dictionary<string, object>;
			string m = dic["m"] as string;
			if(m == "Sign")
			{
				bool signed = (bool)(dic["d"] as Dictionary<string, object>)["signed"] ;
				// A signed value of true stores the sign time and month on Gamer and opens the
				// sign panel.
				if(signed)
				{
					Gamer.signTime = (int)(dic["d"] as Dictionary<string, object>)["signTime"];
					Gamer.signMonth = (int)(dic["d"] as Dictionary<string, object>)["signMonth"];
					MainUI.mainUI.ShowSign(true);
				}
			}
		}

		WWWForm form = new WWWForm();
		Net.Send("MailAndFriendCount", form, OnResponse);
	}
	
	
	//打开邮件列表
	public void OpenMail()
	{
		MainUI.mainUI.ShowMailUI();
	}
	//打开好友列表
	public void OpenFriend()
	{
		MainUI.mainUI.ShowFriend();
	}
	//打开商店
	public void OpenShop()
	{
		MainUI.mainUI.ShowShop();
	}
	//打开钻石商店
	public void OpenRMBShop()
	{
		MainUI.mainUI.ShowRMBShop();
	}
	//打开活动副本
	public void OpenActivity()
	{
		MainUI.mainUI.ShowActivity();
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
