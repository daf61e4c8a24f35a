/*
 * Performs an area-of-effect skill in three phases driven by the caller. IsInAttIndex waits for
 * the attacker's key frame and spawns one scaled effect at the attacker. Attacking damages each
 * role in the inherited attackeds list once and breaks rock blocks. AttackEnd reports completion
 * when the effect object is gone. The target range is computed once in the constructor with a
 * fixed UP direction, and attackedList persists across Attacking calls.
 */
using UnityEngine;
using System.Collections;

public class AreaAttackSkill : Skill {
    private SkillObject skillObject;
    private ArrayList attackedList = new ArrayList();
    
    /// <summary>
    /// 区域攻击技能
    /// </summary>
    public AreaAttackSkill(Role attackOne, SkillConfig skillConfig){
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
            skillObject = (GameObject.Instantiate(SkillObject_pre) as GameObject).GetComponent<SkillObject>();
            
            int res = skillConfig.res;
            skillObject.autoDestroy = true;
            skillObject.loop = 1;
            skillObject.res = res;
            skillObject.sound = skillConfig.sound1;
            Sprite[] sprites = Resources.LoadAll<Sprite>("Image/Effect/" + res);
            if(sprites.Length > 0){
                // Sizes the effect to cover the skill's square: with range 2, block_w 1 and a
                // 300-wide sprite, (2+1)*2*1*100/300 gives scale 2. If no sprite loads, the prefab
                // keeps its own scale.
                float scale = ((skillConfig.range + 1) * 2 * Constance.block_w) * 100 / sprites[0].rect.width;
                skillObject.transform.localScale = new Vector3(scale, scale, scale);
            }
            skillObject.gameObject.transform.position = attackOne.currentPoint.ToVector3();
            return true;
        }
        return false;
    }

    /// <summary>
    /// 开始进攻
    /// </summary>
    public override bool Attacking() {           
        // One crit roll is shared by every target hit in this call.
        bool crit = Game.Crit(attackOne.GetAttribute().crit); 
        for (int i = 0; i < attackeds.Count; i++) {
            Role attacked = attackeds[i] as Role;
            // attackedList survives between calls, so a role this skill instance has already
            // damaged is skipped if Attacking runs again.
            if(attackedList.Contains(attacked))
                continue;
            else    
                attackedList.Add(attacked);

            if(!skillConfig.spec && attackOne.GetType() == Role.TYPE_HERO){
                Game.hit += 1;
            }

            // demageratio is on a 1/10000 scale: 15000 makes the damage 1.5 times Game.Attack's
            // result.
            float damage = Game.Attack(attackOne.GetAttribute(), attacked.GetAttribute(), crit) * (skillConfig.demageratio / 10000f);
            attacked.ChangeHP(damage, crit, attackOne.GetAttribute().property);
            //攻击BUFF
            if(skillConfig.buff != 0 && skillConfig.buff_odds > buffOdds){
                BuffToActived(attackOne, attacked, damage);
            }
        }

        // Every block in rockBlocks is broken each time Attacking runs, whether or not any role
        // was hit.
        foreach(Block block in rockBlocks) {
            block.DestoryRock();
        }

        return true;
    }

    /// <summary>
    /// 到了关键结束帧
    /// </summary>
    public override bool AttackEnd() {
        // Unity objects compare equal to null once destroyed, so this returns true after the
        // effect removes itself. It also returns true if IsInAttIndex never created the effect.
        if(skillObject == null)
            return true;

        return false;
    }
    
    public override void Clean() {
    }
}
