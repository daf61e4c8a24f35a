/*
 * Runs one grid enemy through a turn cycle. The state field goes from idle to action to acted, and
 * outside code reads it through IsIdle, IsAction and IsActed. ActionMove builds a path toward,
 * along or away from the hero and walks it one node at a time, using a TweenPosition plus a timed
 * Invoke of MoveEnd. Attack faces the hero, gathers the objects in skill range and plays either
 * the special or the normal skill; the skill's finish callback marks the turn acted. HitBack,
 * IsBlocked and IsOnTrap all test a square footprint of volume × volume cells whose origin is
 * currentPoint. ChangeHP applies the shield and HP, and Dead leads on through PlayDead to Remove,
 * which fires the drop event and destroys the object.
 */
using UnityEngine;
using System.Collections;

public class Enemy : Role
{
    /// <summary>
    /// Remaining Node steps of the current move; Move reads index 0 and MoveEnd removes it, so the
    /// list is consumed from the front.
    /// </summary>
    private ArrayList movePath;
    public HPBar hpBar;
    public GameObject shadow;
    public GameObject skillAttackEffect_pre;
    /// <summary>
    /// Blocks currently flagged hold by this enemy; SetHoldBlocks clears these flags before
    /// flagging a new list.
    /// </summary>
    private ArrayList holdBlocks = new ArrayList();
    /// <summary>
    /// Turn states: Idle() sets idle, ActionMove and Attack set action, and onMoveFinish and
    /// onSkillFinish set acted.
    /// </summary>
    private const int state_idle = 0;
    private const int state_action = 1;
    private const int state_acted = 2;
    private int state;
    /// <summary>
    /// Cells per move; the default is replaced by attribute.speed in Start.
    /// </summary>
    private int moveStep = 3;
    private Role hero;
    private TweenPosition tp;
    private SkillConfig normalAttackSkill;
    /// <summary>
    /// Compared with hp / maxHp * 10000, so 3000 means the special skill is used below 30% HP; zero
    /// or less disables it.
    /// </summary>
    private int skillCondition;
    private SkillConfig specSkill;
    private int dropId;
    private bool boss;
    public GameObject deadEffect;
    public bool actived;

    // Use this for initialization
    void Start()
    {
        hero = GameObject.Find("Hero").GetComponent<Role>();
        this.model.direction = MoveDirection.DOWN;
        this.hpBar.SetHP(this.attribute.hp / this.attribute.maxHp);
        this.tp = this.GetComponent<TweenPosition>();
        normalAttackSkill = Config.GetInstance().GetSkillConfig(attribute.normalSkill);
        // These flags are set on the config object returned by GetSkillConfig, marking it as a
        // plain attack that plays on the target and does not break rocks.
        normalAttackSkill.IsDestoryRock = false;
        normalAttackSkill.playInTarget = true;
        normalAttackSkill.isSkill = false;
        moveStep = attribute.speed;

        // Centres a large model over its footprint, e.g. volume 3 gives an offset of (1, -1)
        // blocks and a scale of 2, while volume 1 gives offset 0 and scale 1.
        model.gameObject.transform.localPosition = new Vector2((attribute.volume / 2.0f - 0.5f) * Constance.block_w, -(attribute.volume / 2.0f - 0.5f) * Constance.block_w);
        model.gameObject.transform.localScale = new Vector2(1 + (attribute.volume - 1) / 2.0f, 1 + (attribute.volume - 1) / 2.0f);
        shadow.transform.localPosition = model.gameObject.transform.localPosition;
        shadow.transform.localScale = model.gameObject.transform.localScale;
        // Moves and grows the HP bar with the footprint, e.g. volume 2 adds 0.6 to its scale.
        hpBar.transform.localPosition += new Vector3((attribute.volume / 2.0f - 0.5f) * Constance.block_w, -(attribute.volume - 1) * Constance.block_w);
        hpBar.transform.localScale += new Vector3((attribute.volume - 1) * 0.6f, (attribute.volume - 1) * 0.6f);
        hpBar.SetProperty(this.attribute.property);
        effectObject.transform.localPosition = new Vector3((attribute.volume - 1) * 0.45f, 0, 0);

        // A boss starts hidden and raised 10 units, and PlayBossEnter later tweens it back down to
        // its resting offset.
        if (boss)
        {
            model.gameObject.SetActive(false);
            shadow.gameObject.SetActive(false);
            hpBar.gameObject.SetActive(false);
            model.transform.localPosition += new Vector3(0, 10, 0);
        }
    }

