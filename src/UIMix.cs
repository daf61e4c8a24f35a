/*
 * Shows the crafting screen for one MixConfig. SetMixConfig fills the result's stats, skill text
 * and range. It also fills up to five material slots, comparing each required count against the
 * bag and pricing any shortfall. For UPGRADE items, switchRange is repeated every 3 seconds and
 * steps through the combo skill's ranges, using index as its cursor. TryMix sends MixItem when
 * materials suffice and otherwise shows the prompt, whose paid option sends MixItem with an rmb
 * field. A successful reply plays the mix effect from the material slots into the result.
 */
using UnityEngine;
using System.Collections;

public class UIMix : UI {
	public UILabel nameLabel;
	public UIItemBlock itemBlock;
	public UILabel atkLabel;
	public UILabel critLabel;
	public UILabel defLabel;
	public UILabel levelLabel;
	public UILabel skillDescLabel;
	public GameObject[] comboConditions;
	public UILabel comboSkillDescLabel;
	
	/// <summary>
	/// skillRange shows the main skill's area. comboSkillRange is redrawn by switchRange and cycles
	/// through the combo ranges.
	/// </summary>
	public UISkillRangeBlock skillRange,comboSkillRange;

	public UIItemBlock subItem1,subItem2,subItem3,subItem4,subItem5;
	public UILabel numLabel1,numLabel2,numLabel3,numLabel4,numLabel5;
	public UILabel hasLabel1,hasLabel2,hasLabel3,hasLabel4,hasLabel5;
	/// <summary>
	/// Cursor into itemConfig.combo_skill_range. switchRange advances it, and it wraps to 0 at the
	/// end.
	/// </summary>
	int index;

	MixConfig mixConfig;
	public Color greenColor;
	public Color redColor;
	
	bool isItemEnough = true;
	public GameObject itemFromUi_pre;
	
	public GameObject infoBox,skillBox,comboSkillBox,subitemBox;
	public EquipMixEffect mixEffect;
	public UILabel buyItemNeenRmbLabel; 
	
	public GameObject prompt;
	
	void Start() {
		// Each material slot opens a popup showing where that item comes from.
		UIEventListener.Get(subItem1.gameObject).onClick += PopupFromList;
		UIEventListener.Get(subItem2.gameObject).onClick += PopupFromList;
		UIEventListener.Get(subItem3.gameObject).onClick += PopupFromList;
		UIEventListener.Get(subItem4.gameObject).onClick += PopupFromList;
		UIEventListener.Get(subItem5.gameObject).onClick += PopupFromList;
	}

	// Update is called once per frame
	void Update () {
	}

	void OnEnable(){
	}

	void OnDisable(){
	}
	
