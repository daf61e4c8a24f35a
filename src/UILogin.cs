/*
 * Runs the login screen: the music starts, screen sleep is turned off, and the logo and button
 * appear once the VERSION_OK event fires. A login attempt goes to the server under the platform id
 * or a typed test id. Every reply lands in OnLoginResponse. Code 0 fetches the gamer and loads the
 * main UI scene. Code 100 stores the nickname and id from the reply and opens name entry, and
 * CreateGamer then sends the chosen name back through the same handler.
 */
using UnityEngine;
using System.Text;
using System;
using System.Collections.Generic;
using com.tencent.bugly.unity3d;

public class UILogin : MonoBehaviour {
	public UILabel input;
	public GameObject netErrorPrompt;
	public GameObject logoAndBtn;
	public GameObject loginBtn;
	public GameObject cloud;
	public UILabel idInput;

	// Use this for initialization
	void Start() {
		BMGPlayer.PlayMusic ("UI", true);
		//关闭休眠
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// Removed again in OnDestroy, so the event no longer calls into this destroyed object.
		EventDispather.AddEventListener (EventName.VERSION_OK, OnVersionOk);
	}

	void OnDestroy(){
		EventDispather.RemoveEventListener (EventName.VERSION_OK, OnVersionOk);
	}

	void OnVersionOk(GameEvent e){
		logoAndBtn.SetActive(true);
	}

	void LoginByID(){
		string id = Gamer.platformSID;

		WWWForm form = new WWWForm ();
		form.AddField ("id", id);
		Net.Send ("Login", form, OnLoginResponse);
	}
	
	void ShowNameInput(){
		logoAndBtn.gameObject.SetActive (false);
		cloud.gameObject.SetActive (false);
		input.gameObject.SetActive (true);
		input.GetComponent<UIInput> ().value = Gamer.platformName;
	}
	
	// Update is called once per frame
	void Update() {
	}
		
	public void CreateGamer() {
		input.alpha = 0.5f;
		string name = input.text;
		// An empty name returns here with the label already dimmed to half alpha.
		if (string.IsNullOrEmpty (name)) {
			return;
		}
		WWWForm form = new WWWForm ();
		// The name is sent as Base64 of its UTF-8 bytes, e.g. "Bo" becomes "Qm8=".
		byte[] bytes = Encoding.UTF8.GetBytes(name);  
		name = Convert.ToBase64String(bytes);  
		form.AddField ("name", name);
		form.AddField ("id", Gamer.id);
		Net.Send ("CreateGamer", form, OnLoginResponse);
	}
	
	void OnLoginResponse(object data,int code){
		// Any code other than 0 or 100 is ignored, leaving the screen as it is.
		if (code == 0) {
			WWWForm form = new WWWForm();
			Net.Send ("GetGamer",form,OnGamerInfoResponse);
		}else if(code == 100){
			
			string name = (data as Dictionary<string,object>)["nickName"].ToString(); 			
			Gamer.platformName = Encoding.UTF8.GetString(Convert.FromBase64String(name));
			
			Gamer.id = (data as Dictionary<string,object>)["id"].ToString();

			Bugly.SetUserId(Gamer.id);

			ShowNameInput();
		}
	}
	
	void OnGamerInfoResponse(object data,int code){
		WWWForm form = new WWWForm();
		// The FriendList reply has no callback, so nothing waits for it before the scene loads.
		Net.Send ("FriendList",form,null);
		
		Umeng.Analytics.Event("login");
		Application.LoadLevel (SenceID.UI);
	}

	public void StarGame(){
		string id = Gamer.platformSID;
		if(string.IsNullOrEmpty(id)){
			Application.LoadLevel (SenceID.INIT);
		}else{
			// Invoke finds the method by its name string, so renaming LoginByID breaks this
			// two-second delayed call.
			Invoke("LoginByID",2);
		}
		//动画
		loginBtn.GetComponent<TweenAlpha>().duration = 0.1f;
	}

	public void StarGameByTest(){
		string id = idInput.text;
	
		WWWForm form = new WWWForm ();
		form.AddField ("id", id);
		Net.Send ("LoginByTest", form, OnLoginResponse);
	}
}
