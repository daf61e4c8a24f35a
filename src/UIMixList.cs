/*
 * Lists the craftable items of one sub-type. Each row is marked when the bag holds every material.
 * Rows are limited by item star against the chapter of the last finished stage. Row objects are
 * kept in items and reused across calls, and unused ones are hidden. Sorting is done by the grid's
 * custom comparers: marked rows come first, then Utils.SortUp or SortDown orders the rest by
 * stats.
 */
using UnityEngine;
using System.Collections;
using System;

public class UIMixList : UI {
	
	public GameObject UIMixItem_pre;
	public UIGrid grid;
	public UIButton jianBtn;
	public UIButton zhangBtn;
	public UIButton gongBtn;
	public UIButton armorBtn;
	
	ArrayList items = new ArrayList();
	
	void Start() {
		// These hooks are declared in UI. Here they switch the grid's comparer and re-lay it out.
		onSortDownClick = SortDown;
		onSortUpClick = SortUp;
	}
	
	/// <summary>
	/// The four buttons map to subType 1 to 4.
	/// </summary>
	public void ShowJianList(){
		ShowList(1);
	}

	public void ShowZhangList(){
		ShowList(2);
	}
	
	public void ShowGongList(){
		ShowList(3);
	}
	
	public void ShowAromorLst(){
		ShowList(4);
	}
	
	void ShowList(int type){
		
		// Same bag count as in UIMix: item id to number held, with missing ids read as 0 below.
		Hashtable ht = new Hashtable();
		
		foreach(ItemConfig ic in Gamer.bag){
			if(!ht.ContainsKey(ic.id)){
				ht.Add(ic.id,1);
			}else{
				ht[ic.id] = ((int)ht[ic.id]) + 1;
			}
			
		}
		
		// 关卡显示限制
		foreach(Transform t in grid.transform ){
			// All rows are hidden first, and only rows reused below are switched back on.
			t.gameObject.SetActive(false);
		}
		int chapterId;
		// With no finished stage found, chapter 1001 is assumed.
		CopyInfo copyInfo = Config.GetInstance().GetCopyInfo(Gamer.finishedCopyId);
		if(copyInfo == null){
			//新手教程
			chapterId = 1001;
		}else{
			chapterId =copyInfo.chrapterId;
		}

		ArrayList mixConfigs = Config.GetInstance().GetMixConfigs();
		for(int i = 0,l = mixConfigs.Count; i < l; i++){
			MixConfig mixConfig = mixConfigs[i] as MixConfig;
			ItemConfig itemConfig = Config.GetInstance().GetItemConfig(mixConfig.id,1);
			
			// Chapter caps: 1001 or below shows star 1 only, up to 1002 shows star 2, up to 1006
			// shows star 3, up to 1010 shows star 4, and above that every star. For example,
			// chapter 1005 hides items of star 4 and up.
			if(chapterId <= 1001 && itemConfig.star >= 2){
				continue;
			}
			if(chapterId <= 1002 && itemConfig.star >= 3){
				continue;
			}
			if(chapterId <= 1006 && itemConfig.star >= 4){
				continue;
			}
			if(chapterId <= 1010 && itemConfig.star >= 5){
				continue;
			}
			
			if(itemConfig.subType != type) continue;
			
			int n1 = ht[mixConfig.item1] == null ? 0 : (int) ht[mixConfig.item1];
			int n2 = ht[mixConfig.item2] == null ? 0 : (int) ht[mixConfig.item2];
			int n3 = ht[mixConfig.item3] == null ? 0 : (int) ht[mixConfig.item3];
			int n4 = ht[mixConfig.item4] == null ? 0 : (int) ht[mixConfig.item4];
			int n5 = ht[mixConfig.item5] == null ? 0 : (int) ht[mixConfig.item5];
			
			
			UIMixItem item ;
			// items is indexed by position in mixConfigs, not by rows shown. A row kept for a
			// skipped config therefore stays hidden.
			if( i >= items.Count ){
				item = ((GameObject)Instantiate(UIMixItem_pre)).GetComponent<UIMixItem>();
				item.transform.parent = grid.transform;
				item.transform.localScale = Vector3.one;
				items.Add(item);
			}else{
				item = items[i] as UIMixItem;
			}
			item.name = "mixItem" + mixConfig.id;
			item.gameObject.SetActive(true);
			item.mixConfig = mixConfig;
			
			// The mark needs all five counts met. An unused slot with a required count of 0 always
			// passes.
			if(n1 >= mixConfig.num1 && n2 >= mixConfig.num2 && n3 >= mixConfig.num3 && n4 >= mixConfig.num4 && n5 >= mixConfig.num5){
				item.ShowSign(true);
			}else{
				item.ShowSign(false);
			}
			
		}
		
		// Each rebuild goes back to the descending order.
		grid.onCustomSort = ItemCompareDown;
		grid.Reposition();
		
		// Enabling the parent's SpringPanel moves the scroll view after the list changes.
		grid.transform.parent.gameObject.GetComponent<SpringPanel>().enabled = true;
	}
	
	// Update is called once per frame
	void Update() {
		
	}

	public void SortUp(){
		grid.onCustomSort = ItemCompareUP;
		grid.Reposition();
	}

	public void SortDown(){
		grid.onCustomSort = ItemCompareDown;
		grid.Reposition();
	}
	
	int ItemCompareUP(Transform left, Transform right) {
		UIMixItem leftItem = left.gameObject.GetComponent<UIMixItem>();
		UIMixItem rightItem = right.gameObject.GetComponent<UIMixItem>();
		// A craftable row goes before one that is not; rows alike in that are ordered by stats.
		if(leftItem.sign.gameObject.activeSelf && !rightItem.sign.gameObject.activeSelf){
			return -1;
		}else if(rightItem.sign.gameObject.activeSelf && !leftItem.sign.gameObject.activeSelf){
			return 1;
		}
		ItemConfig itemConfig = leftItem.itemBlock.itemConfig;
		ItemConfig itemConfig2 = rightItem.itemBlock.itemConfig;
		// Rows equal in mark fall through to the shared stat ordering.
		return Utils.SortUp(itemConfig,itemConfig2);
	}
	
	int ItemCompareDown(Transform left, Transform right) {
		UIMixItem leftItem = left.gameObject.GetComponent<UIMixItem>();
		UIMixItem rightItem = right.gameObject.GetComponent<UIMixItem>();
		if(leftItem.sign.gameObject.activeSelf && !rightItem.sign.gameObject.activeSelf){
			return -1;
		}else if(rightItem.sign.gameObject.activeSelf && !leftItem.sign.gameObject.activeSelf){
			return 1;
		}
		ItemConfig itemConfig = leftItem.itemBlock.itemConfig;
		ItemConfig itemConfig2 = rightItem.itemBlock.itemConfig;
		return Utils.SortDown(itemConfig,itemConfig2);
	}
	
	public override void EnterTransition()
	{
		GetComponent<TweenAlpha>().PlayForward();
		ShowJianList();
	}
	
	public override void ExitTransition()
	{
		GetComponent<TweenAlpha>().PlayReverse();
	}
}