	public void SetMixConfig(MixConfig mixConfig){
		this.mixConfig = mixConfig;
		if( this.mixConfig == null){
			return;
		}
		ItemConfig itemConfig = Config.GetInstance().GetItemConfig(mixConfig.id,1);
		itemBlock.itemConfig = itemConfig;
		
		nameLabel.text = itemConfig.name;
		
		levelLabel.text = itemConfig.level + "/" + itemConfig.maxLevel;
		
		atkLabel.text = (itemConfig.atk).ToString();
		// crit is divided by 100 for display, e.g. 1250 becomes "12.5%".
		critLabel.text = (itemConfig.crit/100f).ToString() + "%";
		defLabel.text = itemConfig.def.ToString();
		
		// Both stat rows are hidden first. LEVELUP shows only def, UPGRADE shows only atk, and any
		// other type shows neither.
		atkLabel.transform.parent.gameObject.SetActive(false);
		defLabel.transform.parent.gameObject.SetActive(false);
		
		if(itemConfig.type == ItemType.LEVELUP){
			defLabel.transform.parent.gameObject.SetActive(true);
			infoBox.transform.localPosition = new Vector3(-257, 163, 0);
			subitemBox.transform.localPosition = new Vector3(-303,-25,0);
			skillBox.SetActive(false);
			comboSkillBox.SetActive(false);
		}else if(itemConfig.type == ItemType.UPGRADE){
			atkLabel.transform.parent.gameObject.SetActive(true);
		}
		
		subItem1.itemConfig = Config.GetInstance().GetItemConfig(mixConfig.item1,1);
		subItem2.itemConfig = Config.GetInstance().GetItemConfig(mixConfig.item2,1);
		subItem3.itemConfig = Config.GetInstance().GetItemConfig(mixConfig.item3,1);
		subItem4.itemConfig = Config.GetInstance().GetItemConfig(mixConfig.item4,1);
		subItem5.itemConfig = Config.GetInstance().GetItemConfig(mixConfig.item5,1);
		
		
		// Counts the bag by item id, e.g. ids 5, 5, 7 give {5:2, 7:1}.
		Hashtable ht = new Hashtable();
		
		foreach(ItemConfig ic in Gamer.bag){
			if(!ht.ContainsKey(ic.id)){
				ht.Add(ic.id,1);
			}else{
				ht[ic.id] = ((int)ht[ic.id]) + 1;
			}
			
		}
		
		// The Hashtable indexer returns null for a missing key, so a material not in the bag
		// counts as 0.
		int n1 = ht[mixConfig.item1] == null ? 0 : (int) ht[mixConfig.item1];
		int n2 = ht[mixConfig.item2] == null ? 0 : (int) ht[mixConfig.item2];
		int n3 = ht[mixConfig.item3] == null ? 0 : (int) ht[mixConfig.item3];
		int n4 = ht[mixConfig.item4] == null ? 0 : (int) ht[mixConfig.item4];
		int n5 = ht[mixConfig.item5] == null ? 0 : (int) ht[mixConfig.item5];
		
		numLabel1.text = mixConfig.num1.ToString();
		numLabel2.text = mixConfig.num2.ToString();
		numLabel3.text = mixConfig.num3.ToString();
		numLabel4.text = mixConfig.num4.ToString();
		numLabel5.text = mixConfig.num5.ToString();
		
		hasLabel1.text = n1.ToString();
		hasLabel2.text = n2.ToString();
		hasLabel3.text = n3.ToString();
		hasLabel4.text = n4.ToString();
		hasLabel5.text = n5.ToString();
		
		// A slot and its required count are shown only when the count is above 0. The hasLabel
		// values are set either way.
		if(mixConfig.num1 > 0){
			subItem1.gameObject.SetActive(true);
			numLabel1.gameObject.SetActive(true);
		}else{
			subItem1.gameObject.SetActive(false);
			numLabel1.gameObject.SetActive(false);
		}
		if(mixConfig.num2 > 0){
			subItem2.gameObject.SetActive(true);
			numLabel2.gameObject.SetActive(true);
		}else{
			subItem2.gameObject.SetActive(false);
			numLabel2.gameObject.SetActive(false);
		}
		if(mixConfig.num3 > 0){
			subItem3.gameObject.SetActive(true);
			numLabel3.gameObject.SetActive(true);
		}else{
			subItem3.gameObject.SetActive(false);
			numLabel3.gameObject.SetActive(false);
		}
		if(mixConfig.num4 > 0){
			subItem4.gameObject.SetActive(true);
			numLabel4.gameObject.SetActive(true);
		}else{
			subItem4.gameObject.SetActive(false);
			numLabel4.gameObject.SetActive(false);
		}
		if(mixConfig.num5 > 0){
			subItem5.gameObject.SetActive(true);
			numLabel5.gameObject.SetActive(true);
		}else{
			subItem5.gameObject.SetActive(false);
			numLabel5.gameObject.SetActive(false);
		}
		
		// Each short material adds its rmb price times the missing amount. For example, needing 3
		// at a price of 10 while holding 1 adds 10 × 2 = 20.
		int needMoney = 0;
		
		if(n1 < mixConfig.num1){
			numLabel1.color = redColor;
			needMoney += subItem1.itemConfig.rmb * (mixConfig.num1 - n1);
			isItemEnough = false;
		}else{
			numLabel1.color = greenColor;
		}
		if(n2 < mixConfig.num2){
			numLabel2.color = redColor;
			needMoney += subItem2.itemConfig.rmb * (mixConfig.num2 - n2);
			isItemEnough = false;
		}else{
			numLabel2.color = greenColor;
		}
		if(n3 < mixConfig.num3){
			numLabel3.color = redColor;
			needMoney += subItem3.itemConfig.rmb * (mixConfig.num3 - n3);
			isItemEnough = false;
		}else{
			numLabel3.color = greenColor;
		}
		if(n4 < mixConfig.num4){
			numLabel4.color = redColor;
			needMoney += subItem4.itemConfig.rmb * (mixConfig.num4 - n4);
			isItemEnough = false;
		}else{
			numLabel4.color = greenColor;
		}
		if(n5 < mixConfig.num5){
			numLabel5.color = redColor;
			needMoney += subItem5.itemConfig.rmb * (mixConfig.num5 - n5);
			isItemEnough = false;
		}else{
			numLabel5.color = greenColor;
		}
		buyItemNeenRmbLabel.text = needMoney.ToString();
		
		if(itemConfig.skill > 0){
			SkillConfig skillConfig = Config.GetInstance().GetSkillConfig(itemConfig.skill);
			skillDescLabel.text = skillConfig.desc;
			
			// GetSkillConfig hands out a copy, so switchRange reads the item's own range.
			skillConfig.range = itemConfig.skill_range;
			
			// The range is computed for point (3,4) facing UP. Both SetMixConfig and switchRange
			// use this same fixed point and direction.
			ArrayList skillRanges = AttRange.GetRangeByAttType(skillConfig.attack_type,skillConfig.range,1,new Point(3,4),MoveDirection.UP);
			skillRange.isSwitch = true;
			skillRange.ShowUIRanges(skillRanges);
			skillRange.gameObject.SetActive(true);
			
			SkillConfig comboSkillConfig = Config.GetInstance().GetSkillConfig(itemConfig.combo_skill);
			// A combo skill with no config shows an empty description instead of failing here.
			comboSkillDescLabel.text = comboSkillConfig != null ? comboSkillConfig.desc : string.Empty;
			
			// One label per condition entry, and spare labels are hidden. For example, 3 labels
			// with 2 conditions hide the third.
			for(int i = 0 ,l = comboConditions.Length ; i < l ; i++ ){
				if( itemConfig.combo_skill_condition.Length  > i ){
					comboConditions[i].SetActive(true);
					comboConditions[i].GetComponent<UILabel>().text = itemConfig.combo_skill_condition[i].ToString();
				}else{
					comboConditions[i].SetActive(false);
				}
			}
			
		}else{
			skillRange.gameObject.SetActive(false);
			skillDescLabel.text = string.Empty;
		}
		

		// Resetting index makes the combo cycle start at the first range for the new config.
		index = 0;
		if(itemConfig.type == ItemType.UPGRADE){
			switchRange();
			// CancelInvoke stops every pending Invoke on this behaviour, including an earlier
			// switchRange repeat, so only one cycle runs. After the immediate call above, the next
			// comes at 0.4 s and then every 3 s.
			CancelInvoke();
			InvokeRepeating("switchRange",0.4f,3);
		}
		
	}
	
