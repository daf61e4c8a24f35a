/*
 * Shows the rewards after a battle. Start records the player's exp, gold, crystal and level, hides
 * every reward slot and reports the result with Request, which retries until the server answers.
 * onResponse works out each gain from the values now in Gamer, then shows the add-friend panel,
 * the level-up panel or the reward list, in that order. ShowResult fills item and companion slots
 * from the response and starts their staggered entry animations. Meanwhile Update counts the three
 * labels up toward the new totals. OnClick first skips the count and then leaves for the UI scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



public class UIBattleReward : MonoBehaviour {

	/// <summary>
	/// Battle outcome that Request sends to the server as the "result" field.
	/// </summary>
	public static int win=0;
	private bool clickable=false;
	private int toExp;
	/// <summary>
	/// Exp shown so far. It starts at the pre-battle value and Update moves it toward toExp.
	/// </summary>
	private float currentExp;
	private int addExp;
	public UIGrid baobaoGrid;
	public UIGrid itemGrid;
	public UILabel goldLabel;
	public UILabel expLabel;
	public UILabel rmbLabel;
	public UILevelUP levelUpUI;
	public GameObject items;
	public GameObject baobaos;
	public GameObject title;
	

	private int toGold;
	private float currentGold;
	private int addGold;
	
	
	private int toRmb;
	private float currentRmb;
	private int addRmb;

	public UIAddFriends addFriend;
	
	//初始化状态
	void Start () {
		//UITopBar得start方法注册了各类事件的，属于必需声明
		GameObject.Find("UITopBar").GetComponent<UITopBar>().SetUI(GetComponent<UI>());
		//当前的经验
		currentExp = Gamer.exp;

		currentGold = Gamer.money;
		currentRmb = Gamer.rmb;

		//把所有宝宝背包中的UI处于冻结状态
		foreach (Transform t in baobaoGrid.transform) {
			t.gameObject.SetActive(false);
		}
		//把所有物品背包中的UI处于冻结状态
		foreach (Transform t in itemGrid.transform) {
			t.gameObject.SetActive(false);
		}


		// Captured before Request so onResponse can tell whether the battle raised the player's
		// level.
		currentLevel = Gamer.level;
		Request ();
		Umeng.GA.FinishLevel(BattleInfo.copyInfo.id.ToString());
		if(BattleInfo.copyInfo.isMainLine==true)
		{
			Gamer.finishedCopyId = BattleInfo.copyInfo.id;
		}
	}
	
	/// <summary>
	/// Set only by onResponse. OnClick ignores input until the first answer has arrived.
	/// </summary>
	private bool hasResponse = false;
	
	void Request () {
		// Until a result has arrived, a retry is scheduled every 4 seconds. Any response cancels
		// it; a failed one schedules the next.
		if (resultObject == null) {
			Invoke ("Request",4);
		}
		hasResponse = false;
		WWWForm form = new WWWForm ();
		form.AddField ("result", win);
		Net.Send ("BattleFinish", form, onResponse);
	}

	private int currentLevel = 0;
	
	/// <summary>
	/// Stays null until a code-0 answer arrives. Request checks it to decide whether to schedule
	/// another retry.
	/// </summary>
	private object resultObject = null;
	
	private void onResponse(object jsonObject, int code) {
		Guid.PlayCurrent(0);
		hasResponse = true;
		
		// Drops the retry still pending from Request, so a failure leaves one retry, an error
		// none, and a finished battle is not reported twice.
		CancelInvoke ();
		
		//-1代表网络不好的状态，进行重拨
		if (code == -1) {
			Invoke ("Request", 4);
			return;
		}
		
		//等于0代表验证成功
		if (code != 0) return;
		
		// Sends the pre-battle gold, which Update then counts up from.
		EventDispather.DispatchEvent(new GameEvent(EventName.MONEY_CHANGED,currentGold));
		//结令人头晕的数值处理
		
		//如果到达多少经验，就将这个数据显示到UI界面
		toExp = Gamer.exp;

		toGold = Gamer.money;
		toRmb = Gamer.rmb;
		// Each gain is the Gamer value now minus the value captured in Start. For example, 1200
		// gold before and 1350 now gives addGold 150.
		addGold = (int)(toGold - currentGold);
		
		addExp = (int)(toExp - currentExp);
		
		
		addRmb = (int)(toRmb - currentRmb);
		
		resultObject = jsonObject;

		// The add-friend panel comes first only for a selected helper who is not already a friend,
		// has no pending request and is not the one fixed id. Otherwise it goes straight to
		// level-up or results.
		if (MainUI.selectFriendInfo != null && !Gamer.friendIds.Contains(MainUI.selectFriendInfo.id) && MainUI.selectFriendInfo.id != "B16981476F8646F799485ABBD2648195" && !Gamer.applys.Contains(MainUI.selectFriendInfo.id)) {
			ShowAddFriend();
		}
		else {
			if (currentLevel < Gamer.level) {
				levelUpUI.Show(currentLevel, Gamer.level);
			}else
				ShowResult();
		}
		
	}
	
	public void ShowAddFriend() {
		addFriend.gameObject.SetActive(true);

	}
	
	/// <summary>
	/// Called when the add-friend panel closes. It continues with the same level-up or result
	/// choice that onResponse makes.
	/// </summary>
	public void OnAddFriendClose() {
		if (currentLevel < Gamer.level) {
			levelUpUI.Show(currentLevel, Gamer.level);
		}else
			ShowResult();
	}
	
	public void ShowResult() {
		BMGPlayer.PlayMusic("reward", true);
		if (addRmb > 0) {
			rmbLabel.gameObject.SetActive(true);
		}
		
		items.SetActive(true);
		baobaos.SetActive(true);
		title.SetActive(true);
		
		// The response is a list of maps. Each map has a model name under "m" and its data under
		// "d"; "bag" and "baobao" fill slots, "copyId" updates progress, and any other model is
		// ignored.
		List<object> results = resultObject as List<object>;
		foreach (object result in results) {
			Dictionary<string, object> resultMap = result as Dictionary<string, object>;
			string model = resultMap["m"] as string;
			if (model == "bag") {
				bag (resultMap["d"] as Dictionary<string, object>);
			} else if (model == "baobao"){
				baobao (resultMap["d"] as Dictionary<string, object>);
			} else if (model == "copyId"){
				Gamer.finishedCopyId = int.Parse((resultMap["d"] as Dictionary<string, object>)["value"].ToString());
			}
		}
		
		
		// The half-second delay lets the newly activated slots exist before PlayTrans walks them.
		Invoke("PlayTrans", 0.5f);
	}
	
	/// <summary>
	/// Staggers each visible slot's animation. The first slot in each grid starts at 0.2s and each
	/// later one 0.3s after it (0.2, 0.5, 0.8...), and the two grids run in parallel.
	/// </summary>
	private void PlayTrans() {
		float t = 0.2f;
		foreach (Transform c in baobaoGrid.transform) {
			if (c.gameObject.activeInHierarchy) {
				c.gameObject.GetComponent<UIRewardBlock>().Invoke("PlayTrans", t);
				t += 0.3f;
			}
		}
		
		t = 0.2f;
		foreach (Transform c in itemGrid.transform) {
			if (c.gameObject.activeInHierarchy) {
				c.gameObject.GetComponent<UIRewardBlock>().Invoke("PlayTrans", t);
				t += 0.3f;
			}
		}
		
		clickable = true;
	}
	
	//执行宝宝的操作，调用UIRewardBlock的方法
	private void baobao(Dictionary<string, object> data) {
		if (data.ContainsKey("add")) {
			List<object> addList = data["add"] as List<object>;
			for (int i = 0; i < addList.Count; i++) {
				Dictionary<string, object> addData = addList[i] as Dictionary<string, object>;
				int charId = int.Parse(addData["charId"].ToString());
				foreach (Transform c in baobaoGrid.transform) {
					if (!c.gameObject.activeInHierarchy) {
						c.gameObject.SetActive(true);
						c.gameObject.GetComponent<UIRewardBlock>().SetBaobaoId(charId);
						break;
					}
				}
			} 
		}
	}
	
	//执行物品的操作，调用UIRewardBlock的方法
	private void bag(Dictionary<string, object> data) {
		if (data.ContainsKey("add")) {
			List<object> addList = data["add"] as List<object>;
			for (int i = 0; i < addList.Count; i++) {
				Dictionary<string, object> addData = addList[i] as Dictionary<string, object>;
				int id = int.Parse(addData["id"].ToString());
				foreach (Transform c in itemGrid.transform) {
					if (!c.gameObject.activeInHierarchy) {
						c.gameObject.SetActive(true);
						c.gameObject.GetComponent<UIRewardBlock>().SetItemId(id);
						break;
					}
				}
			} 
		}
	}
	
	private void gold(Dictionary<string, object> data) {
		int toValue = (int)data["value"];
		//增量
		goldLabel.text = toValue.ToString();
	}

	void Update () {

		// While more than 10 short of the target, exp rises by one-sixtieth of the gain per frame,
		// about a second at 60 fps. Once within 10 it snaps to the target. The label shows the
		// gain so far, addExp - toExp + currentExp; for example, with gain 60 and target 160,
		// currentExp 130 shows 30.
		if (currentExp < toExp) {
			if (currentExp+10 < toExp) {
				currentExp += addExp/60f;
			}
			else {
				currentExp = toExp;
			}
			expLabel.text = ((int)(addExp-toExp+currentExp)).ToString();
			EventDispather.DispatchEvent(new GameEvent(EventName.EXP_CHANGED,(int)currentExp));
		}
		
		//1.金币
		if (currentGold < toGold) {
			if (currentGold+10 < toGold) {
				currentGold += addGold/60f;
			}
			else {
				currentGold = toGold;
			}
			goldLabel.text = ((int)(addGold-toGold+currentGold)).ToString();
			EventDispather.DispatchEvent(new GameEvent(EventName.MONEY_CHANGED,(int)currentGold));
		}
		
		//2.水晶
		if (currentRmb < toRmb) {
			if (currentRmb+10 < toRmb) {
				currentRmb += addRmb/60f;
			}
			else {
				currentRmb = toRmb;
			}
			rmbLabel.text = ((int)(addRmb-toRmb+currentRmb)).ToString();
			EventDispather.DispatchEvent(new GameEvent(EventName.RMB_CHANGED,(int)currentRmb));
		}
		
		
	}

	/// <summary>
	/// The first click after the answer closes an open level-up panel and shows the results. While
	/// exp is still counting, a click jumps exp and gold to their totals. Any later click loads the
	/// UI scene.
	/// </summary>
	void OnClick() {
		if (!hasResponse) {
			return ;
		}
		if (levelUpUI.gameObject.activeSelf) {
			levelUpUI.Hide();
			ShowResult();
			return ;
		}
		if (currentExp < toExp) {
			currentExp = toExp;
			expLabel.text = addExp.ToString();
			EventDispather.DispatchEvent(new GameEvent(EventName.EXP_CHANGED,(int)currentExp));
			//1.金币
			currentGold = toGold;
			goldLabel.text = addGold.ToString();
			EventDispather.DispatchEvent(new GameEvent(EventName.MONEY_CHANGED,(int)currentGold));
			return ;
		}
		
		//加载其他
		Guid.PlayCurrent(0);
		UnityEngine.Application.LoadLevel(SenceID.UI);
	}
}
