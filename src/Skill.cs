/*
 * Runs combat skills as small per-frame state machines. SkillManager.PlaySkill picks a Skill
 * subclass from the configured attack type, calls Start and adds it to a shared static list. Each
 * SkillManager.Update call then moves every running skill one step through Skill.Update. That step
 * goes from AttackStart, which gathers targets and rock tiles in the range, to IsInAttIndex, which
 * waits for the caster's attack frame, then Attacking, which deals damage and may span several
 * frames, and finally AttackEnd, after which the finish listener is called. The subclasses differ
 * mainly in how they spawn SkillEffect objects and when each target is hit.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Sends four effects outward from the centre of the caster, one along each direction, range tiles
/// long. Targets are hit as the growing radius t reaches them, and any left over are hit when the
/// flight ends.
/// </summary>
public class CrossFlyObjectSkill : Skill
{
    /// <summary>
    /// Centre of the caster's footprint in world space. Every projectile starts here and every hit
    /// distance is measured from it.
    /// </summary>
    private Vector3 startPoint;
    /// <summary>
    /// Rolled once per cast in IsInAttIndex, so every target of the cast shares the same crit
    /// result.
    /// </summary>
    private bool crit;
    /// <summary>
    /// Distance in world units each projectile has travelled. It grows by 9 per second in
    /// Attacking.
    /// </summary>
    private float t = 0;

    public CrossFlyObjectSkill(Role attackOne, SkillConfig skillConfig)
    {
        this.attackOne = attackOne;
        this.skillConfig = skillConfig;
        // The range tiles are fixed at construction from the caster's position and facing at that
        // moment. AttackStart later reads targets from them.
        range = AttRange.GetRangeByAttType(skillConfig.attack_type, skillConfig.range, attackOne.GetAttribute().volume, attackOne.currentPoint, attackOne.GetDirection());
    }
    /// <summary>
    /// Index i of skillObjects and targetPostions belongs to the same projectile. Both lists are
    /// filled in direction order 0 to 3.
    /// </summary>
    ArrayList skillObjects = new ArrayList();
    ArrayList targetPostions = new ArrayList();
    /// <summary>
    /// Roles already damaged this cast, so a role that appears several times in the target list is
    /// hit once.
    /// </summary>
    ArrayList attackedList = new ArrayList();
    /// <summary>
    /// Working copy of attackeds whose entries are set to null once hit. The base list stays intact
    /// for the hit-back pass in Skill.Update.
    /// </summary>
    ArrayList _attackeds = new ArrayList();
    public override bool IsInAttIndex()
    {
        // Nothing is spawned until the caster reaches its attack frame. Returning false keeps
        // Skill.Update in the waiting state, so this is retried next frame.
        if (attackOne.IsInAttIndex())
        {
            attackOne.PlaySkillAudio(skillConfig.sound1);
            // Shifts the caster's tile by half its footprint minus half a tile, along x and along
            // negative z. Example: volume 2 gives (2/2 - 0.5) = 0.5 block widths right and 0.5
            // toward negative z, while volume 1 gives no shift.
            startPoint = attackOne.currentPoint.ToVector3() + new Vector3((attackOne.GetAttribute().volume / 2f - .5f) * Constance.block_w, 0, -(attackOne.GetAttribute().volume / 2f - .5f) * Constance.block_w);
            // Casts 0 to 3 to MoveDirection, so it relies on those four values being DOWN, UP,
            // RIGHT and LEFT. The switch pairs each spawned effect with the end point for its own
            // direction.
            for(int i = 0; i < 4; i++)
            {
                SkillObject skillObject = ((GameObject)UnityEngine.Object.Instantiate(SkillObject_pre)).GetComponent<SkillObject>();
                skillObject.gameObject.transform.position = startPoint;
                skillObject.res = skillConfig.res;
                skillObject.SetDirection((MoveDirection)i);
                switch((MoveDirection)i)
                {
                    case MoveDirection.DOWN:
                        // Each end point is range tiles away. With range 3, the DOWN projectile
                        // stops 3 block widths toward negative z.
                        targetPostions.Add(startPoint + new Vector3(0, 0, -Constance.block_w * skillConfig.range));
                        break;
                    case MoveDirection.UP:
                        targetPostions.Add(startPoint + new Vector3(0, 0, Constance.block_w * skillConfig.range));
                        break;
                    case MoveDirection.RIGHT:
                        targetPostions.Add(startPoint + new Vector3(Constance.block_w * skillConfig.range, 0, 0));
                        break;
                    case MoveDirection.LEFT:
                        targetPostions.Add(startPoint + new Vector3(-Constance.block_w * skillConfig.range, 0, 0));
                        break;
                }
                skillObjects.Add(skillObject);
            }
            crit = Game.Crit(attackOne.GetAttribute().crit);
            _attackeds = attackeds.Clone() as ArrayList;
            return true;
        }
        return false;
    }

    public override bool Attacking()
    {
        // Each projectile is placed t units from the start toward its end point, and MoveTowards
        // clamps it there once t passes the end.
        t += Time.deltaTime * 9;
        for (int i = 0; i < 4; i++)
        {
            SkillObject skillObject = skillObjects[i] as SkillObject;
            Vector3 targetPoint = (Vector3)targetPostions[i];
            skillObject.gameObject.transform.position = Vector3.MoveTowards(startPoint, targetPoint, t);
            // A target is hit once its straight distance from the centre is at most t, which is a
            // circle around the caster rather than a test along one projectile's path. The loop
            // runs once per projectile, but a hit role is nulled and recorded, so later passes
            // skip it.
            for (int j = 0; j < _attackeds.Count; j++)
            {
                Role role = _attackeds[j] as Role;
                if (role == null)
                {
                    continue;
                }
                if (Vector3.Distance(role.transform.position, startPoint) > t)
                {
                    continue;
                }
                if (attackedList.Contains(role))
                {
                    continue;
                }
                _attackeds[j] = null;
                attackedList.Add(role);
                // Only the player's non-special skills add to Game.hit, once per distinct target.
                if (!skillConfig.spec && attackOne.GetType() == ObjectType.MY)
                {
                    Game.hit++;
                }
                // demageratio is in ten-thousandths. Example: 15000 turns a Game.Attack result of
                // 200 into 300 damage.
                float demage = Game.Attack(attackOne.GetAttribute(), role.GetAttribute(), crit) * (skillConfig.demageratio / 10000f);
                role.ChangeHP(demage, crit, attackOne.GetAttribute().property);
                role.PlayAttacked();
                role.PlayAttackedAudio(skillConfig);
                // buffOdds is rolled once per cast in 0 to 9999, so buff_odds 2500 gives a 25%
                // chance. The same roll decides the buff for every target of the cast.
                if (skillConfig.buff != 0 && skillConfig.buff_odds > buffOdds)
                {
                    BuffToActived(attackOne, role, demage);
                }
            }
        }
        // When the flight is over, every target not yet reached is hit now, so each target in the
        // area takes damage exactly once, even one listed for several tiles.
        if (t > Constance.block_w * skillConfig.range)
        {
            // t has passed the range distance, so every projectile already sits at its end point.
            for (int i = 0; i < 4; i++)
            {
                SkillObject skillObject = skillObjects[i] as SkillObject;
                UnityEngine.Object.Destroy(skillObject.gameObject);
            }
            // AttackStart adds tiles to rockBlocks only when the config allows destroying rocks.
            foreach(Block block in rockBlocks)
            {
                block.DestoryRock();
            }
            for (int j = 0; j < _attackeds.Count; j++)
            {
                Role role = _attackeds[j] as Role;
                if (role == null || attackedList.Contains(role))
                {
                    continue;
                }
                attackedList.Add(role);
                if (!skillConfig.spec && attackOne.GetType() == ObjectType.MY)
                {
                    Game.hit++;
                }
                float demage = Game.Attack(attackOne.GetAttribute(), role.GetAttribute(), crit) * (skillConfig.demageratio / 10000f);
                role.ChangeHP(demage, crit, attackOne.GetAttribute().property);
                role.PlayAttacked();
                role.PlayAttackedAudio(skillConfig);
                if (skillConfig.buff != 0 && skillConfig.buff_odds > buffOdds)
                {
                    BuffToActived(attackOne, role, demage);
                }
            }
            // Returning true moves Skill.Update to the end state. There AttackEnd waits for the
            // caster's model to return to idle.
            return true;
        }
        return false;
    }

    public override bool AttackEnd()
    {
        // The skill ends with the caster's animation rather than with its effects, which Attacking
        // has already destroyed.
        return attackOne.model.currentState == CharModel.State.IDLE;
    }

    public override void Clean()
    {
    }
}
/// <summary>
/// Fires one effect from the caster in its facing direction over 10 units. It damages targets that
/// come within 0.45 units of it and hits any remaining targets when the flight ends.
/// </summary>
public class DirectionFlyObjectSkill : Skill
{
    private SkillObject skillObject;
    private Vector3 startPoint;
    private Vector3 targetPostion;
    private bool crit;
    /// <summary>
    /// While hold is true, Attacking spends holdTime (1.5 seconds) waiting before the projectile
    /// moves.
    /// </summary>
    private bool hold = false;
    private float holdTime = 1.5f;
    /// <summary>
    /// Distance travelled, growing by 20 units per second, so the 10-unit flight takes half a
    /// second.
    /// </summary>
    private float t = 0;


    public DirectionFlyObjectSkill(Role attackOne, SkillConfig skillConfig)
    {
        this.attackOne = attackOne;
        this.skillConfig = skillConfig;
        range = AttRange.GetRangeByAttType(skillConfig.attack_type, skillConfig.range, attackOne.GetAttribute().volume, attackOne.currentPoint, attackOne.GetDirection());
    }

    ArrayList attackedList = new ArrayList();
    ArrayList _attackeds = new ArrayList();
    public override bool IsInAttIndex()
    {
        if (attackOne.IsInAttIndex())
        {
            skillObject = ((GameObject)UnityEngine.Object.Instantiate(SkillObject_pre)).GetComponent<SkillObject>();
            // autoDestroy is off because Attacking destroys this object itself when the flight
            // ends.
            skillObject.loop = 1;
            skillObject.autoDestroy = false;
            skillObject.res = skillConfig.res;
            startPoint = attackOne.currentPoint.ToVector3() + new Vector3((attackOne.GetAttribute().volume / 2f - .5f) * Constance.block_w, 0, -(attackOne.GetAttribute().volume / 2f - .5f) * Constance.block_w);
            skillObject.SetSpriteOff(new Vector3(0, 1, 0));
            // AttackStart has already turned the caster toward the first target. The projectile
            // starts half a unit ahead of the caster's centre on that side and ends 10 units
            // further on.
            switch (attackOne.GetDirection())
            {
                case MoveDirection.DOWN:
                    startPoint = startPoint + new Vector3(0, 0, -0.5f);
                    targetPostion = startPoint + new Vector3(0, 0, -10);
                    break;
                case MoveDirection.UP:
                    startPoint = startPoint + new Vector3(0, 0, 0.5f);
                    targetPostion = startPoint + new Vector3(0, 0, +10);
                    break;
                case MoveDirection.RIGHT:
                    startPoint = startPoint + new Vector3(0.5f, 0, 0);
                    targetPostion = startPoint + new Vector3(+10, 0, 0);
                    break;
                case MoveDirection.LEFT:
                    startPoint = startPoint + new Vector3(-0.5f, 0, 0);
                    targetPostion = startPoint + new Vector3(-10, 0, 0);
                    break;
            }
            skillObject.gameObject.transform.position = startPoint;
            skillObject.SetDirection(attackOne.GetDirection());
            crit = Game.Crit(attackOne.GetAttribute().crit);
            // The copy is nulled as targets are hit, so the base list stays whole for the hit-back
            // pass in Skill.Update.
            _attackeds = attackeds.Clone() as ArrayList;
            return true;
        }
        return false;
    }

    public override bool Attacking()
    {
        // Returning false keeps the skill in the attacking state while the hold counts down.
        if (hold && holdTime > 0)
        {
            holdTime -= Time.deltaTime;
            return false;
        }
        // Hits are tested against the projectile's position from the previous frame, before it
        // moves below.
        for (int j = 0; j < _attackeds.Count; j++)
        {
            Role role = _attackeds[j] as Role;
            if (role == null)
            {
                continue;
            }
            // A role within 0.45 units is nulled in the copy at once, even if it was already hit,
            // so it is never tested again.
            if (Vector3.Distance(role.transform.position, skillObject.transform.position) < .45f)
            {
                _attackeds[j] = null;
                if (attackedList.Contains(role))
                {
                    continue;
                }
                attackedList.Add(role);
                if (!skillConfig.spec && attackOne.GetType() == ObjectType.MY)
                {
                    Game.hit++;
                }
                float demage = Game.Attack(attackOne.GetAttribute(), role.GetAttribute(), crit) * (skillConfig.demageratio / 10000f);
                role.ChangeHP(demage, crit, attackOne.GetAttribute().property);
                role.PlayAttacked();
                if (skillConfig.buff != 0 && skillConfig.buff_odds > buffOdds)
                {
                    BuffToActived(attackOne, role, demage);
                }
                // The caster's clip is loaded by attribute id and played on every hit. A clip that
                // is not found loads as null and is skipped.
                attackOne.audio.clip = Resources.Load<AudioClip>("Audio/Skill/A" + attackOne.GetAttribute().id);
                if (attackOne.audio.clip != null)
                {
                    attackOne.audio.Play();
                }
            }
        }
        // The position is recomputed from startPoint each frame, so the path does not drift
        // whatever the frame rate.
        t += Time.deltaTime * 20;
        skillObject.gameObject.transform.position = Vector3.MoveTowards(startPoint, targetPostion, t);
        // The distance is always 10 here, so the flight ends once t reaches 10.
        if (t >= Vector3.Distance(startPoint, targetPostion))
        {
            UnityEngine.Object.Destroy(skillObject.gameObject);
            for (int j = 0; j < _attackeds.Count; j++)
            {
                Role role = _attackeds[j] as Role;
                if (role == null)
                {
                    continue;
                }
                if (attackedList.Contains(role))
                {
                    continue;
                }
                attackedList.Add(role);
                if (!skillConfig.spec && attackOne.GetType() == ObjectType.MY)
                {
                    Game.hit++;
                }
                // Targets not touched during the flight are hit once when it ends. The buff chance
                // is rolled anew for each target rather than using the per-cast buffOdds.
                float demage = Game.Attack(attackOne.GetAttribute(), role.GetAttribute(), crit) * (skillConfig.demageratio / 10000f);
                role.ChangeHP(demage, crit, attackOne.GetAttribute().property);
                role.PlayAttacked();
                role.PlayAttackedAudio(skillConfig);
                if (skillConfig.buff != 0 && skillConfig.buff_odds > UnityEngine.Random.Range(0, 10000))
                {
                    BuffToActived(attackOne, role, demage);
                }
            }
            return true;
        }
        return false;
    }

    public override bool AttackEnd()
    {
        return attackOne.model.currentState == CharModel.State.IDLE;
    }

    public override void Clean()
    {

    }
}
/// <summary>
/// Throws one effect from the caster toward the nearest target and follows both as they move. On
/// arrival, every target in the range is damaged once, with one shared crit roll.
/// </summary>
public class FlyObjectSkill : Skill
{
    private SkillObject skillObject;
    private Role nearestOne;
    private float t = 0;


    public FlyObjectSkill(Role attackOne, SkillConfig skillConfig)
    {
        this.attackOne = attackOne;
        this.skillConfig = skillConfig;
        range = AttRange.GetRangeByAttType(skillConfig.attack_type, skillConfig.range, attackOne.GetAttribute().volume, attackOne.currentPoint, attackOne.GetDirection());
    }

    ArrayList attackedList = new ArrayList();
    public override bool IsInAttIndex()
    {
        if (attackOne.IsInAttIndex())
        {
            // The nearest target is chosen by grid distance. It starts at 99, so only targets
            // closer than 99 tiles can be picked. With no target the projectile ends on the caster.
            nearestOne = attackOne;
            int distance = 99;
            foreach (Role role in attackeds)
            {
                // GetDistance compares grid points. A tie keeps the earlier target because the
                // test is strictly less-than.
                int _distance = attackOne.currentPoint.GetDistance(role.currentPoint);
                if (_distance < distance)
                {
                    distance = _distance;
                    nearestOne = role;
                }
            }
            skillObject = ((GameObject)UnityEngine.Object.Instantiate(SkillObject_pre)).GetComponent<SkillObject>();
            skillObject.loop = 1;
            skillObject.res = skillConfig.res;
            // Starts on the caster's tile, raised 0.5 on z, the same offset Attacking adds each
            // frame.
            skillObject.gameObject.transform.position = attackOne.currentPoint.ToVector3() + new Vector3(0, 0, 0.5f);
            skillObject.SetDirection(attackOne.GetDirection());
            attackOne.PlaySkillAudio(skillConfig.sound1);
            return true;
        }
        return false;
    }

    public override bool Attacking()
    {
        // t grows by 12 units per second. The path is recomputed from the current transforms of
        // the caster and the target, so the effect follows both.
        t += Time.deltaTime * 12;
        skillObject.gameObject.transform.position = Vector3.MoveTowards(attackOne.transform.position, nearestOne.transform.position, t);
        skillObject.gameObject.transform.position += new Vector3(0, 0, 0.5f);
        // With no target, nearestOne is the caster, the distance is 0, and the first call ends the
        // flight.
        if (t >= Vector3.Distance(attackOne.transform.position, nearestOne.transform.position))
        {
            UnityEngine.Object.Destroy(skillObject.gameObject);
            // Crit is rolled on arrival, not at launch, and shared by all targets.
            bool crit = Game.Crit(attackOne.GetAttribute().crit);
            // Every target collected by AttackStart is hit, not only nearestOne.
            for (int j = 0; j < attackeds.Count; j++)
            {
                Role role = attackeds[j] as Role;
                if (attackedList.Contains(role))
                {
                    continue;
                }
                attackedList.Add(role);
                if (!skillConfig.spec && attackOne.GetType() == ObjectType.MY)
                {
                    Game.hit++;
                }
                float demage = Game.Attack(attackOne.GetAttribute(), role.GetAttribute(), crit) * (skillConfig.demageratio / 10000f);
                role.ChangeHP(demage, crit, attackOne.GetAttribute().property);
                role.PlayAttacked();
                if (skillConfig.buff != 0 && skillConfig.buff_odds > buffOdds)
                {
                    BuffToActived(attackOne, role, demage);
                }
                role.PlayAttackedAudio(skillConfig);
            }
            return true;
        }
        return false;
    }

    public override bool AttackEnd()
    {
        return attackOne.model.currentState == CharModel.State.IDLE;
    }

    public override void Clean()
    {

    }
}
/// <summary>
/// Heals each target collected by AttackStart in a single step and shows an effect on each target's
/// tile. The skill ends once the first effect is gone.
/// </summary>
public class HealSkill : Skill
{
    public HealSkill(Role attackOne, SkillConfig skillConfig)
    {
        this.attackOne = attackOne;
        this.skillConfig = skillConfig;
        // Always built facing UP, so the area does not depend on the caster's facing.
        range = AttRange.GetRangeByAttType(skillConfig.attack_type, skillConfig.range, attackOne.GetAttribute().volume, attackOne.currentPoint,MoveDirection.UP);
    }

    ArrayList skillObjects = new ArrayList();
    public override bool IsInAttIndex()
    {
        if (attackOne.IsInAttIndex())
        {
            foreach (Role role in attackeds)
            {
                // One effect per list entry, so a role listed for several tiles gets several
                // effects on the same spot.
                SkillObject skillObject = ((GameObject)UnityEngine.Object.Instantiate(SkillObject_pre)).GetComponent<SkillObject>();
                skillObject.autoDestroy = true;
                skillObject.loop = 1;
                skillObject.res = skillConfig.res;
                // sound2 is handed to each spawned effect, so the heal sound comes from the effect
                // objects.
                skillObject.sound = skillConfig.sound2;
                skillObject.gameObject.transform.position = role.currentPoint.ToVector3();
                skillObjects.Add(skillObject);
            }
            return true;
        }
        return false;
    }

    public override bool Attacking()
    {
        for (int i = 0; i < attackeds.Count; i++)
        {
            Role role = (Role)attackeds[i];
            // A role listed for several tiles of the area is healed once.
            if (attackeds.IndexOf(role) < i)
            {
                continue;
            }
            float hpChange = 0;
            // Heal scales with max HP in ten-thousandths. Example: maxHp 2000 with demageratio
            // 2500 gives 500. Any other type, such as Heal2, heals demageratio as a flat amount.
            if (skillConfig.attack_type == AttRangeType.Heal)
            {
                hpChange = role.GetAttribute().maxHp * (skillConfig.demageratio / 10000f);
            }
            else
            {
                hpChange = skillConfig.demageratio;
            }
            // The amount is negated, the opposite sign from the damage paths, and passed with no
            // crit and Property.white.
            role.ChangeHP(-hpChange, false, Property.white);
        }
        attackOne.audio.clip = Resources.Load<AudioClip>("Audio/Skill/A" + attackOne.GetAttribute().id);
        if (attackOne.audio.clip != null)
        {
            attackOne.audio.Play();
        }
        // Returns true on the first call, so the healing happens in one frame.
        return true;
    }

    public override bool AttackEnd()
    {
        if (skillObjects.Count == 0)
        {
            return true;
        }
        // Only the first effect is checked. A destroyed Unity object compares equal to null, so
        // this becomes true once that effect has removed itself.
        if((skillObjects[0] as SkillObject) == null)
        {
            return true;
        }
        return false;
    }

    public override void Clean()
    {

    }
}
/// <summary>
/// Strikes a line of fixed length 5 in the caster's facing, whatever the configured range. It hits
/// in one frame and shows a single effect at the caster.
/// </summary>
public class LineAttackSkill : Skill
{
    private SkillObject skillObject;

    public LineAttackSkill(Role attackOne, SkillConfig skillConfig)
    {
        this.attackOne = attackOne;
        this.skillConfig = skillConfig;
        // Passes length 5 in place of skillConfig.range.
        range = AttRange.GetRangeByAttType(skillConfig.attack_type, 5, attackOne.GetAttribute().volume, attackOne.currentPoint, attackOne.GetDirection());
    }

    ArrayList attackedList = new ArrayList();
    /// <summary>
    /// Nothing is spawned here. The effect is created in Attacking.
    /// </summary>
    public override bool IsInAttIndex()
    {
        return attackOne.IsInAttIndex();
    }

    public override bool Attacking()
    {
        // Attacking finishes in one call, so this effect is spawned once per cast.
        skillObject = ((GameObject)UnityEngine.Object.Instantiate(SkillObject_pre)).GetComponent<SkillObject>();
        skillObject.autoDestroy = true;
        skillObject.loop = 1;
        skillObject.res = skillConfig.res;
        skillObject.gameObject.transform.position = attackOne.currentPoint.ToVector3();
        skillObject.SetDirection(attackOne.GetDirection());
        bool crit = Game.Crit(attackOne.GetAttribute().crit);
        for (int j = 0; j < attackeds.Count; j++)
        {
            Role role = attackeds[j] as Role;
            if (attackedList.Contains(role))
            {
                continue;
            }
            attackedList.Add(role);
            if (!skillConfig.spec && attackOne.GetType() == ObjectType.MY)
            {
                Game.hit++;
            }
            float demage = Game.Attack(attackOne.GetAttribute(), role.GetAttribute(), crit) * (skillConfig.demageratio / 10000f);
            role.ChangeHP(demage, crit, attackOne.GetAttribute().property);
            role.PlayAttacked();
            if (skillConfig.buff != 0 && skillConfig.buff_odds > buffOdds)
            {
                BuffToActived(attackOne, role, demage);
            }
        }
        attackOne.audio.clip = Resources.Load<AudioClip>("Audio/Skill/A" + attackOne.GetAttribute().id);
        if (attackOne.audio.clip != null)
        {
            attackOne.audio.Play();
        }
        return true;
    }

    public override bool AttackEnd()
    {
        return attackOne.model.currentState == CharModel.State.IDLE;
    }

    public override void Clean()
    {

    }
}
/// <summary>
/// Basic attack over a range-1 area built facing UP. It damages every listed target in a single
/// frame.
/// </summary>
public class NormalAttackSkill : Skill
{

    public NormalAttackSkill(Role attackOne, SkillConfig skillConfig)
    {
        this.attackOne = attackOne;
        this.skillConfig = skillConfig;
        range = AttRange.GetRangeByAttType(skillConfig.attack_type, 1, attackOne.GetAttribute().volume, attackOne.currentPoint, MoveDirection.UP);
    }
    public override bool IsInAttIndex()
    {
        return attackOne.IsInAttIndex();
    }

    public override bool Attacking()
    {
        // The sound plays even when no target remains, which can happen when the config does not
        // require targets.
        attackOne.PlayNormalAttackAudio();
        bool crit = Game.Crit(attackOne.GetAttribute().crit);
        for (int j = 0; j < attackeds.Count; j++)
        {
            Role role = attackeds[j] as Role;
            if (role == null)
            {
                continue;
            }
            if (!skillConfig.spec && attackOne.GetType() == ObjectType.MY)
            {
                Game.hit++;
            }
            float demage = Game.Attack(attackOne.GetAttribute(), role.GetAttribute(), crit) * (skillConfig.demageratio / 10000f);
            role.ChangeHP(demage, crit, attackOne.GetAttribute().property);
            role.PlayAttacked();
            if (skillConfig.buff != 0 && skillConfig.buff_odds > buffOdds)
            {
                BuffToActived(attackOne, role, demage);
            }
        }
        return true;
    }

    public override bool AttackEnd()
    {
        return attackOne.model.currentState == CharModel.State.IDLE;
    }

    public override void Clean()
    {

    }
}
/// <summary>
/// Damages every target in the area in one frame, then breaks rocks. The skill ends once the first
/// spawned effect has destroyed itself.
/// </summary>
public class RangeAttackSkill : Skill
{
    /// <summary>
    /// When true, an effect goes on every tile of the range. PlaySkill sets it false for the All
    /// type, which places one effect on each target's position instead.
    /// </summary>
    public bool eachBlock = true;
    public RangeAttackSkill(Role attackOne, SkillConfig skillConfig)
    {
        this.attackOne = attackOne;
        this.skillConfig = skillConfig;
        range = AttRange.GetRangeByAttType(skillConfig.attack_type, skillConfig.range, attackOne.GetAttribute().volume, attackOne.currentPoint, MoveDirection.UP);
    }

    ArrayList skillObjects = new ArrayList(); 
    ArrayList attackedList = new ArrayList();
    public override bool IsInAttIndex()
    {
        if (attackOne.IsInAttIndex())
        {
            if (eachBlock)
            {
                foreach (Point point in range)
                {
                    SkillObject skillObject = ((GameObject)UnityEngine.Object.Instantiate(SkillObject_pre)).GetComponent<SkillObject>();
                    skillObject.autoDestroy = true;
                    skillObject.loop = 1;
                    skillObject.res = skillConfig.res;
                    skillObject.gameObject.transform.position = point.ToVector3();
                    skillObjects.Add(skillObject);
                }

            }
            else
            {
                // One effect per list entry, so a role listed for several tiles gets several
                // effects at its position.
                for (int i = 0; i < attackeds.Count; i++)
                {
                    Role role = attackeds[i] as Role;
                    SkillObject skillObject = ((GameObject)UnityEngine.Object.Instantiate(SkillObject_pre)).GetComponent<SkillObject>();
                    skillObject.autoDestroy = true;
                    skillObject.loop = 1;
                    skillObject.res = skillConfig.res;
                    skillObject.gameObject.transform.position = role.transform.position;
                    skillObjects.Add(skillObject);
                }
            }
            attackOne.PlaySkillAudio(skillConfig.sound2);
            return true;
        }
        return false;
    }

    public override bool Attacking()
    {
        bool crit = Game.Crit(attackOne.GetAttribute().crit);
        for (int j = 0; j < attackeds.Count; j++)
        {
            Role role = attackeds[j] as Role;
            if (attackedList.Contains(role))
            {
                continue;
            }
            attackedList.Add(role);
            if (!skillConfig.spec && attackOne.GetType() == ObjectType.MY)
            {
                Game.hit++;
            }
            float demage = Game.Attack(attackOne.GetAttribute(), role.GetAttribute(), crit) * (skillConfig.demageratio / 10000f);
            role.ChangeHP(demage, crit, attackOne.GetAttribute().property);
            role.PlayAttacked();
            if (skillConfig.buff != 0 && skillConfig.buff_odds > buffOdds)
            {
                BuffToActived(attackOne, role, demage);
            }
        }
        // Rocks are broken after the damage, in the same frame.
        foreach(Block block in rockBlocks)
        {
            block.DestoryRock();
        }
        return true;
    }

    public override bool AttackEnd()
    {
        // With no effects spawned, for example eachBlock false and no targets, the skill ends at
        // once.
        if (skillObjects.Count == 0)
        {
            return true;
        }
        if ((skillObjects[0] as SkillObject) == null)
        {
            return true;
        }
        return false;
    }

    public override void Clean()
    {

    }
}
/// <summary>
/// Holds the caster, config, range tiles and targets, and drives the four-state cycle in Update.
/// Subclasses override IsInAttIndex, Attacking and AttackEnd, and each returns true to move to the
/// next state.
/// </summary>
public class Skill
{
    /// <summary>
    /// Named state values. The switch in Update tests the same numbers 0 to 3 directly.
    /// </summary>
    private int state_start = 0;
    private int state_attack_action = 1;
    private int state_attacking = 2;
    private int state_end = 3;
    public delegate void OnFinishListener();

    protected bool specSign = false; // 播放技能标识

    /// <summary>
    /// Set once AttackEnd reports done. After that Update does nothing and SkillManager drops the
    /// skill.
    /// </summary>
    protected bool end;
    protected OnFinishListener onFinishListener;
    protected Role attackOne;
    protected SkillConfig skillConfig;
    /// <summary>
    /// Grid Points of the area, computed by each subclass constructor.
    /// </summary>
    protected ArrayList range;
    /// <summary>
    /// Target roles gathered in AttackStart from each range tile. A role returned for several tiles
    /// appears once per tile.
    /// </summary>
    protected ArrayList attackeds;
    protected ArrayList rockBlocks;
    protected int buffOdds;
    private int state = 0;

    public virtual void Start()
    {
    }
    /// <summary>
    /// Effect prefab, loaded once when the class is first used and shared by all skills.
    /// </summary>
    protected static GameObject SkillObject_pre = (GameObject)Resources.Load("Prefabs/SkillEffect");

    public void Update()
    {
        // Skills move only while the game or a special sequence is running. During a special
        // sequence, only skills flagged with SetSpec(true) move.
        if (!Constance.SPEC_RUNNING && !Constance.RUNNING)
        {
            return;
        }
        if (Constance.SPEC_RUNNING)
        {
            if (!specSign)
            {
                return;
            }
        }
        if (end)
        {
            return;
        }

        switch (state)
        {
            // If AttackStart fails, the skill jumps straight to the end state without playing any
            // attack animation.
            case 0:
                attackOne.PlayIdle();
                if (AttackStart())
                {
                    state = state_attack_action;
                    if (skillConfig.isSkill)
                    {
                        attackOne.PlaySkillAttack();
                    }
                    else
                    {
                        attackOne.PlayAttack();
                    }
                }
                else
                {
                    state = state_end;
                }
                break;
            case 1:
                // State 1 repeats each frame until the caster reaches its attack frame.
                if (IsInAttIndex())
                {
                    state = state_attacking;
                }
                break;
            case 2:
                if (Attacking())
                {
                    state = state_end;
                    // After damage, each target holding a type 13 buff, including one just added
                    // by BuffToActived, is hit back and loses that buff. The break stops after the
                    // first such buff and leaves the loop right after the removal, so enumeration
                    // never continues over the changed list.
                    for (int i = attackeds.Count - 1; i >= 0; i--)
                    {
                        Role role = attackeds[i] as Role;
                        foreach (BuffConfig buffConfig in role.buffs)
                        {
                            if (buffConfig.type == 13)
                            {
                                role.HitBack(buffConfig.activeOne, buffConfig.param);
                                role.buffs.Remove(buffConfig);
                                break;
                            }
                        }
                    }
                }
                break;
            case 3:
                if (AttackEnd())
                {
                    end = true;
                    // onFinishListener is called without a null check, so a listener must be set
                    // before the skill reaches this state.
                    onFinishListener();
                }
                break;
        }
    }
    public virtual bool AttackStart()
    {
        // One roll per cast. With buff_odds 3000, every target compared against buffOdds gets the
        // buff when the roll is below 3000, and none does otherwise.
        buffOdds = UnityEngine.Random.Range(0, 10000);
        attackeds = new ArrayList();
        rockBlocks = new ArrayList();
        // Collects the roles on each range tile. It also records each tile with a rock, but only
        // when the config allows destroying rocks.
        for (int i = 0; i < range.Count; i++)
        {
            Point point = range[i] as Point;
            attackeds.AddRange(Game.GetGameObjectsByPosition(point.x, point.y));
            Block block = Game.GetBlock(point.x, point.y);
            if (block.HasRock() && skillConfig.IsDestoryRock)
            {
                rockBlocks.Add(block);
            }
        }
        // target 1 keeps only roles of the caster's type, and any other value keeps only the other
        // type. Remove deletes the first match, and i-- revisits the index that now holds the next
        // entry.
        for (int i = 0; i < attackeds.Count; i++)
        {
            Role role = attackeds[i] as Role;
            if (skillConfig.target == 1)
            {
                if (role.GetType() != attackOne.GetType())
                {
                    attackeds.Remove(role);
                    i--;
                }
            }
            else
            {
                if (role.GetType() == attackOne.GetType())
                {
                    attackeds.Remove(role);
                    i--;
                }
            }
        }
        // The caster turns toward the first target along the axis with the larger gap, and a tie
        // goes horizontal. Example: caster at (2,2), target at (3,5) gives gaps 1 and 3, so
        // vertical, and 5 > 2 makes it DOWN.
        if (attackeds.Count > 0)
        {
            Role role = attackeds[0] as Role;
            if (Mathf.Abs(role.currentPoint.x - attackOne.currentPoint.x) < Mathf.Abs(role.currentPoint.y - attackOne.currentPoint.y))
            {
                if (role.currentPoint.y > attackOne.currentPoint.y)
                {
                    attackOne.SetDirection(MoveDirection.DOWN);
                }
                else
                {
                    attackOne.SetDirection(MoveDirection.UP);
                }
            }
            else
            {
                if (role.currentPoint.x > attackOne.currentPoint.x)
                {
                    attackOne.SetDirection(MoveDirection.RIGHT);
                }
                else
                {
                    attackOne.SetDirection(MoveDirection.LEFT);
                }
            }
        }
        // Without playInTarget the cast always goes on, even with nothing in range. With it, a
        // rock tile alone is enough.
        if (!skillConfig.playInTarget)
        {
            return true;
        }
        if (attackeds.Count == 0 && rockBlocks.Count == 0)
        {
            return false;
        }
        return true;
    }

    public virtual bool Attacking()
    {
        return false;
    }

    public virtual bool AttackEnd()
    {
        return false;
    }

    public virtual bool IsInAttIndex()
    {
        return false;
    }

    public virtual bool IsEnd()
    {
        return end;
    }

    public virtual void SetSpec(bool b)
    {
        specSign = b;
    }

    public virtual void Clean()
    {
    }

    public virtual void SetOnFinishListener(OnFinishListener listener)
    {
        onFinishListener = listener;
    }
    //攻击自己的，万能buff功能
    public void BuffToSelf(Role activeOne)
    {
        // An unknown buff id returns without effect. Otherwise the caster's game object becomes
        // the source and param and round come from the skill config. Only types 1, 2, 4, 5 and 6
        // are applied, and any other type is ignored.
        BuffConfig buffConfig = Config.GetInstance().GetBuffConfig(skillConfig.buff);
        if (buffConfig == null)
        {
            return;
        }
        buffConfig.activeOne = attackOne.gameObject;
        buffConfig.param = skillConfig.buff_param;
        buffConfig.round = skillConfig.buff_round;
        switch (buffConfig.type)
        {
            case 1:
                activeOne.AddBuff(buffConfig);//变身
                break;
            case 2:
                activeOne.AddBuff(buffConfig);//恢复血量
                break;
            case 4:
                activeOne.AddBuff(buffConfig);//属性变换
                break;
            case 5:
                activeOne.AddBuff(buffConfig);//物攻状态
                break;
            case 6:
                activeOne.AddBuff(buffConfig);//法攻状态
                break;
        }
    }
    /**
     * 攻击位置上的怪物，万能SBUFF功能
     */
    public void BuffToActived(Role activeOne, Role activedOne, float damage)
    {
        BuffConfig buffConfig = Config.GetInstance().GetBuffConfig(skillConfig.buff);
        // The caster is recorded as the source, and Skill.Update later passes it to HitBack for
        // type 13.
        buffConfig.activeOne = attackOne.gameObject;
        buffConfig.param = skillConfig.buff_param;
        buffConfig.round = skillConfig.buff_round;
        // Types 2, 11, 12, 13 and 14 are added to the hit role. Type 8 changes the caster's HP by
        // minus param ten-thousandths of the damage: param 2000 with damage 500 gives -100, the
        // same sign the heal skill uses. Other types do nothing.
        switch (buffConfig.type)
        {
            case 2:
                activedOne.AddBuff(buffConfig);//恢复血量
                break;
            case 8:
                activeOne.ChangeHP(-buffConfig.param / 10000f * damage, false, Property.white);//吸血
                break;
            case 11:
                activedOne.AddBuff(buffConfig);//闪避状态
                break;
            case 12:
                activedOne.AddBuff(buffConfig);//降防
                break;
            case 13:
                activedOne.AddBuff(buffConfig);//反弹
                break;
            case 14:
                activedOne.AddBuff(buffConfig);//变木头
                break;
        }
    }
}
/// <summary>
/// Keeps the static list of running skills, creates skills by attack type and advances them each
/// update.
/// </summary>
public class SkillManager
{
    public static ArrayList runningSkill = new ArrayList();