    // Update is called once per frame
    void Update()
    {
        SortY();
    }

    void SortY()
    {
        // Higher z draws further back, e.g. z 1.5 gives sorting order -15.
        model.renderer.sortingOrder = -(int)(this.transform.localPosition.z * 10);
    }

    /// <summary>
    /// Passing an empty list releases every held block, as HitBack and PlayDead do; the list
    /// reference itself is stored, not copied.
    /// </summary>
    public void SetHoldBlocks(ArrayList list)
    {
        for (int i = 0; i < this.holdBlocks.Count; i++)
        {
            (this.holdBlocks[i] as Block).hold = false;
        }
        this.holdBlocks = list;
        for (int i = 0; i < this.holdBlocks.Count; i++)
        {
            (this.holdBlocks[i] as Block).hold = true;
        }
    }

    public void ActionMove()
    {
        // A dizzy enemy skips its move and goes straight to acted.
        if (IsDizzy())
        {
            onSkillFinish();
            return;
        }
        this.state = state_action;
        // The normal skill's ai value picks the path builder, and any value other than 2 or 3
        // falls through to CloseTo.
        if (normalAttackSkill.ai == 2)
        {
            movePath = BattleUtils.KeepInLine(this, hero, this.moveStep, normalAttackSkill.range);
        }
        else if (normalAttackSkill.ai == 3)
        {
            movePath = BattleUtils.LeaveMeAlong(this, hero, this.moveStep);
        }
        else
        {
            movePath = BattleUtils.CloseTo(this, hero, this.moveStep);
        }
        Move();
    }
    /// <summary>
    /// Uses the model's first TweenPosition to drop it 10 units, undoing the lift that Start
    /// applies to a boss, so it must run after Start.
    /// </summary>
    public void PlayBossEnter()
    {
        model.gameObject.SetActive(true);
        shadow.gameObject.SetActive(true);
        hpBar.gameObject.SetActive(true);
        TweenPosition tp = model.GetComponents<TweenPosition>()[0];
        tp.from = model.transform.localPosition;
        tp.to = model.transform.localPosition - new Vector3(0, 10, 0);
        tp.ResetToBeginning();
        tp.Play();
    }
    private void Move()
    {
        // An empty path, either from the start or once every node is consumed, ends the move.
        if (movePath.Count == 0)
        {
            onMoveFinish();
            return;
        }
        this.model.Move();
        Node node = movePath[0] as Node;
        // currentPoint jumps to the next node before the tween finishes, so grid logic already
        // sees the enemy there during the slide.
        currentPoint.x = node.x;
        currentPoint.y = node.y;
        this.tp.from = this.transform.localPosition;
        this.tp.to = BattleUtils.ToVector3(node.x, node.y);
        // Duration is distance / 3, e.g. 1.5 units takes 0.5 s, and MoveEnd fires at 0.45 s,
        // slightly before the tween ends.
        this.tp.duration = Vector3.Distance(tp.from, tp.to) / 3;
        Invoke("MoveEnd", tp.duration - 0.05f);
        this.tp.ResetToBeginning();
        this.tp.PlayForward();
        // Facing follows z first, then x; a step that changes neither keeps the previous facing.
        if (tp.to.z != tp.from.z)
        {
            if (tp.to.z > tp.from.z)
            {
                model.direction = MoveDirection.UP;
            }
            else
            {
                model.direction = MoveDirection.DOWN;
            }
        }
        else if (tp.to.x != tp.from.x)
        {
            if (tp.to.x > tp.from.x)
            {
                model.direction = MoveDirection.RIGHT;
            }
            else
            {
                model.direction = MoveDirection.LEFT;
            }
        }
    }
    private void MoveEnd()
    {
        // CancelInvoke with no arguments stops every pending Invoke on this behaviour, not just
        // MoveEnd.
        CancelInvoke();
        Node node = movePath[0] as Node;
        // Snaps to the exact node position because MoveEnd runs before the tween reaches its end.
        this.transform.localPosition = BattleUtils.ToVector3(node.x, node.y);
        movePath.RemoveAt(0);
        Game.UpdatePosition(this, currentPoint.x, currentPoint.y, attribute.volume);

        // Landing on a trap ends the move even if path nodes remain.
        if (IsOnTrap())
        {
            onMoveFinish();
        }
        else
        {
            Move();
        }

    }