	/// <summary>
	/// Reloads the item config from mixConfig each call, redraws the main skill range and shows the
	/// combo range at index. For example, with 3 combo ranges, successive calls use 0, 1, 2, 0.
	/// When there is no combo skill, the combo range block is hidden.
	/// </summary>
	void switchRange(){
		if(mixConfig == null) return;
		
		
		ItemConfig itemConfig = Config.GetInstance().GetItemConfig(mixConfig.id,1);
		if(itemConfig.skill > 0){
			SkillConfig skillConfig = Config.GetInstance().GetSkillConfig(itemConfig.skill);
			ArrayList skillRanges = AttRange.GetRangeByAttType(skillConfig.attack_type,itemConfig.skill_range,1,new Point(3,4),MoveDirection.UP);
			skillRange.isSwitch = true;
			skillRange.ShowUIRanges(skillRanges);
		}
		
		if(itemConfig.combo_skill > 0){
			SkillConfig comboSkillConfig = Config.GetInstance().GetSkillConfig(itemConfig.combo_skill);
			ArrayList comboSkillRanges = AttRange.GetRangeByAttType(comboSkillConfig.attack_type,itemConfig.combo_skill_range[index],1,new Point(3,4),MoveDirection.UP);
			comboSkillRange.isSwitch = true;
			comboSkillRange.ShowUIRanges(comboSkillRanges);
			comboSkillRange.gameObject.SetActive(true);
			
			index++;
			if(index >= itemConfig.combo_skill_range.Length){
				index = 0;
			}
		}else{
			comboSkillRange.gameObject.SetActive(false);
		}
	}
	
	// equip mix
	public void TryMix() {
		// Short of materials: the prompt offers the diamond price instead (TryMixUseRMB).
		if(!isItemEnough){
			prompt.SetActive(true);
			return;
		}
		WWWForm form = new WWWForm();
		form.AddField("id",mixConfig.id);
		
		Net.Send("MixItem",form,mixResponse);
		
	}
	
	void mixResponse(object data,int code)
	{
		// Any positive code leaves the screen unchanged. Code 0 or below plays the effect.
		if(code > 0 ) return;
		mixEffect.gameObject.SetActive(true);
		
		mixEffect.resultBlock.itemConfig =Config.GetInstance().GetItemConfig(mixConfig.id,1);
		// The effect is given the result block and all five slots, including ones hidden for an
		// unused material.
		mixEffect.Play(itemBlock.gameObject,subItem1.gameObject,subItem2.gameObject,subItem3.gameObject,subItem4.gameObject,subItem5.gameObject);
	}
	
	
	/// <summary>
	/// Closes the prompt and sends the same MixItem request with an added rmb field. The reply goes
	/// to the same handler as TryMix.
	/// </summary>
	public void TryMixUseRMB(){
		ClosePrompt();
		WWWForm form = new WWWForm();
		form.AddField("id",mixConfig.id);
		form.AddField("rmb",1);
		Net.Send("MixItem",form,mixResponse);
	}
	
	public override void EnterTransition()
	{
		// SetMixConfig has already started the cycle for type 2.
		if(!IsInvoking("switchRange")) InvokeRepeating ("switchRange", 0.5f, 3f);
		GetComponent<TweenAlpha>().PlayForward();
	}
	
	public override void ExitTransition()
	{
		
		// This also stops the switchRange cycle, which EnterTransition restarts.
		CancelInvoke();
		GetComponent<TweenAlpha>().PlayReverse();
	}
	
	
	/// <summary>
	/// The config is read from the clicked slot before go is reused for the new popup.
	/// </summary>
	void PopupFromList(GameObject go){
		ItemConfig itemConfig = go.GetComponent<UIItemBlock>().itemConfig;
		
		go = (GameObject) GameObject.Instantiate(itemFromUi_pre);
		go.transform.parent = UICamera.mainCamera.transform;
		go.transform.localScale = Vector3.one;
		go.GetComponent<UIItemFrom>().ShowItemFrom(itemConfig.id);
	}
	
	public void  ClosePrompt(){
		prompt.SetActive(false);
	}
}
