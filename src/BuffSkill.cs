/*
 * Applies a support skill to every role in the attackeds list. At the attacker's key frame it
 * spawns one effect on each target. Attacking then rolls the buff chance for each target and plays
 * the attacker's skill sound. AttackEnd watches the first effect to decide when the skill is over.
 */
using UnityEngine;
using System.Collections;

public class BuffSkill : Skill {
    private ArrayList skillObjects = new ArrayList();

    /// <summary>
    /// 增益技能
    /// </summary>
    public BuffSkill(Role attackOne, SkillConfig skillConfig){
        this.attackOne = attackOne;
        this.skillConfig = skillConfig;
        this.range = AttRange.GetRangeByAttType(skillConfig.attack_type,
                                                skillConfig.range,
                                                attackOne.GetAttribute().volume,
                                                attackOne.currentPoint,
                                                MoveDirection.UP);
    }

    /// <summary>
    /// 判断动作是否到了关键帧
    /// </summary>
    public override bool IsInAttIndex() {
        if(attackOne.IsInAttIndex()){
            foreach(Role r in attackeds) {
                // Effects are stored in skillObjects in target order, and AttackEnd inspects only
                // the first one.
                SkillObject skillObject = (GameObject.Instantiate(SkillObject_pre) as GameObject).GetComponent<SkillObject>();                
                skillObject.autoDestroy = true;
                skillObject.loop = 1;
                skillObject.res = skillConfig.res;
                skillObject.sound = skillConfig.sound2;
                skillObject.gameObject.transform.position = r.currentPoint.ToVector3();
                skillObjects.Add(skillObject);
            }            
            return true;
        }
        return false;
    }

    /// <summary>
    /// 开始进攻
    /// </summary>
    public override bool Attacking() {   
        for (int i = 0; i < attackeds.Count; i++) {
            Role attacked = attackeds[i] as Role;
            //攻击BUFF
            if(skillConfig.buff != 0 && skillConfig.buff_odds > Random.Range(0,10000)){
                BuffToActived(attackOne, attacked, 0);
            }
        }

        // The clip is looked up by the attacker's attribute id, and nothing plays if it fails to
        // load.
        attackOne.audio.clip = Resources.Load("Audio/Skill/A"+attackOne.GetAttribute().id) as AudioClip;
        if(attackOne.audio.clip != null) {
            attackOne.audio.Play();
        }
        
        return true;
    }

    /// <summary>
    /// 到了关键结束帧
    /// </summary>
    public override bool AttackEnd() {
        // With no targets no effect was made, so the skill ends at once.
        if(skillObjects.Count == 0)
            return true;

        if((skillObjects[0] as SkillObject) == null)
            return true;

        return false;
    }
    
    public override void Clean() {
    }
}
