/*
 * Shows the upgrade screen for one equipment item. SetUpgradeConfig looks up the item's upgrade
 * recipe and fills a before/after comparison of the item and its upgraded form. It also lists up
 * to five required materials, with owned counts tallied from the bag. The item is kept in a field
 * so that Upgrade, called later, can tell the server which slot to upgrade; SetUpgradeConfig must
 * therefore run first. A successful reply plays the upgrade effect with the blocks
 * SetUpgradeConfig filled, and clicking a material slot opens a popup about that material.
 */
using UnityEngine;
using System.Collections;

public class UIEquipUpgrade : UI
{
	/// <summary>
	/// Material slots for the recipe's item1 to item5; each slot is hidden when its required count
	/// is not above zero.
	/// </summary>
	public UIItemBlock subItem1;
	public UIItemBlock subItem2;
	public UIItemBlock subItem3;
	public UIItemBlock subItem4;
	public UIItemBlock subItem5;
	/// <summary>
	/// Owned counts of each material, drawn red when below the matching needNum value.
	/// </summary>
	public UILabel num1;
	public UILabel num2;
	public UILabel num3;
	public UILabel num4;
	public UILabel num5;
	public UILabel needNum1;
	public UILabel needNum2;
	public UILabel needNum3;
	public UILabel needNum4;
	public UILabel needNum5;
	/// <summary>
	/// The left block shows the current item and the right block the upgraded result; OnResponse
	/// reuses both for the effect.
	/// </summary>
	public UIItemBlock itemblock1;
	public UIItemBlock itemblock2;
	public UILabel name1;
	public UILabel name2;
	public UILabel atkLabel1;
	public UILabel atkLabel2;
	public UILabel defLabel1;
	public UILabel defLabel2;
	public UILabel critLabel1;
	public UILabel critLabel2;
	/// <summary>
	/// Rows of combo skill conditions for the current and the upgraded item; rows past a config's
	/// condition count have their parent hidden.
	/// </summary>
	public GameObject[] comboConditions1;
	public GameObject[] comboConditions2;
	public UILabel costLabel;
	/// <summary>
	/// Set by SetUpgradeConfig and read by Upgrade to pick the orgIndex sent to the server.
	/// </summary>
	private ItemConfig orgItemConfig;
	public UILabel notEnoughLevelLabel;
	public GameObject itemFromUi_pre;
	public EquipUpgradeEffect upgradeEffect;
	void Start ()
	{
		// All five material slots share one handler, which reads the item from whichever block was
		// clicked.
		UIEventListener.Get(subItem1.gameObject).onClick += PopupFromList;
		UIEventListener.Get(subItem2.gameObject).onClick += PopupFromList;
		UIEventListener.Get(subItem3.gameObject).onClick += PopupFromList;
		UIEventListener.Get(subItem4.gameObject).onClick += PopupFromList;
		UIEventListener.Get(subItem5.gameObject).onClick += PopupFromList;
	}
	
