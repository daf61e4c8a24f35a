/*
 * Team and equipment screen. Each time it is enabled, Refresh reads the player's weapon, armor,
 * level and up to four team companions from Gamer and fills the blocks and stat labels. Clicking a
 * companion slot records which of the four slots was chosen and opens the companion picker. The
 * equip panel and picker are moved beside this panel in Start.
 */
using UnityEngine;


public class UIChangeItem : UI {
	public UIItemBlock weaponBlock;
	public UIItemBlock armorBlock;
	
	public UILabel hpLabel;
	public UILabel atkLabel;
	public UILabel defLabel;
	public GameObject ui;
	public UI equipUI;
	public UIBaobaoSelect baobaoListUi;

	public UIBaobaoBlock baobaoBlock1;
	public UIBaobaoBlock baobaoBlock2;
	public UIBaobaoBlock baobaoBlock3;
	public UIBaobaoBlock baobaoBlock4;
	
	public UILabel baobaoAtk1;
	public UILabel baobaoAtk2;
	public UILabel baobaoAtk3;
	public UILabel baobaoAtk4;
	
	public UILabel baobaoHp1;
	public UILabel baobaoHp2;
	public UILabel baobaoHp3;
	public UILabel baobaoHp4;
	public UILabel skillDesc;
	
	/// <summary>
	/// Team slot 0-3 last clicked, passed to the picker.
	/// </summary>
	private int selectBaobaoIndex;

	void Start () {
		UIEventListener.Get(baobaoBlock1.gameObject).onClick += ShowBaobaoList;
		UIEventListener.Get(baobaoBlock2.gameObject).onClick += ShowBaobaoList;
		UIEventListener.Get(baobaoBlock3.gameObject).onClick += ShowBaobaoList;
		UIEventListener.Get(baobaoBlock4.gameObject).onClick += ShowBaobaoList;
		// Moving both panels to this panel's parent makes them siblings. Deactivating this panel
		// then no longer deactivates them.
		equipUI.transform.parent = transform.parent;
		baobaoListUi.transform.parent = transform.parent;
	}
	
	void Update () {
	}
	
	
	
	void OnEnable() {
		Refresh();
	}

