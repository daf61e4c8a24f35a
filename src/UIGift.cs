/*
 * Sends the entered gift code to the server. On a zero reply code it shows the reward panel with
 * up to four reward items and their counts.
 */
using UnityEngine;
using System.Collections.Generic;
public class UIGift : MonoBehaviour {
	public UIInput idInput;
	public UILabel[] numLabels;
	public UIItemBlock[] blocks;
	public GameObject reward;
	
	void Start () {
	
	}
	
	void Update () {
	
	}
	public void SendGiftId()
	{
		string id = idInput.value;
		WWWForm form = new WWWForm();
		form.AddField("id", id);
		Net.Send("GetGift", form, OnResponse);
	}
	void OnResponse (object obj, int code)
	{
		if(code != 0)
		{
			return;
		}
		reward.gameObject.SetActive(true);
		reward.gameObject.GetComponent<TweenAlpha>().PlayForward();
		reward.gameObject.GetComponent<TweenScale>().PlayForward();
		List<object> list = obj as List<object>;
		foreach(object o in list)
		{
			Dictionary<string, object> dic = o as Dictionary<string, object>;
			string m = dic["m"] as string;
			if(m == "gift")
			{
				// Rewards arrive as a dictionary from item id text to count; each id is parsed to
				// look up a level-1 item config.
				Dictionary<string, object> rewards = (dic["d"] as Dictionary<string, object>)["list"] as Dictionary<string, object>;
				string[] ids = new string[rewards.Count];
				rewards.Keys.CopyTo(ids, 0);
				// Slots past the reward count are hidden, e.g. two rewards show slots 0 and 1 and
				// hide 2 and 3; rewards beyond four are not shown.
				for(int i = 0; i < 4; i ++)
				{
					if(i < ids.Length)
					{
						blocks[i].gameObject.SetActive(true);
						numLabels[i].gameObject.SetActive(true);
						blocks[i].itemConfig = Config.GetInstance().GetItemConfig(int.Parse(ids[i]), 1);
						numLabels[i].text = "x" + rewards[ids[i]];
					}else{
						blocks[i].gameObject.SetActive(false);
						numLabels[i].gameObject.SetActive(false);
					}
				}
			}
		}
	}
}
