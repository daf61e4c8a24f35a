/*
 * Sends four waves outward from the attacker's centre, one per MoveDirection, and damages any role
 * in attackeds once it lies within the waves' travelled distance. The key frame sets the start
 * point, creates the wave objects with matching target positions and rolls one crit for the whole
 * skill. Attacking is then called repeatedly, advancing the shared distance t until it passes the
 * skill's reach. After that it destroys the waves and breaks rock blocks. AttackEnd waits for the
 * attacker's model to return to idle.
 */
using UnityEngine;
using System.Collections;

public class ChaosAttackSkill : Skill {
    private Vector3 startPoint;
    private bool crit;
    /// <summary>
    /// Distance in world units the waves have travelled since the key frame. Nothing in this class
    /// resets it, so one instance serves one cast.
    /// </summary>
    private float t = 0;
    private ArrayList skillObjects = new ArrayList();
    /// <summary>
    /// Index i holds the end point of the wave stored at skillObjects[i].
    /// </summary>
    private ArrayList targetPostions = new ArrayList();
    private ArrayList attackedList = new ArrayList();
    
    /// <summary>
    /// 无差别攻击技能
    /// </summary>
    public ChaosAttackSkill(Role attackOne, SkillConfig skillConfig){
        this.attackOne = attackOne;
        this.skillConfig = skillConfig;
        this.range = AttRange.GetRangeByAttType(skillConfig.attack_type,
                                                skillConfig.range,
                                                attackOne.GetAttribute().volume,
                                                attackOne.currentPoint,
                                                attackOne.GetDirection());
    }

    /// <summary>
    /// 判断动作是否到了关键帧
    /// </summary>
    public override bool IsInAttIndex() {
        if(attackOne.IsInAttIndex()){
            // Shifts from the anchor cell to the centre of the volume-by-volume footprint. Volume
            // 3 gives (1.5-0.5)=1 block along +x and 1 block along -z, while volume 1 gives no
            // shift.
            startPoint = attackOne.currentPoint.ToVector3() + new Vector3((attackOne.GetAttribute().volume/2f - 0.5f) * Constance.block_w, 0, -(attackOne.GetAttribute().volume/2f - 0.5f) * Constance.block_w);
            // The loop index is cast to MoveDirection. Provided values 0 to 3 are the four
            // directions handled below, each pass adds exactly one target, keeping indexes aligned
            // with skillObjects.
            for (int i = 0; i < 4; i++) {
                SkillObject skillObject = (GameObject.Instantiate(SkillObject_pre) as GameObject).GetComponent<SkillObject>();
                skillObject.gameObject.transform.position = startPoint;
                skillObject.res = skillConfig.res;
                skillObject.SetDirection((MoveDirection)i);
                switch((MoveDirection)i){
                    case MoveDirection.DOWN:
                        // Each wave ends range blocks from startPoint along its axis, with DOWN on
                        // -z and UP on +z.
                        targetPostions.Add(startPoint + new Vector3(0, 0, -Constance.block_w*skillConfig.range));
                        break;
                    case MoveDirection.UP:
                        targetPostions.Add(startPoint + new Vector3(0, 0, Constance.block_w*skillConfig.range));
                        break;
                    case MoveDirection.RIGHT:
                        targetPostions.Add(startPoint + new Vector3(Constance.block_w*skillConfig.range, 0, 0));
                        break;
                    case MoveDirection.LEFT:
                        targetPostions.Add(startPoint + new Vector3(-Constance.block_w*skillConfig.range, 0, 0));
                        break;
                }
                skillObjects.Add(skillObject);
            }
            // Rolled once here, so every role hit by any wave shares the same crit result.
            crit = Game.Crit(attackOne.GetAttribute().crit);   
            return true;
        }
        return false;
    }

    /// <summary>
    /// 开始进攻
    /// </summary>
    public override bool Attacking() {
        // Waves advance 9 world units per second.
        t += Time.deltaTime * 9;
        
        //波形移动
        for (int i = 0; i < 4; i++) {
            SkillObject skillObject = skillObjects[i] as SkillObject;
            Vector3 target = (Vector3)targetPostions[i];
            // MoveTowards from the fixed start with step t places the wave exactly t from
            // startPoint, clamped at its target.
            skillObject.gameObject.transform.position = Vector3.MoveTowards(startPoint, target, t);
            
            //波形伤害
            for (int j = 0; j < attackeds.Count; j++) {
                Role attacked = attackeds[j] as Role;
                // Entries that are not Roles, or whose objects are destroyed, compare equal to
                // null and are skipped.
                if(attacked == null)
                    continue;
                
                // The hit test is a circle of radius t around startPoint, not the wave's own line.
                // A role is therefore struck as soon as t reaches its distance, whatever its
                // direction.
                if(Vector3.Distance(attacked.transform.position, startPoint) > t)
                    continue;
                
                // attackedList is shared by all four waves and across frames, so each role is
                // damaged only once.
                if(attackedList.Contains(attacked))
                    continue;
                
                attackedList.Add(attacked);                        
                
                if(!skillConfig.spec && attackOne.GetType() == Role.TYPE_HERO){
                    Game.hit += 1;
                }
                float damage = Game.Attack(attackOne.GetAttribute(), attacked.GetAttribute(), crit) * (skillConfig.demageratio / 10000f);
                attacked.ChangeHP(damage, crit, attackOne.GetAttribute().property);
                attacked.PlayAttacked();
                if(skillConfig.buff != 0 && skillConfig.buff_odds > buffOdds){
                    BuffToActived(attackOne, attacked, damage);
                }
            }
        }
        
        //波形移动结束
        if(t > Constance.block_w * skillConfig.range) {
            for (int i = 0; i < 4; i++) {
                SkillObject skillObject = skillObjects[i] as SkillObject;
                Object.Destroy(skillObject.gameObject);
            }
            foreach(Block block in rockBlocks) {
                block.DestoryRock();
            }
            return true;
        }

        return false;
    }

    public override bool AttackEnd() {
        // Completion follows the attacker's animation, not the waves.
        return attackOne.model.currentState == CharModel.State.IDLE;
    }
    
    public override void Clean() {
    }
}
