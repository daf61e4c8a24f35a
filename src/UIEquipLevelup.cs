/*
 * Equipment level-up screen with one main slot for the item being raised, five material slots, and
 * a grid of bag entries. Clicking a grid entry fills the main slot or the first free material
 * slot, depending on listType. Each list view then redraws the grid and leaves out anything
 * already placed in a slot. Refresh derives cost, experience bars, predicted levels and stat gains
 * from the slot contents. LevelUp posts the slots as bag indices, and a successful reply rebinds
 * the grid to Gamer.bag and plays a short effect.
 */
using UnityEngine;
using System.Collections;
using ASUI;

public class UIEquipLevelup : UI {
	public UIItemBlock heroWeaponBlock;
	public UIItemBlock heroAromrBlock;
	public UIItemBlock itemBlock;
	public UIItemBlock subItem1;
	public UIItemBlock subItem2;
	public UIItemBlock subItem3;
	public UIItemBlock subItem4;
	public UIItemBlock subItem5;
	public GameObject addBtn;
	public GameObject addBtn1;
	public GameObject addBtn2;
	public GameObject addBtn3;
	public GameObject addBtn4;
	public GameObject addBtn5;
	public UILabel costLabel;
	public UILabel levelLabel;
	public UILabel nextLevelLabel;
	public UILabel expAddLabel;
	public UILabel defLabel;
	public UILabel atkLabel;
	public UISprite expBar;
	public UISprite expBar2;
	public UIGrid grid;
	public GameObject itemBlock_pre;

	public GameObject weaponBtn;
	public GameObject armBtn;
	public GameObject itemBtn;
	public GameObject equipBtn;

	public GameObject levelUpEffect; 
	/// <summary>
	/// Pool of grid entries that only ever grows. After OnEnable, entry i shows Gamer.bag[i], and
	/// entries past the bag's length have a null itemConfig.
	/// </summary>
	ArrayList itemBlocks = new ArrayList();
	int listType = 1;	//1:全部装备 2:道具 3武器 4防具
	// Use this for initialization
	void Start () {

		// The equipped weapon and armor blocks share the bag entries' click handler, so they can
		// be picked as the main item too.
		UIEventListener.Get(heroWeaponBlock.gameObject).onClick += onItemClick;
		UIEventListener.Get(heroAromrBlock.gameObject).onClick += onItemClick;
		UIEventListener.Get(subItem1.gameObject).onClick += OnSubItemBlockClick;
		UIEventListener.Get(subItem2.gameObject).onClick += OnSubItemBlockClick;
		UIEventListener.Get(subItem3.gameObject).onClick += OnSubItemBlockClick;
		UIEventListener.Get(subItem4.gameObject).onClick += OnSubItemBlockClick;
		UIEventListener.Get(subItem5.gameObject).onClick += OnSubItemBlockClick;
		
		// The grid is ordered with Utils.SortUp on each entry's item config.
		grid.onCustomSort = ItemCompareUP;
	}

	/// <summary>
	/// Clicking a filled material slot empties it. Redrawing the item list then makes that item
	/// selectable again if its type is listed there.
	/// </summary>
	void OnSubItemBlockClick(GameObject go) {
		go.GetComponent<UIItemBlock>().itemConfig = null;
		ShowItemList();
		Refresh();
	}

	/// <summary>
	/// For lists 1 and 2, the clicked item goes into the first empty material slot, and the click
	/// is ignored when all five are full. For lists 3 and 4, it replaces the main item and the view
	/// switches to the item list so materials can be picked.
	/// </summary>
	void onItemClick(GameObject go) {
		if(listType == 1) {
			if(subItem1.itemConfig == null)
				subItem1.itemConfig = go.GetComponent<UIItemBlock>().itemConfig;
			else if(subItem2.itemConfig == null)
				subItem2.itemConfig = go.GetComponent<UIItemBlock>().itemConfig;
			else if(subItem3.itemConfig == null)
				subItem3.itemConfig = go.GetComponent<UIItemBlock>().itemConfig;
			else if(subItem4.itemConfig == null)
				subItem4.itemConfig = go.GetComponent<UIItemBlock>().itemConfig;
			else if(subItem5.itemConfig == null)
				subItem5.itemConfig = go.GetComponent<UIItemBlock>().itemConfig;
			ShowEquipList();
		} else if(listType == 2) {
			if(subItem1.itemConfig == null)
				subItem1.itemConfig = go.GetComponent<UIItemBlock>().itemConfig;
			else if(subItem2.itemConfig == null)
				subItem2.itemConfig = go.GetComponent<UIItemBlock>().itemConfig;
			else if(subItem3.itemConfig == null)
				subItem3.itemConfig = go.GetComponent<UIItemBlock>().itemConfig;
			else if(subItem4.itemConfig == null)
				subItem4.itemConfig = go.GetComponent<UIItemBlock>().itemConfig;
			else if(subItem5.itemConfig == null)
				subItem5.itemConfig = go.GetComponent<UIItemBlock>().itemConfig;
			ShowItemList();
		} else if(listType == 3) {
			itemBlock.itemConfig = go.GetComponent<UIItemBlock>().itemConfig;
			ShowItemList();
		} else if(listType == 4) {
			itemBlock.itemConfig = go.GetComponent<UIItemBlock>().itemConfig;
			ShowItemList();
		}
		Refresh();
	}

