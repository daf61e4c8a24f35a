/*
 * Picker for changing the equipped weapon or armor. It shows bag entries of one type in a pooled
 * grid. Clicking one sends its bag index to the server and, on success, returns to the main UI's
 * change-item view. The sort buttons swap the grid's comparator and re-sort it.
 */
using UnityEngine;
using System.Collections;
using ASUI;

public class UIEquipSelect : UI {
	public UIGrid bagGrid;
	public GameObject itemBlock_pre;
	ArrayList itemBlocks = new ArrayList();
	// Use this for initialization
	void Start () {
		// Points the inherited sort and back callbacks at this screen's handlers. Back is resolved
		// through the "UI Root" object.
		onSortUpClick = SortUp;
		onSortDownClick = SortDown;
		onBackClick = GameObject.Find("UI Root").GetComponent<MainUI>().ToChangeItem;
	}

	void Update () {

	}

	void OnEnable() {
		bagGrid.Reposition();
	}

	/// <summary>
	/// Shows this screen and then hides every entry. The pool grows with the bag, and new entries
	/// start inactive. Entries that are not UPGRADE stay hidden and keep their previous index and
	/// config.
	/// </summary>
	public void ShowWeaponList() {
		MainUI.mainUI.ShowUI(this);
		foreach (Transform child in bagGrid.transform) {
			child.gameObject.SetActive(false);
		}
		for(int i = 0; i < Gamer.bag.Count; i++) {
			ItemConfig itemConfig = Gamer.bag[i] as ItemConfig;
			UIItemBlock itemBlock = null;
			if(i >= itemBlocks.Count) {
				GameObject go = GameObject.Instantiate(itemBlock_pre) as GameObject;
				itemBlock = go.GetComponent<UIItemBlock>();
				itemBlock.transform.parent = bagGrid.transform;
				itemBlock.transform.localScale = Vector3.one;
				// Assigned with = rather than +=, so this replaces any other click handler on the
				// entry.
				UIEventListener.Get(itemBlock.gameObject).onClick = OnItemClick;
				itemBlocks.Add(itemBlock);
				itemBlock.gameObject.SetActive(false);
			} else {
				itemBlock = itemBlocks[i] as UIItemBlock;
			}
			if(itemConfig.type != ItemType.UPGRADE)
				continue;
			itemBlock.gameObject.SetActive(true);
			itemBlock.index = i;
			itemBlock.itemConfig = itemConfig;
		}
		bagGrid.Reposition();
	}

	public void ShowArmorList() {
		MainUI.mainUI.ShowUI(this);
		foreach (Transform child in bagGrid.transform) {
			child.gameObject.SetActive(false);
		}
		for(int i = 0; i < Gamer.bag.Count; i++) {
			ItemConfig itemConfig = Gamer.bag[i] as ItemConfig;
			UIItemBlock itemBlock = null;
			if(i >= itemBlocks.Count) {
				GameObject go = GameObject.Instantiate(itemBlock_pre) as GameObject;
				itemBlock = go.GetComponent<UIItemBlock>();
				itemBlock.transform.parent = bagGrid.transform;
				itemBlock.transform.localScale = Vector3.one;
				UIEventListener.Get(itemBlock.gameObject).onClick = OnItemClick;
				itemBlocks.Add(itemBlock);
				itemBlock.gameObject.SetActive(false);
			} else {
				itemBlock = itemBlocks[i] as UIItemBlock;
			}
			if(itemConfig.type != ItemType.LEVELUP)
				continue;
			itemBlock.gameObject.SetActive(true);
			itemBlock.index = i;
			itemBlock.itemConfig = itemConfig;
			// Only the armor list renames entries by item id.
			itemBlock.name = "item" + itemConfig.id;
		}
		bagGrid.Reposition();
	}

	/// <summary>
	/// Sends the bag position recorded the last time this entry was shown.
	/// </summary>
	void OnItemClick(GameObject go) {
		UIItemBlock ib = go.GetComponent<UIItemBlock>();
		WWWForm form = new WWWForm();
		form.AddField("index", ib.index);
		Net.Send("ChangeItem", form, OnResponse);
	}

	/// <summary>
	/// A nonzero code leaves the picker open.
	/// </summary>
	void OnResponse(object data, int code) {
		if(code == 0) {
			MainUI.mainUI.ToChangeItem();
		}
	}

	public void SortUp() {
		// Reposition re-sorts with the newly set comparator.
		bagGrid.onCustomSort = ItemCompareUP;
		bagGrid.Reposition();
	}

	public void SortDown() {
		bagGrid.onCustomSort = ItemCompareDown;
		bagGrid.Reposition();
	}

	private int ItemCompareUP(Transform left, Transform right) {
		ItemConfig itemLeft = left.gameObject.GetComponent<UIItemBlock>().itemConfig;
		ItemConfig itemRight = right.gameObject.GetComponent<UIItemBlock>().itemConfig;
		return Utils.SortUp(itemLeft, itemRight);
	}

	private int ItemCompareDown(Transform left, Transform right) {
		ItemConfig itemLeft = left.gameObject.GetComponent<UIItemBlock>().itemConfig;
		ItemConfig itemRight = right.gameObject.GetComponent<UIItemBlock>().itemConfig;
		return Utils.SortDown(itemLeft, itemRight);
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
