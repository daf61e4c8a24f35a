using UnityEngine;

/// <summary>
/// Mailbox screen. It reloads the list each time it is enabled, and each item is collected by a
/// click.
/// </summary>
public class UIMail : UI {
	public UIGrid grid;
	public UILabel countLabel;
	public GameObject item_pre;
	UIMailItem selectedItem;
	public GameObject prompt_pre;
	UILabel prompt;
	int count;
	
	void Start() {
	}

	void OnEnable(){
		WWWForm form = new WWWForm();
		Net.Send ("MailList",form,OnResponse);
	}
	
	void OnResponse(object datas,int code){
		if(code != 0) return;
		
		// Old rows are detached from the grid and deactivated before Destroy, which only takes
		// effect at frame end, so Reposition below lays out the new rows only.
		BetterList<Transform> cl = grid.GetChildList();
		foreach(Transform t in cl){
			grid.RemoveChild(t);
			t.gameObject.SetActive(false);
			Destroy(t.gameObject);
		}
	
		count = Gamer.mailList.Count;
		countLabel.text = Gamer.mailList.Count+"/200";
		// Built from the last mail to the first, so the newest entry in the list is shown at the
		// top.
		for(int i = Gamer.mailList.Count - 1 ;i >= 0; i-- ){
			
			MailInfo mailInfo = Gamer.mailList[i] as MailInfo;
			GameObject itemGo = (GameObject) Instantiate(item_pre);
			itemGo.name = "mailItem" + mailInfo.itemId; 
			grid.AddChild(itemGo.transform);
			itemGo.transform.localScale = Vector3.one;
			UIEventListener.Get (itemGo).onClick = GetIt;
			UIMailItem mailItem = itemGo.GetComponent<UIMailItem>();
			
			mailItem.SetMailInfo(mailInfo);
			
		}
		grid.Reposition();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void GetIt(GameObject go){
		// The collider is switched off so a second click cannot send GetMail twice for the same
		// item.
		go.GetComponent<Collider>().enabled = false;
		UIMailItem uIMailItem = go.GetComponent<UIMailItem>();
		selectedItem = uIMailItem;
		WWWForm form = new WWWForm();
		form.AddField("index",uIMailItem.index);
		// Each reply acts on the item it was sent for, even when another was clicked meanwhile.
		Net.Send("GetMail",form,(datas,code) => { selectedItem = uIMailItem; OnGetResponse(datas,code); });
	}
	
	void OnGetResponse(object datas,int code){
		if(code == 0){
			selectedItem.HideAndDestory();
			// The count is kept locally and decremented; the grid repositions after 0.4 s, once
			// the item's 0.3 s fade and delete have finished.
			countLabel.text = --count+"/200";
			grid.Invoke("Reposition",0.4f);
		}else{
			// Nothing was collected: the item can be clicked again.
			selectedItem.GetComponent<Collider>().enabled = true;
			return;
		}
		// The reward prompt reads from selectedItem, so selectedItem must still hold the clicked
		// item. An earlier prompt still on screen gives way to it.
		HideError();
		CancelInvoke("HideError");
		prompt = ((GameObject) Instantiate(prompt_pre)).GetComponent<UILabel>();
		prompt.text = "获得[" + selectedItem.itemBlock.itemConfig.name +"] X "+selectedItem.mailInfo.count;
		prompt.transform.parent = UICamera.mainCamera.transform;
		prompt.transform.localScale = Vector3.one;
		prompt.gameObject.SetActive(true);
		prompt.GetComponent<TweenPosition>().ResetToBeginning();
		prompt.GetComponent<TweenPosition>().PlayForward();
		prompt.GetComponent<TweenAlpha>().ResetToBeginning();
		prompt.GetComponent<TweenAlpha>().PlayForward();
		Invoke("HideError",3);
	}
	
	public void HideError(){
		if(prompt != null)
			Destroy(prompt.gameObject);
			
		prompt = null;
	}
	
	public override void EnterTransition()
	{
		GetComponent<TweenAlpha>().PlayForward();
	}

	public override void ExitTransition()
	{
		GetComponent<TweenAlpha>().PlayReverse();
	}
}
