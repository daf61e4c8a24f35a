/*
 * Popup that shows one baobao's stats, experience progress, skill description, skill and combo
 * ranges, and combo conditions. Show fills everything from config for the current level, then
 * starts switchRange repeating every 3 s after 0.4 s, cycling through the combo skill's range
 * list. Close re-enables the collider of the GameObject that opened it and destroys the popup.
 */
using UnityEngine;
using System.Collections;

public class UIBaobaoDetail : MonoBehaviour {
	public UIBaobaoBlock baobaoBlock;
	public UILabel nameLabel;
	public UILabel levelLabel;
	public UILabel atkLabel;
	public UILabel hpLabel;
	public UISprite expBar;
	public UILabel remainExpLabel;
	public UILabel skillDescLabel;
	public UILabel comboSkillDescLabel;
	public UISkillRangeBlock comboSkillRange;
	public UISkillRangeBlock skillRange;

	BaoBaoInfo baobaoInfo;

	public GameObject[] comboConditions;

	public GameObject targetGameObject;

	void Start () {
	
	}
	
	void Update () {
	}

	int index;
	public void Show(BaoBaoInfo baobaoInfo, GameObject go = null) {
		if (go != null) {
			 targetGameObject = go;
			// The opening GameObject's collider stays off until Close, so it cannot open a second
			// popup.
			targetGameObject.collider.enabled = false;
		}
		this.baobaoInfo = baobaoInfo;
		baobaoBlock.baobaoInfo = baobaoInfo;

		Attribute attr = Config.GetInstance().GetCharacterConfig(baobaoInfo.charId,baobaoInfo.level);
		levelLabel.text = baobaoInfo.level.ToString();
		nameLabel.text = attr.name;
		atkLabel.text = attr.atk.ToString();
		hpLabel.text = attr.maxHp.ToString();

		ItemConfig config = Config.GetInstance().GetItemConfigByBoabaoId(baobaoInfo.charId); 
		// Progress inside the current level. For example, min 100, max 200 and exp 150 give 50/100
		// of 139 px, which is 69 px, and the label shows 50 left.
		int maxExp = Config.GetInstance().GetItemExp(baobaoInfo.level+1,config.star);
		int minExp = Config.GetInstance().GetItemExp(baobaoInfo.level,config.star);
		remainExpLabel.text = "剩余"+(maxExp-baobaoInfo.exp)+"经验值升级";

		expBar.width = (int)((baobaoInfo.exp - minExp) / (float)(maxExp - minExp) * 139);

		if (attr.skill > 0) {

			SkillConfig skillConfig = Config.GetInstance().GetSkillConfig(attr.skill);
			// Writes the attribute's range into the SkillConfig object returned by Config.
			skillConfig.range = attr.skill_range;
			skillDescLabel.text = skillConfig.desc;
			// Ranges are computed around grid point (3,4) facing UP, which serves as the preview
			// origin.
			ArrayList skillRanges = AttRange.GetRangeByAttType(skillConfig.attack_type,skillConfig.range,1,new Point(3,4),MoveDirection.UP);
			skillRange.isSwitch = true;
			skillRange.ShowUIRanges(skillRanges);
			skillRange.gameObject.SetActive(true);

			SkillConfig comboSkillConfig = Config.GetInstance().GetSkillConfig(attr.combo_skill);
			comboSkillDescLabel.text = comboSkillConfig != null ? comboSkillConfig.desc : string.Empty; 
			for (int i=0;i<comboConditions.Length;i++) {
				// Condition slot i shows the i-th combo condition value when there is one, and is
				// hidden otherwise.
				if (attr.combo_skill_condition.Length > i) {
					comboConditions[i].SetActive(true);
					comboConditions[i].GetComponent<UILabel>().text = attr.combo_skill_condition[i].ToString();
				} else {
					comboConditions[i].SetActive(false);
				}
			}


		} else {
			skillRange.gameObject.SetActive(false);
			skillDescLabel.text = string.Empty;
		}


		// CancelInvoke stops a cycle left from an earlier Show, and index restarts at the first
		// combo range.
		index = 0;
		switchRange();
		CancelInvoke();
		comboSkillRange.isSwitch = true;
		InvokeRepeating("switchRange",0.4f,3.0f);
	}

	void switchRange () {

		// The range preview uses the level-1 attributes, not the current level used in Show.
		Attribute attr = Config.GetInstance().GetCharacterConfig(baobaoInfo.charId,1);
		if (attr.skill > 0) {
			SkillConfig skillConfig = Config.GetInstance().GetSkillConfig(attr.skill);
			ArrayList skillRanges = AttRange.GetRangeByAttType(skillConfig.attack_type,attr.skill_range,1,new Point(3,4),MoveDirection.UP);
			skillRange.isSwitch = true;
			skillRange.ShowUIRanges(skillRanges);
		}
		if (attr.combo_skill > 0) {
			SkillConfig comboSkillConfig = Config.GetInstance().GetSkillConfig(attr.combo_skill);
			ArrayList comboSkillRanges = AttRange.GetRangeByAttType(comboSkillConfig.attack_type,attr.combo_skill_range[index],1,new Point(3,4),MoveDirection.UP);
			comboSkillRange.ShowUIRanges(comboSkillRanges);
			comboSkillRange.gameObject.SetActive(true);
			index ++;
			// Index wraps around the range list: a length of 3 cycles through 0, 1, 2, 0.
			if (index >= attr.combo_skill_range.Length) {
				index = 0;
			}
		} else {
			comboSkillRange.gameObject.SetActive(false);
		}
	}

	public void Close() {
		if (targetGameObject != null) {
			targetGameObject.collider.enabled = true;
		} 
		// The popup destroys itself; nothing else holds it.
		Destroy(gameObject);
	}
}