	/// <summary>
	/// Shows each add button only when its slot is empty. Without a main item, it clears every
	/// value. The cost is level × 100 × the number of filled material slots, so level 4 with three
	/// materials costs 1200.
	/// </summary>
	void Refresh() {
		if(itemBlock.itemConfig == null) {
			addBtn.SetActive(true);
		} else {
			addBtn.SetActive(false);
		}
		
		if(subItem1.itemConfig == null) {
			addBtn1.SetActive(true);
		} else {
			addBtn1.SetActive(false);
		}
		
		if(subItem2.itemConfig == null) {
			addBtn2.SetActive(true);
		} else {
			addBtn2.SetActive(false);
		}
		
		if(subItem3.itemConfig == null) {
			addBtn3.SetActive(true);
		} else {
			addBtn3.SetActive(false);
		}
		
		if(subItem4.itemConfig == null) {
			addBtn4.SetActive(true);
		} else {
			addBtn4.SetActive(false);
		}
		
		if(subItem5.itemConfig == null) {
			addBtn5.SetActive(true);
		} else {
			addBtn5.SetActive(false);
		}

		ItemConfig config = itemBlock.itemConfig;
		if(config == null) {
			costLabel.text = string.Empty;
			levelLabel.text = string.Empty;
			expBar.width = 0;
			expBar2.width = 0;
			nextLevelLabel.text = string.Empty;
			expAddLabel.text = string.Empty;
			atkLabel.text = string.Empty;
			defLabel.text = string.Empty;
			// The stat rows are hidden only on this path. The max-level path below leaves their
			// visibility unchanged.
			atkLabel.parent.gameObject.SetActive(false);
			defLabel.parent.gameObject.SetActive(false);
			return;
		} else {
			// At max level the bar is shown full at 114 and no preview is computed.
			if(config.level == config.maxLevel) {
				costLabel.text = string.Empty;
				levelLabel.text = config.level + "(MAX)";
				expBar.width = 114;
				expBar2.width = 0;
				nextLevelLabel.text = string.Empty;
				expAddLabel.text = string.Empty;
				atkLabel.text = string.Empty;
				defLabel.text = string.Empty;
				return;
			}
		}
		//等级
		levelLabel.text = config.level.ToString();
		//花费
		costLabel.text = (config.level*100*((subItem1.itemConfig==null?0:1)+(subItem2.itemConfig==null?0:1) + (subItem3.itemConfig==null?0:1)+(subItem4.itemConfig==null?0:1)+(subItem5.itemConfig==null?0:1))).ToString();
		//经验
		int maxExp = Config.GetInstance().GetItemExp(config.level + 1,config.star);
		int minExp = Config.GetInstance().GetItemExp(config.level, config.star);
		// The bar width is progress within the current level scaled to 114. For example, min 100,
		// max 300 and current 150 gives 50/200 × 114 = 28.5, truncated to 28.
		expBar.width = (int)((config.currentExp - minExp) / ((float)(maxExp - minExp)) * 114);

		// Each material adds its exp plus half its currentExp, times 1.5 when its property matches
		// the main item. For example, exp 40, currentExp 20 and a matching property gives (40 +
		// 10) × 1.5 = 75.
		float addExp = 0;
		if(subItem1.itemConfig != null)
			addExp += (subItem1.itemConfig.exp + subItem1.itemConfig.currentExp/2f) * ((subItem1.itemConfig.property==config.property)?1.5f:1f);
		if(subItem2.itemConfig != null)
			addExp += (subItem2.itemConfig.exp + subItem2.itemConfig.currentExp/2f) * ((subItem2.itemConfig.property==config.property)?1.5f:1f);
		if(subItem3.itemConfig != null)
			addExp += (subItem3.itemConfig.exp + subItem3.itemConfig.currentExp/2f) * ((subItem3.itemConfig.property==config.property)?1.5f:1f);
		if(subItem4.itemConfig != null)
			addExp += (subItem4.itemConfig.exp + subItem4.itemConfig.currentExp/2f) * ((subItem4.itemConfig.property==config.property)?1.5f:1f);
		if(subItem5.itemConfig != null)
			addExp += (subItem5.itemConfig.exp + subItem5.itemConfig.currentExp/2f) * ((subItem5.itemConfig.property==config.property)?1.5f:1f);
		
		// Truncated so the label, the preview bar and the level lookup all use the same whole
		// number.
		addExp = (int)addExp;
		if(addExp > 0)
			expAddLabel.text = "(+" + addExp + ")";
		else
			expAddLabel.text = string.Empty;
		
		// The preview bar includes the added exp and is capped at full width, because the total
		// can pass the next level.
		expBar2.width = (int)(((config.currentExp + addExp) - minExp) / ((float)(maxExp - minExp)) * 114);
		if(expBar2.width > 114)
			expBar2.width = 114;
		//攻防
		atkLabel.text = config.atk.ToString();
		defLabel.text = config.def.ToString();
		nextLevelLabel.text = string.Empty;
		// Predicts the level reached with the added exp. Going from level 3 to 5 with addatk 12
		// shows "(+2)" and "(+24)".
		int nextLevel = Config.GetInstance().getItemLevelByExp(config.currentExp + (int)addExp, config.star);
		if(nextLevel > config.level) {
			nextLevelLabel.text = "(+" + (nextLevel - config.level) + ")";
			atkLabel.text +=  "(+" + (config.addatk * (nextLevel - config.level)) + ")";
			defLabel.text +=  "(+" + (config.adddef * (nextLevel - config.level)) + ")";
		}
		// UPGRADE items show only the attack row and LEVELUP items only the defense row. Other
		// types keep whatever visibility the rows had.
		if(config.type == ItemType.UPGRADE) {
			atkLabel.parent.gameObject.SetActive(true);
			defLabel.parent.gameObject.SetActive(false);
		} else if(config.type == ItemType.LEVELUP) {
			atkLabel.parent.gameObject.SetActive(false);
			defLabel.parent.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Every opening clears all slots and rebinds the pool to the current bag. New entries are
	/// instantiated, added to the grid and wired to onItemClick only once. The local itemBlock
	/// inside the loop hides the main-slot field only within that loop.
	/// </summary>
	void OnEnable() {
		itemBlock.itemConfig = null;
		subItem1.itemConfig = null;
		subItem2.itemConfig = null;
		subItem3.itemConfig = null;
		subItem4.itemConfig = null;
		subItem5.itemConfig = null;
		foreach (UIItemBlock item in itemBlocks) {
			item.itemConfig = null;
		}
		for(int i = 0; i < Gamer.bag.Count; i++) {
			ItemConfig itemConfig = Gamer.bag[i] as ItemConfig;
			UIItemBlock itemBlock = null;
			if(i >= itemBlocks.Count) {
				GameObject go = GameObject.Instantiate(itemBlock_pre) as GameObject;
				grid.AddChild(go.transform);
				itemBlock = go.GetComponent<UIItemBlock>();
				itemBlock.transform.localScale = Vector3.one;
				itemBlocks.Add(itemBlock);
				UIEventListener.Get(go).onClick += onItemClick;
			} else {
				itemBlock = itemBlocks[i] as UIItemBlock;
			}
			itemBlock.index = i;
			itemBlock.itemConfig = itemConfig;
		}		
		grid.Reposition();
		// Opening always starts on the weapon tab.
		ShowWeaponList();
	}

	void Update () {
		
	}

	/// <summary>
	/// Hides every grid child. The list methods then re-enable only the entries that match.
	/// </summary>
	void CleanGrid() {
		foreach (Transform child in grid.transform) {
			child.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Clearing the main slot returns its item to the list for its type. An empty slot opens the
	/// weapon list.
	/// </summary>
	public void OnMainBlockClick() {
		if(itemBlock.itemConfig == null) {
			ShowWeaponList();
		} else if(itemBlock.itemConfig.type == ItemType.UPGRADE){
			itemBlock.itemConfig = null;
			ShowWeaponList();
		} else if(itemBlock.itemConfig.type == ItemType.LEVELUP) {
			itemBlock.itemConfig = null;
			ShowArmorList();
		}
	}

	/// <summary>
	/// Unlike ShowArmorList, this clears the main slot and refreshes first.
	/// </summary>
	public void ShowWeaponList() {
		listType = 3;
		itemBlock.itemConfig = null;
		Refresh();
		equipBtn.SetActive(false);
		itemBtn.SetActive(false);
		weaponBtn.SetActive(true);
		armBtn.SetActive(true);
		// Swapping the two sprite names marks which tab is highlighted.
		weaponBtn.GetComponent<UIButton>().normalSprite = "选中按钮";
		armBtn.GetComponent<UIButton>().normalSprite = "未选中按钮";
		CleanGrid();
		heroWeaponBlock.itemConfig = Gamer.weapon;
		heroWeaponBlock.gameObject.SetActive(true);
		foreach (UIItemBlock ub in itemBlocks) {
			// Entries with a null config are skipped here even without an explicit check, because
			// the main slot was just cleared and null equals it.
			if(ub.itemConfig == itemBlock.itemConfig
			   || ub.itemConfig == subItem1.itemConfig
			   || ub.itemConfig == subItem2.itemConfig
			   || ub.itemConfig == subItem3.itemConfig
			   || ub.itemConfig == subItem4.itemConfig
			   || ub.itemConfig == subItem5.itemConfig)
				continue;
			if(ub.itemConfig.type == ItemType.UPGRADE) {
				ub.gameObject.SetActive(true);
			}
		}
		grid.Reposition();
	}

	public void ShowArmorList() {
		listType = 4;
		equipBtn.SetActive(false);
		itemBtn.SetActive(false);
		weaponBtn.SetActive(true);
		armBtn.SetActive(true);
		weaponBtn.GetComponent<UIButton>().normalSprite = "未选中按钮";
		armBtn.GetComponent<UIButton>().normalSprite = "选中按钮";
		CleanGrid();
		// The armor block is shown only when armor is equipped, but the weapon block is always
		// shown.
		if(Gamer.armor != null) {
			heroAromrBlock.itemConfig = Gamer.armor;
			heroAromrBlock.gameObject.SetActive(true);
		}
		foreach (UIItemBlock ub in itemBlocks) {
			if(ub.itemConfig == null)
				continue;
			if(ub.itemConfig == itemBlock.itemConfig
			   || ub.itemConfig == subItem1.itemConfig
			   || ub.itemConfig == subItem2.itemConfig
			   || ub.itemConfig == subItem3.itemConfig
			   || ub.itemConfig == subItem4.itemConfig
			   || ub.itemConfig == subItem5.itemConfig)
				continue;
			if(ub.itemConfig.type == ItemType.LEVELUP) {
				ub.gameObject.SetActive(true);
			}
		}
		grid.Reposition();
	}

	public void ShowEquipList() {
		listType = 1;
		equipBtn.SetActive(true);
		itemBtn.SetActive(true);
		weaponBtn.SetActive(false);
		armBtn.SetActive(false);
		itemBtn.GetComponent<UIButton>().normalSprite = "未选中按钮";
		equipBtn.GetComponent<UIButton>().normalSprite = "选中按钮";
		CleanGrid();
		foreach (UIItemBlock ub in itemBlocks) {
			if(ub.itemConfig == null)
				continue;
			if(ub.itemConfig == itemBlock.itemConfig
			   || ub.itemConfig == subItem1.itemConfig
			   || ub.itemConfig == subItem2.itemConfig
			   || ub.itemConfig == subItem3.itemConfig
			   || ub.itemConfig == subItem4.itemConfig
			   || ub.itemConfig == subItem5.itemConfig)
				continue;
			// The combined equipment list shows both UPGRADE and LEVELUP entries.
			if(ub.itemConfig.type == ItemType.UPGRADE || ub.itemConfig.type == ItemType.LEVELUP) {
				ub.gameObject.SetActive(true);
			}
		}
		grid.Reposition();
	}

	public void ShowItemList() {
		listType = 2;
		equipBtn.SetActive(true);
		itemBtn.SetActive(true);
		equipBtn.GetComponent<UIButton>().normalSprite = "未选中按钮";
		itemBtn.GetComponent<UIButton>().normalSprite = "选中按钮";
		weaponBtn.SetActive(false);
		armBtn.SetActive(false);
		CleanGrid();
		foreach (UIItemBlock ub in itemBlocks) {
			if(ub.itemConfig == null)
				continue;
			if(ub.itemConfig == itemBlock.itemConfig
			   || ub.itemConfig == subItem1.itemConfig
			   || ub.itemConfig == subItem2.itemConfig
			   || ub.itemConfig == subItem3.itemConfig
			   || ub.itemConfig == subItem4.itemConfig
			   || ub.itemConfig == subItem5.itemConfig)
				continue;
			// Everything that is not UPGRADE, LEVELUP or type 6 counts as an item here.
			if(ub.itemConfig.type != ItemType.UPGRADE && ub.itemConfig.type != ItemType.LEVELUP && ub.itemConfig.type != 6) {
				ub.gameObject.SetActive(true);
			}
		}
		grid.Reposition();
	}

	private int ItemCompareUP(Transform left, Transform right) {
		UIItemBlock block_left = left.gameObject.GetComponent<UIItemBlock>();
		UIItemBlock block_right = right.gameObject.GetComponent<UIItemBlock>();
		ItemConfig itemLeft = block_left.itemConfig;
		ItemConfig itemRight = block_right.itemConfig;
		return Utils.SortUp(itemLeft, itemRight);
	}

	/// <summary>
	/// Requires a main item and at least one material. The main item is sent as its bag index, or
	/// as -1 or -2 when its id matches the equipped weapon or armor. Otherwise no request is sent.
	/// Bag membership is checked first, so a bagged item wins over an id match.
	/// </summary>
	public void LevelUp() {
		if(itemBlock.itemConfig == null)
			return;
		if(subItem1.itemConfig == null 
		   && subItem2.itemConfig == null
		   && subItem3.itemConfig == null
		   && subItem4.itemConfig == null
		   && subItem5.itemConfig == null)
			return;
		WWWForm form = new WWWForm();
		if(Gamer.bag.Contains(itemBlock.itemConfig)) {
			form.AddField("item1", Gamer.bag.IndexOf(itemBlock.itemConfig));
		}  else if(itemBlock.itemConfig.id == Gamer.weapon.id) {
			form.AddField("item1", -1);
		} else if(Gamer.armor != null && itemBlock.itemConfig.id == Gamer.armor.id) {
			form.AddField("item1", -2);
		} else {
			return;
		}
		// Materials go out as item2 to item6 by bag index, and empty slots are left out of the
		// form.
		if(subItem1.itemConfig != null) {
			form.AddField("item2", Gamer.bag.IndexOf(subItem1.itemConfig));
		}
		if(subItem2.itemConfig != null) {
			form.AddField("item3", Gamer.bag.IndexOf(subItem2.itemConfig));
		}
		if(subItem3.itemConfig != null) {
			form.AddField("item4", Gamer.bag.IndexOf(subItem3.itemConfig));
		}
		if(subItem4.itemConfig != null) {
			form.AddField("item5", Gamer.bag.IndexOf(subItem4.itemConfig));
		}
		if(subItem5.itemConfig != null) {
			form.AddField("item6", Gamer.bag.IndexOf(subItem5.itemConfig));
		}
		Net.Send("EquipLevelUp", form, OnResponse);
	}

	/// <summary>
	/// Any code other than 0 leaves the slots and grid as they were.
	/// </summary>
	private void OnResponse(object data, int code) {
		if(code == 0) {
			subItem1.itemConfig = null;
			subItem2.itemConfig = null;
			subItem3.itemConfig = null;
			subItem4.itemConfig = null;
			subItem5.itemConfig = null;
			foreach (UIItemBlock item in itemBlocks) {
				item.itemConfig = null;
			}
			for(int i = 0; i < Gamer.bag.Count; i++) {
				ItemConfig itemConfig = Gamer.bag[i] as ItemConfig;
				// Indexes the pool directly without creating entries, so it assumes the pool
				// already has one for every bag position. The main slot is kept, so Refresh
				// recomputes from whatever that config object now holds.
				UIItemBlock itemBlock = itemBlocks[i] as UIItemBlock;
				itemBlock.index = i;
				itemBlock.itemConfig = itemConfig;
			}		
			grid.Reposition();
			ShowItemList();
			Refresh();
			PlayLevelUpEffect();
		}
	}

	void PlayLevelUpEffect() {
		levelUpEffect.gameObject.SetActive(true);
		TweenPosition tp = levelUpEffect.GetComponent<TweenPosition>();
		tp.ResetToBeginning();
		tp.PlayForward();
		// The effect is hidden by name after 1.2 s, so renaming HideEffect breaks it.
		Invoke("HideEffect", 1.2f);
	}

	void HideEffect() {
		levelUpEffect.gameObject.SetActive(false);
	}

	/// <summary>
	/// Entry and exit fade through the TweenAlpha on this same object, played forward and then
	/// reversed.
	/// </summary>
	public override void EnterTransition ()
	{
		GetComponent<TweenAlpha>().PlayForward();
	}

	public override void ExitTransition ()
	{
		GetComponent<TweenAlpha>().PlayReverse();
	}
}
