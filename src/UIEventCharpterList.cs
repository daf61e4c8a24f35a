/*
 * Requests the event chapters on start. On a zero reply code it builds one list item per entry of
 * the static chrapters list, each fading in with a stagger. Clicking an item stores its chapter in
 * MainUI and opens the event stage list.
 */
using UnityEngine;
using System.Collections;

public class UIEventCharpterList : UI {
	public GameObject chrapterListItem_pre;
	/// <summary>
	/// Static list that is read when the reply arrives; OnResponse ignores its data, so this list
	/// must already hold ChrapterConfig entries by then.
	/// </summary>
	public static ArrayList chrapters;
	public UIGrid grid;
	void Start () {
		WWWForm form = new WWWForm();
		Net.Send("EventCopys", form, OnResponse);
	}
	//活动章节列表HTTP返回
	private void OnResponse (object data, int code)
	{
		if (code != 0) {
			return;
		}
		ShowChrapters();
	}
	private void OnItemClick (GameObject go)
	{
		ChrapterConfig chrapter = go.GetComponent<ChrapterListItem> ().GetChrapterConfig ();
		MainUI.selectChrapterConfig = chrapter;
		MainUI.mainUI.ShowEventCopyList ();

	}
	public override void EnterTransition ()
	{
		GetComponent<TweenAlpha>().PlayForward();
	}
	public override void ExitTransition ()
	{
		GetComponent<TweenAlpha>().PlayReverse();
	}
	private void ShowChrapters ()
	{
		
		for(int i = 0; i < chrapters.Count; i ++)
		{
			ChrapterConfig chrapter = chrapters[i] as ChrapterConfig;
			GameObject cli = Instantiate (chrapterListItem_pre) as GameObject;
			cli.transform.parent = grid.transform;
			cli.transform.localScale = Vector3.one;
			ChrapterListItem item = cli.GetComponent<ChrapterListItem>();
			// Fade-ins are staggered by 1/9 s, e.g. item 0 starts at 0.7 s and item 9 at 1.7 s.
			item.Invoke("EnterTransition", i * (1F / 9) + 0.7f);
			item.SetChrapterConfig(chrapter);
			item.titleLabel.text = "活动";
			UIEventListener.Get(cli).onClick += OnItemClick;
		}
		grid.Reposition();
		
	}
	// Update is called once per frame
	void Update () {
	
	}
}