	void Refresh() {
		
		ItemConfig weaponItemConfig = Gamer.weapon;
		ItemConfig armorItemConfig = Gamer.armor;
		

		weaponBlock.itemConfig = weaponItemConfig;
		armorBlock.itemConfig = armorItemConfig;
		// The skill text comes from the weapon's skill. A skill with no config clears the
		// description.
		SkillConfig skillConfig =  Config.GetInstance().GetSkillConfig(weaponItemConfig.skill);
		if (skillConfig != null)
			skillDesc.text = skillConfig.desc;
		else {
			skillDesc.text = string.Empty;
		}

		// Slots are cleared first, so a slot with no companion at that team index stays empty.
		baobaoBlock1.baobaoInfo = null;
		baobaoBlock2.baobaoInfo = null;
		baobaoBlock3.baobaoInfo = null;
		baobaoBlock4.baobaoInfo = null;
		//更改最后英雄和装备信息
		weaponBlock.itemConfig = Gamer.weapon;
		armorBlock.itemConfig = Gamer.armor;
		Attribute totalAttribute = new Attribute();
		// Base hero stats for the current level. The atk and def labels show these values.
		HeroAttributeConfig heroAttributeConfig = Config.GetInstance().GetHeroAttributeConfig(Gamer.levelConfig.level);
		//加入人的数据
		totalAttribute.maxHp = heroAttributeConfig.hp;
		totalAttribute.atk = heroAttributeConfig.atk;
		totalAttribute.def = heroAttributeConfig.def;
		//加入装备的数据
		totalAttribute.atk_equip = Gamer.weapon.atk;
		totalAttribute.def_equip = Gamer.weapon.def;
		if (Gamer.armor != null) {
			totalAttribute.atk_equip += Gamer.armor.atk;
			totalAttribute.def_equip += Gamer.armor.def;
		}
		totalAttribute.level = Gamer.levelConfig.level;
		atkLabel.text = totalAttribute.atk.ToString();
		defLabel.text = totalAttribute.def.ToString();
		
		baobaoHp1.gameObject.SetActive(false);
		baobaoHp2.gameObject.SetActive(false);
		baobaoHp3.gameObject.SetActive(false);
		baobaoHp4.gameObject.SetActive(false);
		
		baobaoAtk1.gameObject.SetActive(false);
		baobaoAtk2.gameObject.SetActive(false);
		baobaoAtk3.gameObject.SetActive(false);
		baobaoAtk4.gameObject.SetActive(false);
		float hp = 0f;
		// Only team indices 0-3 are placed. Companions with any other index are skipped. Each
		// placed companion's max hp is added to hp.
		foreach (BaoBaoInfo baobao in Gamer.baobaos) {
			switch (baobao.teamIndex) {
				case 0:
				baobaoHp1.gameObject.SetActive(true);
				baobaoAtk1.gameObject.SetActive(true);
				baobaoBlock1.baobaoInfo = baobao;
				float hp1 = Config.GetInstance().GetCharacterConfig(baobao.charId,baobao.level).maxHp;
				baobaoAtk1.text = Config.GetInstance().GetCharacterConfig(baobao.charId,baobao.level).atk.ToString();
				baobaoHp1.text = hp1.ToString();
				hp += hp1;
				break;
				
				case 1:
				baobaoHp2.gameObject.SetActive(true);
				baobaoAtk2.gameObject.SetActive(true);
				baobaoBlock2.baobaoInfo = baobao;
				float hp2 = Config.GetInstance().GetCharacterConfig(baobao.charId,baobao.level).maxHp;
				baobaoAtk2.text = Config.GetInstance().GetCharacterConfig(baobao.charId,baobao.level).atk.ToString();
				baobaoHp2.text = hp2.ToString();
				hp += hp2;
				break;
				
				case 2:
				baobaoHp3.gameObject.SetActive(true);
				baobaoAtk3.gameObject.SetActive(true);
				baobaoBlock3.baobaoInfo = baobao;
				float hp3 = Config.GetInstance().GetCharacterConfig(baobao.charId,baobao.level).maxHp;
				baobaoAtk3.text = Config.GetInstance().GetCharacterConfig(baobao.charId,baobao.level).atk.ToString();
				baobaoHp3.text = hp3.ToString();
				hp += hp3;
				break;
				
				case 3:
				baobaoHp4.gameObject.SetActive(true);
				baobaoAtk4.gameObject.SetActive(true);
				baobaoBlock4.baobaoInfo = baobao;
				float hp4 = Config.GetInstance().GetCharacterConfig(baobao.charId,baobao.level).maxHp;
				baobaoAtk4.text = Config.GetInstance().GetCharacterConfig(baobao.charId,baobao.level).atk.ToString();
				baobaoHp4.text = hp4.ToString();
				hp += hp4;
				break;
			} 
		}

		// Total hp is the hero's base hp plus the team's hp. For example, 500 plus companions of
		// 120 and 80 shows 700.
		hpLabel.text = (hp+totalAttribute.maxHp).ToString();
	}
	
	void OnDisable() {	
	}
	

	/// <summary>
	/// If go matches none of the four blocks, the previous slot index is kept.
	/// </summary>
	public void ShowBaobaoList(GameObject go) {

		if (go == baobaoBlock1.gameObject) {
			selectBaobaoIndex = 0;
		}
		else if (go == baobaoBlock2.gameObject) {
			selectBaobaoIndex = 1;	
		}
		else if (go == baobaoBlock3.gameObject) {
			selectBaobaoIndex = 2;	
		}
		else if (go == baobaoBlock4.gameObject) {
			selectBaobaoIndex = 3;	
		}
	
		baobaoListUi.selectBaobaoIndex = selectBaobaoIndex;
		baobaoListUi.ShowBaobaoList();
	}
	
	public override void EnterTransition() {
		GetComponent<TweenAlpha>().PlayForward();
	}

	public override void ExitTransition() {
		GetComponent<TweenAlpha>().PlayReverse();
	}
	
}
