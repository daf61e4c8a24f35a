/*
 * Lists the equipped weapon, the equipped armor and the bag items for upgrading, filtered to
 * weapons or to armor. Item blocks are pooled: OnEnable clears them, refills one block per bag
 * entry, creates more only when the bag has grown, and then shows the weapon list. Clicking an
 * item that has an upgrade recipe stores it in MainUI and switches to the upgrade screen. The sort
 * handlers set a custom comparer on the grid and reposition it.
 */
using UnityEngine;
using System.Collections;

public class UIEquipUpgradeList : UI
{
	public UIGrid grid;
	public GameObject itemblock_pre;
	public UIItemBlock weaponBlock;
	public UIItemBlock armorBlock;
	/// <summary>
	/// Pool of bag item blocks kept in bag order; it only grows.
	/// </summary>
	private ArrayList itemBlocks = new ArrayList();
	// Use this for initialization
	void Start ()
	{
		onSortDownClick = SortDown;
		onSortUpClick = SortUp;
		UIEventListener.Get(weaponBlock.gameObject).onClick += OnItemClick;
		UIEventListener.Get(armorBlock.gameObject).onClick += OnItemClick;
	}
	void OnEnable()
	{
		weaponBlock.itemConfig = Gamer.weapon;
		armorBlock.itemConfig = Gamer.armor;
		// Pooled blocks past the bag's size keep no item from an earlier opening.
		foreach(UIItemBlock ib in itemBlocks)
		{
			ib.itemConfig = null;
		}
		
		//添加背包里的装备
		for(int i=0;i<Gamer.bag.Count;i++)
		{
			
			UIItemBlock ib = null;
			if(i >= itemBlocks.Count)
			{
				// New blocks start hidden, and the show methods decide which become visible.
				GameObject go = Instantiate(itemblock_pre) as GameObject;
				go.transform.parent = grid.transform;
				go.transform.localScale = Vector3.one;
				go.SetActive(false);
				ib = go.GetComponent<UIItemBlock>();
				itemBlocks.Add(ib);
				UIEventListener.Get(go).onClick += OnItemClick;
			}else{
				ib = itemBlocks[i] as UIItemBlock;
			}
			ib.itemConfig = Gamer.bag[i] as ItemConfig;
		}
		ShowWeaponList();
	}
	// Update is called once per frame
	void Update ()
	{
		
	}
	//点击物品转到物品升级详情
	private void OnItemClick(GameObject go)
	{
		UIItemBlock uib = go.GetComponent<UIItemBlock>();
		ItemConfig ic = uib.itemConfig;
		// Items without an upgrade recipe ignore the click.
		if(Config.GetInstance().GetUpgradeConfig(ic.id) == null)
		{
			return;
		}
		MainUI.selectUpgradeItemConfig = uib.itemConfig;
		GameObject.Find("UI Root").GetComponent<MainUI>().ToUpgrade();
	}
	public void CleanGrid()
	{
		foreach(Transform child in grid.transform)
		{
			child.gameObject.SetActive(false);
		}
	}
	public void ShowWeaponList()
	{
		CleanGrid();
		weaponBlock.itemConfig = Gamer.weapon;
		// The equipped slot is shown only when something is equipped.
		if(weaponBlock.itemConfig != null)
			weaponBlock.gameObject.SetActive(true);
		// Blocks with no item, that is pool entries beyond the bag's size, stay hidden; the weapon
		// list shows only UPGRADE items.
		foreach(UIItemBlock ib in itemBlocks)
		{
			if(ib.itemConfig == null)
				continue;
			if(ib.itemConfig.type == ItemType.UPGRADE)
			{
				ib.gameObject.SetActive(true);
			}
		}
		grid.Reposition();
	}
	public void ShowArmorList()
	{
		CleanGrid();
		armorBlock.itemConfig = Gamer.armor;
		if(armorBlock.itemConfig != null)
			armorBlock.gameObject.SetActive(true);
		foreach(UIItemBlock ib in itemBlocks)
		{
			if(ib.itemConfig == null)
				continue;
			// The armor list shows only LEVELUP items.
			if(ib.itemConfig.type == ItemType.LEVELUP)
			{
				ib.gameObject.SetActive(true);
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
	public void SortUp()
	{
		// The grid applies onCustomSort when it repositions; each comparer reads the configs of
		// two blocks and defers to Utils.
		grid.onCustomSort = ItemCompareUP;
		grid.Reposition();
	}
	public void SortDown()
	{
		grid.onCustomSort = ItemCompareDown;
		grid.Reposition();
	}
	int ItemCompareUP(Transform left, Transform right)
	{
		ItemConfig li = left.gameObject.GetComponent<UIItemBlock>().itemConfig;
		ItemConfig ri = right.gameObject.GetComponent<UIItemBlock>().itemConfig;
		return Utils.SortUp(li, ri);
	}
	int ItemCompareDown (Transform left, Transform right)
	{
		ItemConfig li = left.gameObject.GetComponent<UIItemBlock>().itemConfig;
		ItemConfig ri = right.gameObject.GetComponent<UIItemBlock>().itemConfig;
		return Utils.SortDown(li, ri);
	}
}
