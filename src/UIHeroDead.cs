/*
 * Offers a choice when the hero dies: give up, which reports a failed battle and returns to the UI
 * scene, or ask the server to revive the hero.
 */
using UnityEngine;
public class UIHeroDead : MonoBehaviour {

	void Start () {
	
	}

	void Update () {
	
	}

	public void Cancel()
	{
		WWWForm form = new WWWForm();
		// Result -1 marks the battle lost, and the scene loads without waiting for a reply.
		form.AddField("result", -1);
		Net.Send("BattleFinish", form, null);
		//发送失败记录
		Umeng.GA.FailLevel(BattleInfo.copyInfo.id.ToString());
		Application.LoadLevel(SenceID.UI);
	}
	public void TryResurgence()
	{
		WWWForm form = new WWWForm();
		Net.Send("Resurrection", form, OnResponse);
	}
	void OnResponse (object data, int code)
	{
		if(code == 0)
		{
			// On a zero code the panel hides and the hero is revived.
			gameObject.SetActive(false);
			Game.HeroResurgence();
		}
	}
}
