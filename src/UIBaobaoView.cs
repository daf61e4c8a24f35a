/*
 * Shows one pet's detail card. Show fills name, level, attack, HP and an experience bar from the
 * pet's current level, then draws its skill range. switchRange runs on a repeating timer started
 * by Show: it redraws the skill range and steps through the pet's combo ranges one per tick, so
 * each variant is shown in turn. Both methods share baobaoInfo and index.
 */
using UnityEngine;
using System.Collections;

public class UIBaobaoView : UI {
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
	/// <summary>
	/// Position in combo_skill_range for the next switchRange call; Show resets it to 0.
	/// </summary>
	int index;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Show(BaoBaoInfo baobaoInfo) {
        this.baobaoInfo = baobaoInfo;
        baobaoBlock.baobaoInfo = baobaoInfo;
        Attribute attribute = Config.GetInstance().GetCharacterConfig(baobaoInfo.charId,baobaoInfo.level);
		levelLabel.text = baobaoInfo.level.ToString();
		nameLabel.text = attribute.name;
		atkLabel.text = attribute.atk.ToString();
		hpLabel.text = attribute.maxHp.ToString();
		ItemConfig itemConfig = Config.GetInstance().GetItemConfigByBoabaoId(baobaoInfo.charId);
		// GetItemExp gives a threshold per level and star. With thresholds of 100 for this level
		// and 200 for the next, and exp of 150, remainExp is 50 and nowNeedExp is 100. The bar
		// then gets (150 - 100) / 100 * 139 = 69 pixels.
		int remainExp = Config.GetInstance().GetItemExp(baobaoInfo.level + 1, itemConfig.star) - baobaoInfo.exp;
		int nowNeedExp = Config.GetInstance().GetItemExp(baobaoInfo.level + 1, itemConfig.star) - Config.GetInstance().GetItemExp(baobaoInfo.level, itemConfig.star);
		remainExpLabel.text = "剩余" + remainExp + "经验值升级";
		expBar.width = (int)((float)(baobaoInfo.exp - Config.GetInstance().GetItemExp(baobaoInfo.level, itemConfig.star)) / (nowNeedExp) * 139);
		// A skill id of 0 or less means no skill, so the description is cleared and the range
		// hidden.
		if (attribute.skill > 0) {
			SkillConfig skill = Config.GetInstance().GetSkillConfig(attribute.skill);
			// GetSkillConfig hands out a copy, so switchRange reads the pet's own range.
			skill.range = attribute.skill_range;
			skillDescLabel.text = skill.desc;
			ArrayList range1 = AttRange.GetRangeByAttType(skill.attack_type, skill.range, 1, new Point(3, 4), MoveDirection.UP);
			skillRange.isSwitch = true;
			skillRange.ShowUIRanges(range1);
			skillRange.gameObject.SetActive(true);
			SkillConfig comboSkill = Config.GetInstance().GetSkillConfig(attribute.combo_skill);
			// A missing combo skill config leaves its description empty.
			comboSkillDescLabel.text = comboSkill != null ? comboSkill.desc : string.Empty;

            for (int i = 0; i < comboConditions.Length; i++) {
                if (attribute.combo_skill_condition.Length > i) {
                    comboConditions[i].SetActive(true);
                    comboConditions[i].GetComponent<UILabel>().text = attribute.combo_skill_condition[i].ToString();
                } else {
                    comboConditions[i].SetActive(false);
                }
            }
		} else {
			skillDescLabel.text = string.Empty;
			skillRange.gameObject.SetActive(false);
		}
		// Cancelling first keeps a single timer alive when Show is called again for another pet.
		CancelInvoke("switchRange");
		index = 0;
		switchRange();
		// switchRange runs now, again after 0.5 s, then every 3 s.
		InvokeRepeating("switchRange", 0.5f, 3);
	}

	void switchRange() {
        // Reads the level-1 config, not the pet's current level.
        Attribute attribute = Config.GetInstance().GetCharacterConfig(baobaoInfo.charId, 1);
		if (attribute.skill > 0) {
			SkillConfig skill = Config.GetInstance().GetSkillConfig(attribute.skill);
			ArrayList range1 = AttRange.GetRangeByAttType(skill.attack_type, attribute.skill_range, 1, new Point(3, 4), MoveDirection.UP);
			skillRange.isSwitch = true;
			skillRange.ShowUIRanges(range1);
		}
		if (attribute.combo_skill > 0) {
			SkillConfig comboSkill = Config.GetInstance().GetSkillConfig(attribute.combo_skill);
			// Draws the range at index, then advances and wraps. With three ranges the ticks show
			// 0, 1, 2, 0 and so on.
			ArrayList range2 = AttRange.GetRangeByAttType(comboSkill.attack_type, attribute.combo_skill_range[index], 1, new Point(3, 4), MoveDirection.UP);
            comboSkillRange.ShowUIRanges(range2);
			comboSkillRange.isSwitch = true;
			comboSkillRange.gameObject.SetActive(true);
			index ++;
			if (index >= attribute.combo_skill_range.Length) {
				index = 0;
			}
		} else {
			comboSkillRange.gameObject.SetActive(false);
		}
	}

	public override void EnterTransition() {
		GetComponent<TweenAlpha> ().PlayForward ();
	}
	
	public override void ExitTransition() {
		GetComponent<TweenAlpha> ().PlayReverse ();
	}
}