    private void onMoveFinish()
    {
        model.Idle();
        state = state_acted;
    }

    public void Attack()
    {
        if (IsDizzy())
        {
            onSkillFinish();
            return;
        }
        this.state = state_action;
        // Uses the footprint centre for the axis choice, e.g. volume 3 at x=4 is measured from
        // x=5; a tie picks the vertical axis.
        if (Mathf.Abs(currentPoint.x + (attribute.volume - 1) / 2.0f - hero.currentPoint.x) > Mathf.Abs(currentPoint.y + (attribute.volume - 1) / 2.0f - hero.currentPoint.y))
        {
            if (currentPoint.x > hero.currentPoint.x)
            {
                this.model.direction = MoveDirection.LEFT;
            }
            else
            {
                this.model.direction = MoveDirection.RIGHT;
            }
        }
        else
        {

            if (currentPoint.y > hero.currentPoint.y)
            {
                this.model.direction = MoveDirection.UP;
            }
            else
            {
                this.model.direction = MoveDirection.DOWN;
            }
        }

        ArrayList attacks = new ArrayList();
        // Cells come from the attack type, range, volume and current facing; if nothing stands in
        // them, the turn ends without playing a skill.
        ArrayList attack_point = AttRange.GetRangeByAttType(normalAttackSkill.attack_type, normalAttackSkill.range, attribute.volume, currentPoint, model.direction);
        foreach (Point point in attack_point)
        {
            attacks.AddRange(Game.GetGameObjectsByPosition(point.x, point.y));
        }
        if (attacks.Count > 0)
        {
            Attack(attacks);
        }
        else
        {
            this.onSkillFinish();
        }
    }

    private void Attack(ArrayList attacks)
    {
        // Example: hp 25 of 100 gives 2500, which is below a condition of 3000, so the special
        // skill plays.
        if (this.skillCondition > 0 && (this.attribute.hp / this.attribute.maxHp * 10000) < skillCondition)
        {
            Skill skill = SkillManager.PlaySkill(this, this.specSkill, attacks);
            skill.SetOnFinishListener(onSkillFinish);

        }
        else
        {
            Skill skill = SkillManager.PlaySkill(this, this.normalAttackSkill, attacks);
            skill.SetOnFinishListener(onSkillFinish);
        }
    }

    private void onSkillFinish()
    {
        this.model.Idle();
        this.state = state_acted;
    }

    /// <summary>
    /// Pushes the enemy away from a Role attacker along one axis; an attacker outside both the
    /// column and the row span of the footprint causes no push.
    /// </summary>
    public override void HitBack(GameObject activeObject, int step)
    {
        this.SetHoldBlocks(new ArrayList());
        Role role = activeObject.GetComponent<Role>();
        if (role == null)
        {
            return;
        }
        Point to = new Point(0, 0);
        // The attacker is within the enemy's columns, so the push is vertical; the target is
        // clamped inside 0..Constance.h-1.
        if (role.currentPoint.x >= this.currentPoint.x && role.currentPoint.x <= this.currentPoint.x + attribute.volume - 1)
        {
            if (role.currentPoint.y < this.currentPoint.y)
            {
                to.x = this.currentPoint.x;
                to.y = this.currentPoint.y + step;
                if (to.y >= Constance.h)
                {
                    to.y = Constance.h - 1;
                }
                this.SetDirection(MoveDirection.UP);
            }
            else
            {
                to.x = this.currentPoint.x;
                to.y = this.currentPoint.y - step;
                if (to.y < 0)
                {
                    to.y = 0;
                }
                this.SetDirection(MoveDirection.DOWN);
            }
        }
        else if (role.currentPoint.y >= this.currentPoint.y && role.currentPoint.y <= this.currentPoint.y + attribute.volume - 1)
        {
            // The attacker is within the rows, so the push is horizontal, e.g. step 3 from x=2
            // gives -1, which is clamped to 0.
            if (role.currentPoint.x > this.currentPoint.x)
            {
                to.y = this.currentPoint.y;
                to.x = this.currentPoint.x - step;
                if (to.x < 0)
                {
                    to.x = 0;
                }
                this.SetDirection(MoveDirection.RIGHT);
            }
            else
            {
                to.y = this.currentPoint.y;
                to.x = this.currentPoint.x + step;
                if (to.x >= Constance.w)
                {
                    to.x = Constance.w - 1;
                }
                this.SetDirection(MoveDirection.LEFT);
            }
        }
        else
        {
            return;
        }

        // Cells the enemy occupies now, so IsBlocked ignores overlap with its own old footprint.
        ArrayList roleBlocks = new ArrayList();
        for (int i = attribute.volume - 1; i >= 0; i--)
        {
            for (int j = attribute.volume - 1; j >= 0; j--)
            {
                roleBlocks.Add(new Point(currentPoint.x + i, currentPoint.y + j));
            }
        }
        int x = currentPoint.x;
        int y = currentPoint.y;
        Point moveTo = new Point(currentPoint.x, currentPoint.y);
        // Walks one cell per loop toward the target and keeps the last free origin; the sign from
        // compare is fixed because currentPoint does not change inside the loop.
        while (x != to.x || y != to.y)
        {
            x += compare(to.x, currentPoint.x);
            y += compare(to.y, currentPoint.y);
            Point testBlock = new Point(x, y);

            if (IsBlocked(testBlock, roleBlocks))
            {
                break;
            }
            moveTo = testBlock;
        }

        tp.from = transform.position;
        tp.to = moveTo.ToVector3();
        // Distance / 10 makes a push faster than a walk, and onFinished is cleared so no earlier
        // listener runs at the end.
        tp.duration = Vector3.Distance(tp.from, tp.to) / 10.0f;
        tp.onFinished.Clear();
        tp.ResetToBeginning();
        tp.PlayForward();

        // The grid position updates at once, while the tween is still moving the model.
        this.currentPoint.x = moveTo.x;
        this.currentPoint.y = moveTo.y;
        Game.UpdatePosition(this, currentPoint.x, currentPoint.y, attribute.volume);
    }

