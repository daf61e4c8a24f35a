/*
 * Fills the stage list for one event chapter. ShowChrapter sets the title and works out which
 * stage to mark as new from the player's last finished stage. It reuses or creates list items for
 * stages the player has enough vitality for. Clicking a stage stores it in MainUI and either
 * starts the guide battle or opens friend selection.
 */
using UnityEngine;
using System.Collections;

public class UIEventCopyList : UI {

	public GameObject copyListItem_pre;
	public UIGrid grid;
	public UILabel titleLabel;
	public UISprite titleBg;
	/// <summary>
	/// Pooled list items, reused by index across calls.
	/// </summary>
	private ArrayList items = new ArrayList();
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	//活动副本列表HTTP返回
	void Onresponse (object data, int code)
	{
	}
	//开始显示活动副本列表
	public void ShowChrapter(ChrapterConfig chrapterConfig)
	{
		// The title sprite name is "title" plus the chapter's property as an integer, e.g. 2 gives
		// "title2".
		titleBg.spriteName = "title" + (int)chrapterConfig.property;
		titleLabel.text = chrapterConfig.name;
		
		
		//当前通关活动副本对应的章节
		int id = Gamer.finishedCopyId;
		// nextId holds the id of the stage to mark as new; 0 marks none unless a later stage is
		// matched.
		int nextId = 0;
		// With no finished stage, stage 1001 is the one marked new.
		if(id == 0){
			//	当前通关的副本为空，副本进度中还是新手副本，此时判断应打第一副本需要新手activeid
			nextId = 1001;
		}
		else{
			//得到通关副本所在的章节的id
			CopyInfo ci  = Config.GetInstance().GetCopyInfo(id);
			// If the finished stage belongs to the chapter just before this one by index, this
			// chapter's first stage is marked new.
			ChrapterConfig cc = Config.GetInstance().GetChrapterConfig(ci.chrapterId);
			//得到当前点击的活动的章节号，和通关的章节号比较，若差一章节说明这为新开章节，（由容错机制，只可能相差0.1，）若继续玩先前的章节则不需要显示新手activeid
			if(cc.index+ 1 == chrapterConfig.index)
			{
				//	得到开新章节的的第一个的副本的id 不一定是1001
				nextId = ((chrapterConfig.copyConfigs[0])as CopyInfo).id;
			}
		}
		
		// All rows start hidden, and only rows reached by the loop below are refilled and faded
		// in.
		foreach(Transform child in grid.transform)
		{
			child.gameObject.SetActive(false);
		}
		
		ArrayList cis = chrapterConfig.copyConfigs;
		for(int i = 0; i < cis.Count; i ++)
		{
			CopyInfo ci = cis[i] as CopyInfo;
			//选择了体力不够的活动副本则不显示，也不设置第一个打的副本
			if(ci.cost > Gamer.levelConfig.vitality)
			{
				// Stages that cost more than the player's vitality are skipped and can never be
				// marked new.
				continue;
			}
			UICopyListItem item = null; 
			if(i >= items.Count)
			{
				GameObject copyListItem = Instantiate(copyListItem_pre)as GameObject;   
				copyListItem.transform.parent = grid.transform;
				copyListItem.transform.localScale = Vector3.one;
				
				item= copyListItem.GetComponent<UICopyListItem>();
				
				UIEventListener.Get(copyListItem).onClick+=OnItemClick;
				items.Add(item);
			}else{
				item = items[i] as UICopyListItem;
			}
			item.SetNew(false);
			item.gameObject.SetActive(false);
			// Each row fades in 0.8 s plus i/9 s after the call.
			item.Invoke("EnterTransition", i *(1F / 9) + 0.8f);
			item.SetCopyConfig(ci);
			item.name = "copy" + ci.id;
			//已经打过活动副本，若没打完最后一个
			if(id == ci.id && (i+1) < cis.Count )
			{
				//获取下一个活动副本的 id
				nextId = (cis[i+1] as CopyInfo).id;
			}
			//在上面已将下一个活动副本的id保存在nextId中，此处通关的id若为nextId则显示为new模式
			else if(ci.id == nextId)
			{
				// Marking the new stage ends the loop, so later stages stay hidden. For example,
				// with stages 2001, 2002 and 2003 and 2001 finished, 2002 becomes nextId at i = 0
				// and is marked at i = 1, which leaves 2003 hidden.
				item.SetNew(true);
				break;
			}
		}
		grid.Reposition();	
	}

	public override void EnterTransition ()
	{
		GetComponent<TweenAlpha>().PlayForward();
	}
	public override void ExitTransition ()
	{
		GetComponent<TweenAlpha>().PlayReverse();
	}
	private void OnItemClick(GameObject gameObject)
	{
		CopyInfo ci = gameObject.GetComponent<UICopyListItem>().GetCopyConfig();
		MainUI.selectCopyConfig = ci;
		
		if(Guid.currentStep != null)
		{
			// While guide step 5 is active the battle starts at once; otherwise friend selection
			// opens.
			if(Guid.currentStep.id == 5)
			{
				Guid.StartBattle();
			}else{
				MainUI.mainUI.ShowBattleFriend();
			}
		}else{
			MainUI.mainUI.ShowBattleFriend();
		}
	}
	
}