    public static int lastSKillId = 0;

    public static void Clean()
    {
        // Each skill's Clean runs with exceptions swallowed, so one failure does not stop the
        // rest. The list is then replaced, which drops every skill whether ended or not.
        for (int i = 0; i < runningSkill.Count; i++)
        {
            Skill skill = (Skill)runningSkill[i];
            try
            {
                skill.Clean();
            }
            catch (Exception)
            {
            }
        }
        runningSkill = new ArrayList();
    }

    public static void Update()
    {
        // Ended skills are removed before stepping, and i-- keeps the index on the next entry. The
        // removed skill still gets this Update call, which returns at once because its end flag is
        // set.
        for (int i = 0; i < runningSkill.Count; i++)
        {
            Skill skill = (Skill)runningSkill[i];
            if (skill.IsEnd())
            {
                runningSkill.Remove(skill);
                i--;
                skill.Clean();
            }
            skill.Update();
        }
    }

    public static Skill PlaySkill(Role attack, SkillConfig skillConfig, ArrayList attackeds = null)
    {
        Skill skill = null;
        // Cross, Col and Row share StepAttackSkill. All reuses RangeAttackSkill with eachBlock
        // off, and unlisted types fall back to a normal attack.
        switch (skillConfig.attack_type)
        {
            case AttRangeType.Normal:
                skill = new NormalAttackSkill(attack, skillConfig);
                break;
            case AttRangeType.Rect:
                skill = new RangeAttackSkill(attack, skillConfig);
                break;
            case AttRangeType.Cross:
                skill = new StepAttackSkill(attack, skillConfig);
                break;
            case AttRangeType.Col:
                skill = new StepAttackSkill(attack, skillConfig);
                break;
            case AttRangeType.Row:
                skill = new StepAttackSkill(attack, skillConfig);
                break;
            case AttRangeType.Heal:
                skill = new HealSkill(attack, skillConfig);
                break;
            case AttRangeType.Heal2:
                skill = new HealSkill(attack, skillConfig);
                break;
            case AttRangeType.HoldFlyObject:
                skill = new DirectionFlyObjectSkill(attack, skillConfig);
                break;
            case AttRangeType.FlyObject:
                skill = new FlyObjectSkill(attack, skillConfig);
                break;
            case AttRangeType.CrossFly:
                skill = new CrossFlyObjectSkill(attack, skillConfig);
                break;
            case AttRangeType.All:
                RangeAttackSkill rangeAttackSkill = new RangeAttackSkill(attack, skillConfig);
                rangeAttackSkill.eachBlock = false;
                skill = rangeAttackSkill;
                break;
            case AttRangeType.buff:
                skill = new BuffSkill(attack, skillConfig);
                break;
            default:
                skill = new NormalAttackSkill(attack, skillConfig);
                break;
        }
        // The skill does nothing until the next SkillManager.Update, so callers can set the finish
        // listener on the returned skill before then.
        skill.Start();
        runningSkill.Add(skill);
        return skill;
    }

}