    /// <summary>
    /// Reports true if any footprint cell at the tested origin is off the grid, holds another game
    /// object, a rock, an HP bottle or a trap.
    /// </summary>
    private bool IsBlocked(Point testBlock, ArrayList roleBlocks)
    {
        for (int i = attribute.volume - 1; i >= 0; i--)
        {
            for (int j = attribute.volume - 1; j >= 0; j--)
            {
                if (testBlock.x + i < 0 || testBlock.x + i >= Constance.w || testBlock.y + j < 0 || testBlock.y + j >= Constance.h)
                {
                    return true;
                }

                Point cell = new Point(testBlock.x + i, testBlock.y + j);
                if (roleBlocks.Contains(cell))
                {
                    continue;
                }

                if (Game.GetGameObjectsByPosition(cell.x, cell.y).Count > 0)
                {
                    return true;
                }
                Block block = Game.GetBlock(cell.x, cell.y);
                if (block.HasRock())
                {
                    return true;
                }
                foreach (HPBottle bottle in HPBottle.bottles)
                {
                    if (bottle.currentPoint.x == cell.x && bottle.currentPoint.y == cell.y)
                    {
                        return true;
                    }
                }
                // Hitting a trap while being pushed still triggers it, and the push stops short of
                // that cell.
                foreach (Trap trap in Trap.traps)
                {
                    // Every new cell of the footprint is checked against traps, as in IsOnTrap.
                    if (trap.currentPoint.x == cell.x && trap.currentPoint.y == cell.y)
                    {
                        trap.PlayDestroy();
                        this.AddBuff(trap.buffConfig);
                        // Trap damage is 5% of maxHp with a minimum of 1, e.g. maxHp 10 gives 0.5,
                        // which becomes 1.
                        this.ChangeHP(Mathf.Max(1, attribute.maxHp * 0.05f), false, Property.white);
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the sign of a - b as -1, 0 or 1.
    /// </summary>
    private static int compare(int a, int b)
    {
        if (a > b)
        {
            return 1;
        }
        if (a < b)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// Triggers only the first trap found under the footprint; the true result stops the remaining
    /// path in MoveEnd.
    /// </summary>
    private bool IsOnTrap()
    {
        foreach (Trap trap in Trap.traps)
        {
            for (int i = attribute.volume - 1; i >= 0; i--)
            {
                for (int j = attribute.volume - 1; j >= 0; j--)
                {
                    Point cell = new Point(currentPoint.x + i, currentPoint.y + j);
                    if (trap.currentPoint.x == cell.x && trap.currentPoint.y == cell.y)
                    {
                        trap.PlayDestroy();
                        this.AddBuff(trap.buffConfig);
                        // Unlike the push case, the enemy is also set to idle here.
                        this.PlayIdle();
                        this.ChangeHP(Mathf.Max(1, attribute.maxHp * 0.05f), false, Property.white);
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public void SetDrop(int dropId)
    {
        this.dropId = dropId;
    }

    public void SetBoss(bool b)
    {
        this.boss = b;
        this.hpBar.ShowBoss(b);
    }

    public void SetSkill(int skillId, int skillCondition)
    {
        this.specSkill = Config.GetInstance().GetSkillConfig(skillId);
        this.skillCondition = skillCondition;
    }

    public bool IsBoss()
    {
        return this.boss;
    }

    /// <summary>
    /// Resets the turn state so this enemy can act again.
    /// </summary>
    public void Idle()
    {
        state = state_idle;
    }

    public override bool IsIdle()
    {
        return state == state_idle;
    }

    public override bool IsAction()
    {
        return state == state_action;
    }

    public bool IsActed()
    {
        return state == state_acted;
    }



    /// <summary>
    /// A positive hp is damage; zero or negative bypasses the shield and is subtracted directly, so
    /// a negative value raises HP without any cap shown here.
    /// </summary>
    public override void ChangeHP(float hp, bool crit, Property prop)
    {
        // The number pops up even when the shield absorbs the hit or the enemy is already dead.
        this.effectObject.PlayNum((int)hp, crit, (int)prop);
        if (hp > 0)
        {
            this.effectObject.PlayHit(this.model.renderer.sortingOrder + 1);
            // The second TweenPosition plays a small recoil, skipped while one is still running.
            TweenPosition tp = model.GetComponents<TweenPosition>()[1];
            if (!tp.enabled)
            {
                tp.from = model.transform.localPosition;
                tp.to = tp.from + new Vector3(0.2f, 0, 0);
                tp.ResetToBeginning();
                tp.PlayForward();
            }
        }
        if (this.dead)
        {
            return;
        }
        if (hp > 0)
        {
            // The shield absorbs a hit it can fully cover and HP stays untouched. Otherwise the
            // shield is used up, its effect is removed and only the excess reaches HP, e.g.
            // shield 5, hit 12 gives 7 damage.
            if (this.attribute.sheild >= hp)
            {
                // The cast truncates, e.g. shield 5 and hit 3.7 leave a shield of 2.
                this.attribute.sheild -= (int)hp;
                return;
            }
            this.RemoveEffect(CharactorEffectType.SHIELD);
            hp -= this.attribute.sheild;
            this.attribute.sheild = 0;
        }
        this.attribute.hp -= hp;
        if (this.attribute.hp <= 0)
        {
            this.Dead();
        }
        // The bar refreshes even after Dead() has been called in the same step.
        this.hpBar.SetHP(this.attribute.hp / this.attribute.maxHp);
    }
    public override void PlayDead()
    {
        // Remove is scheduled before anything else, so cleanup runs 0.5 s later.
        Invoke("Remove", 0.5f);
        if (this == null)
        {
            return;
        }
        SetHoldBlocks(new ArrayList());
        if (model != null)
        {
            model.PlayDead();
        }
    }
    void Remove()
    {
        // The drop event is dispatched before the enemy leaves the game lists and its object is
        // destroyed.
        TryDrop();
        Game.RmoveEnemy(this);
        GameObject go = Instantiate(deadEffect) as GameObject;
        // Places the death effect at the model's offset position and copies its volume-based
        // scale.
        go.transform.position = this.transform.position + model.transform.localPosition;
        go.transform.localScale = model.transform.localScale;
        Destroy(this.gameObject);
    }
    void TryDrop()
    {
        // A dropId of zero or less means no drop.
        if (dropId > 0)
        {
            EventDispather.DispatchEvent(new GameEvent(EventName.DROP_ITEM, this, dropId));
        }
    }

    /// <summary>
    /// Reports this role to other code as a monster.
    /// </summary>
    public override int GetType()
    {
        return TYPE_MONSTER;
    }
    public override void PlaySkillAttack()
    {
        GameObject go = Instantiate(skillAttackEffect_pre) as GameObject;
        go.transform.position = transform.position;
        // The model's skill-attack animation starts only when the pre-effect animation finishes.
        go.GetComponent<SpriteAnimation>().OnFinished = new EventDelegate(_PlaySkillAttack);
    }
    void _PlaySkillAttack()
    {
        model.PlaySkillAttack(true);
    }
}