	// Update is called once per frame
	void Update ()
	{

	}
	//显示升级信息
	public void SetUpgradeConfig(ItemConfig orgItemConfig)
	{
		this.orgItemConfig = orgItemConfig;
		// The label shows while the item's level is below its max level and hides once it reaches
		// it.
		if(orgItemConfig.level<orgItemConfig.maxLevel)
		{
			notEnoughLevelLabel.gameObject.SetActive(true);
		}else{
			notEnoughLevelLabel.gameObject.SetActive(false);
		}
		

		//升级配置
		EquipUpgradeConfig config = Config.GetInstance().GetUpgradeConfig(orgItemConfig.id);

		//新配置
		ItemConfig newItemConfig = Config.GetInstance().GetItemConfig(config.id, 1);
		//左边的方框
		itemblock1.itemConfig = orgItemConfig;
		//右边的方框
		itemblock2.itemConfig = newItemConfig;
		//名字
		name1.text = orgItemConfig.name;
		// The upgraded item is looked up at level 1, by the id given in the recipe.
		name2.text = newItemConfig.name;

		//属性
		//武器
		if(orgItemConfig.type == ItemType.UPGRADE)
		{
			// Items of type UPGRADE show attack and crit rows and hide defence; every other type
			// shows only defence.
			defLabel1.transform.parent.gameObject.SetActive(false);
			defLabel2.transform.parent.gameObject.SetActive(false);
			atkLabel1.transform.parent.gameObject.SetActive(true);
			atkLabel2.transform.parent.gameObject.SetActive(true);
			critLabel1.transform.parent.gameObject.SetActive(true);
			critLabel2.transform.parent.gameObject.SetActive(true);
			// Crit is shown divided by 100 as a percentage, e.g. a crit of 500 reads "5%".
			critLabel1.text = (orgItemConfig.crit/100)+"%";
			critLabel2.text = (newItemConfig.crit/100)+"%";
			atkLabel1.text = orgItemConfig.atk.ToString();
			atkLabel2.text = newItemConfig.atk.ToString();
		}
		//防具
		else
		{
			defLabel1.transform.parent.gameObject.SetActive(true);
			defLabel2.transform.parent.gameObject.SetActive(true);
			atkLabel1.transform.parent.gameObject.SetActive(false);
			atkLabel2.transform.parent.gameObject.SetActive(false);
			critLabel1.transform.parent.gameObject.SetActive(false);
			critLabel2.transform.parent.gameObject.SetActive(false);
			defLabel1.text = orgItemConfig.def.ToString();
			defLabel2.text = newItemConfig.def.ToString();
		}


		//连击技能条件
		for(int i=0;i<comboConditions1.Length;i++)
		{
			// Slots past the end of the condition array hide their parent row; a filled slot
			// re-activates itself and its parent.
			if(orgItemConfig.combo_skill_condition.Length > i)
			{
				comboConditions1[i].SetActive(true);
				comboConditions1[i].transform.parent.gameObject.SetActive(true);
				comboConditions1[i].GetComponent<UILabel>().text = orgItemConfig.combo_skill_condition[i].ToString();
			}else{
				comboConditions1[i].transform.parent.gameObject.SetActive(false);
			}
		}
		// Same fill as above, for the upgraded item's conditions.
		for(int i=0;i<comboConditions2.Length;i++)
		{
			if(newItemConfig.combo_skill_condition.Length > i)
			{
				comboConditions2[i].SetActive(true);
				comboConditions2[i].transform.parent.gameObject.SetActive(true);
				comboConditions2[i].GetComponent<UILabel>().text = newItemConfig.combo_skill_condition[i].ToString();
			}else{
				comboConditions2[i].transform.parent.gameObject.SetActive(false);
			}
		}
		
		// Material configs are looked up at level 1, the same as the upgraded item.
		subItem1.itemConfig = Config.GetInstance().GetItemConfig(config.item1, 1);
		subItem2.itemConfig = Config.GetInstance().GetItemConfig(config.item2, 1);
		subItem3.itemConfig = Config.GetInstance().GetItemConfig(config.item3, 1);
		subItem4.itemConfig = Config.GetInstance().GetItemConfig(config.item4, 1);
		subItem5.itemConfig = Config.GetInstance().GetItemConfig(config.item5, 1);

		// Counts bag entries per item id, e.g. a bag holding ids 3, 3 and 7 yields {3: 2, 7: 1}.
		Hashtable itemhash = new Hashtable();
		foreach(ItemConfig ic in Gamer.bag)
		{
			if(!itemhash.ContainsKey(ic.id))
			{
				itemhash.Add(ic.id, 1);
			}else{
				itemhash[ic.id] = (int)itemhash[ic.id] + 1;
			}
		}
		// A Hashtable indexer returns null for a missing key, so a material absent from the bag
		// counts as 0.
		int num_1 = itemhash[config.item1]==null?0:(int)itemhash[config.item1];
		int num_2 = itemhash[config.item2]==null?0:(int)itemhash[config.item2];
		int num_3 = itemhash[config.item3]==null?0:(int)itemhash[config.item3];
		int num_4 = itemhash[config.item4]==null?0:(int)itemhash[config.item4];
		int num_5 = itemhash[config.item5]==null?0:(int)itemhash[config.item5];

		//数量
		needNum1.text = config.num1.ToString();
		needNum2.text = config.num2.ToString();
		needNum3.text = config.num3.ToString();
		needNum4.text = config.num4.ToString();
		needNum5.text = config.num5.ToString();
		num1.text = num_1.ToString();
		num2.text = num_2.ToString();
		num3.text = num_3.ToString();
		num4.text = num_4.ToString();
		num5.text = num_5.ToString();


		//不同物品的显示隐藏
		if(config.num1>0)
		{
			subItem1.gameObject.SetActive(true);
		}else{
			subItem1.gameObject.SetActive(false);
		}
		if(config.num2>0)
		{
			subItem2.gameObject.SetActive(true);
		}else{
			subItem2.gameObject.SetActive(false);
		}
		if(config.num3>0)
		{
			subItem3.gameObject.SetActive(true);
		}else{
			subItem3.gameObject.SetActive(false);
		}
		if(config.num4>0)
		{
			subItem4.gameObject.SetActive(true);
		}else{
			subItem4.gameObject.SetActive(false);
		}
		if(config.num5>0)
		{
			subItem5.gameObject.SetActive(true);
		}else{
			subItem5.gameObject.SetActive(false);
		}

		// An owned count below the required count turns red; an equal or greater count stays
		// white.
		if(num_1<config.num1)
		{
			num1.color=Color.red;
		}else{
			num1.color=Color.white;
		}
		if(num_2<config.num2)
		{
			num2.color=Color.red;
		}else{
			num2.color=Color.white;
		}
		if(num_3<config.num3)
		{
			num3.color=Color.red;
		}else{
			num3.color=Color.white;
		}
		if(num_4<config.num4)
		{
			num4.color=Color.red;
		}else{
			num4.color=Color.white;
		}
		if(num_5<config.num5)
		{
			num5.color=Color.red;
		}else{
			num5.color=Color.white;
		}
		// The cost is the item's star count times 10000, e.g. 3 stars shows 30000.
		costLabel.text = (orgItemConfig.star*10000).ToString();
	}
	//升级
	public void Upgrade()
	{
		WWWForm  form = new WWWForm();
		// An equipped weapon is sent as -1 and equipped armor as -2; anything else is sent as its
		// position in the bag.
		if(orgItemConfig == Gamer.weapon)
		{
			form.AddField("orgIndex", -1);
		}else if(orgItemConfig == Gamer.armor)
		{
			form.AddField("orgIndex", -2);
		}else{
			form.AddField("orgIndex", Gamer.bag.IndexOf(orgItemConfig));
		}
		Net.Send("EquipUpgrade", form, OnResponse);
	}
	/// <summary>
	/// 装备升级的回调
	/// 1.播放特效
	/// </summary>
	private void OnResponse (object data, int code)
	{
		// Only a zero code plays the effect, and other codes leave the screen as it is. The result
		// block takes the upgraded config from the right block, and the effect receives the
		// current item and all five material slots.
		if(code == 0)
		{
			upgradeEffect.gameObject.SetActive(true);
			upgradeEffect.resultBlock.itemConfig = itemblock2.itemConfig;
			upgradeEffect.Play(itemblock1.gameObject
			                   ,subItem1.gameObject
			                   ,subItem2.gameObject
			                   ,subItem3.gameObject
			                   ,subItem4.gameObject
			                   ,subItem5.gameObject);
		}
		
	}


	public override void EnterTransition ()
	{
		GetComponent<TweenAlpha>().PlayForward();
	}
	public override void ExitTransition ()
	{
		GetComponent<TweenAlpha>().PlayReverse();
	}
	private void PopupFromList(GameObject go)
	{
		// The clicked block's item is read before go is reused for the new popup instance.
		ItemConfig ic = go.GetComponent<UIItemBlock>().itemConfig;
		go = Instantiate(itemFromUi_pre) as GameObject;
		// The popup is parented under the UI camera at unit scale and shown for the item's id.
		go.transform.parent = UICamera.mainCamera.transform;
		go.transform.localScale = Vector3.one;
		go.GetComponent<UIItemFrom>().ShowItemFrom(ic.id);
	}
}
