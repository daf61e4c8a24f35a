/*
 * Runs one follower in a chain linked through nextBaoBao that walks a shared grid path, attacking
 * at each point it reaches. Each hop tweens to the next point, times its end with Invoke just
 * before the tween finishes, then plays a normal attack whose finish starts or resumes the next
 * follower and decides whether to hop again, idle, retreat or leave. Path, step limit, stop flag,
 * busy state and start point are pushed down the chain recursively. ComboSkill and PlaySpecSkill
 * are separate runs that walk or teleport, fire a skill and end in Disactive, which hides the
 * follower and resets its counters.
 */
using System.Collections;
using UnityEngine;

public class BaoBao : Role {

    /// <summary>
    /// 属性
    /// </summary>
    public Property property;

    private int skillStep = 6;

    /// <summary>
    /// Same list instance for every follower in the chain (see SetMovePath), indexed by
    /// currentStep, so index n is the point reached on hop n+1.
    /// </summary>
    private ArrayList movePath;
    /// <summary>
    /// Tween speed in world units per second; a hop's duration is distance / speed, so a one-unit
    /// hop takes 0.25 s.
    /// </summary>
    private float speed = 4f;
    public bool isMoving = false;

    public bool isAttacking = false;
    /// <summary>
    /// First TweenPosition on this object, reused for every hop; its onFinished is cleared each hop
    /// and the hop end is driven by Invoke instead.
    /// </summary>
    private TweenPosition tp;

    public SkillConfig normalAttackSkill;
    public SkillConfig comboSkill;
    public SkillConfig specSkill;

    public GameObject enterExitEffect;
    public BaoBao nextBaoBao;

    /// <summary>
    /// 宝宝序号
    /// </summary>
    public int index;

    /// <summary>
    /// 查找点数组开始的下标
    /// </summary>
    public int moveIndex;

    /// <summary>
    /// 当前步数
    /// </summary>
    private int currentStep = 0;

    /// <summary>
    /// 最大步数
    /// </summary>
    private int maxStep = 0;

    /// <summary>
    /// Looked up by name in Start; the chain reads its buffs, position, grid point and facing, and
    /// toggles team visibility through it.
    /// </summary>
    private MainRole hero;

    /// <summary>
    /// 是否被拖住
    /// </summary>
    public bool stopAtMaxStep = false;

    public GameObject skillAttackEffect_pre;

    // Use this for initialization
    void Start() {
        // Needs a scene object named Hero carrying a MainRole.
        hero = GameObject.Find("Hero").GetComponent<MainRole>();

        model.direction = MoveDirection.UP;

        tp = GetComponents<TweenPosition>()[0];

        // The flags set after each lookup choose whether the skill plays on its target, breaks
        // rocks and counts as a skill; specSkill also takes its range from the attribute.
        normalAttackSkill = Config.GetInstance().GetSkillConfig(1001);
        normalAttackSkill.playInTarget = true;
        normalAttackSkill.IsDestoryRock = false;
        normalAttackSkill.isSkill = false;

        comboSkill = Config.GetInstance().GetSkillConfig(attribute.combo_skill);
        comboSkill.playInTarget = true;
        comboSkill.IsDestoryRock = true;

        specSkill = Config.GetInstance().GetSkillConfig(attribute.skill);
        specSkill.playInTarget = false;
        specSkill.IsDestoryRock = true;
        specSkill.range = attribute.skill_range;
        specSkill.spec= true;
        
        // The follower stays hidden until Move or _PlaySpecSkill activates it.
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update() {

        //层
        SortY();
    }

    void SortY()
    {
        // Higher z draws behind: z 2.35 gives order -23, z 1.0 gives -10.
        model.renderer.sortingOrder = -(int)(transform.localPosition.z * 10);
    }

    /// <summary>
    /// Passes the same list reference down the whole chain, so every follower indexes the same
    /// points.
    /// </summary>
    public override void SetMovePath(ArrayList movePath) {
        this.movePath = movePath;
        if (nextBaoBao != null) {
            nextBaoBao.SetMovePath(movePath);
        }
    }

    /// <summary>
    /// 设置最大步数
    /// </summary>
    /// <param name="step"></param>
    /// <param name="b">赋值是累加</param>
    public void MaxStep(int step, bool b) {
        // With b the limit is taken as given; otherwise it only grows to step - moveIndex - 1,
        // e.g. step 8 with moveIndex 2 offers 5, replacing a limit of 3 but not one of 6. Every
        // follower gets the same step and subtracts its own moveIndex.
        if (b) {
            maxStep = step;
        }
        else {
            if (step - moveIndex - 1 >= maxStep) {
                maxStep = step - moveIndex - 1;
            }
        }
        if (nextBaoBao != null) {
            nextBaoBao.MaxStep(step, b);
        }
    }

    /// <summary>
    /// 被拖
    /// </summary>
    public void StopHere() {
        stopAtMaxStep = true;//true为主动停止，false为主动停止后又被拖到
        // Propagates so every follower behind this one also stops at its limit.
        if (nextBaoBao != null) {
            nextBaoBao.StopHere();
        }
    }

    private void EnterExitEffect()
    {
         // Spawned at the current position when the follower starts (after 0.1 s) and at the end
         // of Disactive.
         GameObject obj = (GameObject)Instantiate(enterExitEffect);
           obj.transform.position = transform.position;
    }

    /// <summary>
    /// 开始跟随行走
    /// </summary>
    public override void Action() {
        // With an empty path the follower stays hidden and idle, and since onActionFinish never
        // runs the next follower is not started either.
        if (movePath.Count == 0) {
            return;
        }
        isMoving = true;
        // Replaces the follower's buffs with clones of each buff the hero holds right now.
        CleanBuff();
        foreach (BuffConfig bc in hero.buffs)
        {
            AddBuff(bc.Clone());
        }
        EventDispather.DispatchEvent(new GameEvent(EventName.BAOBAO_ACTIVE, this));
        // Effect at 0.1 s, first hop at 0.3 s; Move is what makes the object visible.
        Invoke("EnterExitEffect", 0.1f);
        Invoke("Move", 0.3f);
    }

    /// <summary>
    /// 向前面移动
    /// </summary>
    private void Move() {
        model.Move();
        gameObject.SetActive(true);
        
        // currentStep counts hops taken; before the increment it is the index of the point this
        // hop goes to.
        Point p = movePath[currentStep] as Point;
        currentStep++;

        tp.from = transform.localPosition;
        tp.to = p.ToVector3();
        tp.onFinished.Clear();
        tp.duration = Vector3.Distance(tp.from, tp.to) / speed;

        // Hop end is timed with Invoke rather than the tween callback cleared above, 0.02 s early,
        // e.g. at 0.23 s for a 0.25 s hop.
        Invoke("MoveEnd", tp.duration - 0.02f);


        tp.ResetToBeginning();
        tp.PlayForward();

        // Same x means a vertical hop, facing UP or DOWN by z; any x change faces RIGHT or LEFT.
        if (tp.to.x == tp.from.x) {
            if (tp.to.z < tp.from.z) {
                model.direction = MoveDirection.DOWN;
            }
            else {
                model.direction = MoveDirection.UP;
            }
        }
        else {
            if (tp.to.x > tp.from.x) {
                model.direction = MoveDirection.RIGHT;
            }
            else
            {
                model.direction = MoveDirection.LEFT;
            }
        }
    }

    /// <summary>
    /// 移动结束
    /// </summary>
    private void MoveEnd() {

        // The grid point is committed only when the hop ends, so during the tween currentPoint
        // still holds the previous cell.
        currentPoint.x = (movePath[currentStep - 1] as Point).x;
        currentPoint.y = (movePath[currentStep - 1] as Point).y;

        TryAttack();
    }
    /// <summary>
    /// 尝试攻击
    /// </summary>
    private void TryAttack() {
        PlayNormalAttack();
    }

    private void PlayNormalAttack() {
       
        isAttacking = true;
        // Damage bonus grows by 0.1 per hop after the first: hop 1 gives 1.0, hop 4 gives 1.3.
        attribute.addition = 1f + (currentStep - 1) / 10f;

        Skill skill = SkillManager.PlaySkill(this, normalAttackSkill);
        // The attack finish, not the hop end, drives the next hop and the next follower.
        skill.SetOnFinishListener(onActionFinish);
    }

    private void onActionFinish() {
        isAttacking = false;

        // After this follower's first hop the next one gets its full start through Action; after
        // later hops it only resumes, through DoNextAction, if it is idle and under its own limit.
        if (nextBaoBao != null) {
            if (currentStep == 1) {//第一个动作
                nextBaoBao.Action();
            }
            else if (currentStep > 1) {//以后每走一步 就让下一个宝宝也走
                nextBaoBao.DoNextAction();
            }
        }

        // When stopped by StopHere, the follower leaves the board after the same hop that would
        // otherwise end its walk, instead of idling there.
        if (stopAtMaxStep && currentStep - 1 == maxStep) {//被车拖住，但是不影响自己
            stopAtMaxStep = false;
            isMoving = false;
            model.Idle(); //IDLE动画
            Invoke("Disactive", 0.3f);
        }
        else if (currentStep <= maxStep) {
            Move();
        }
        else if (currentStep > maxStep) {
            if (hero.transform.position == transform.position) {//刚好停在主角位置
                // Ending on the hero's tile steps the counter back one; if that is still at or
                // past Count - moveIndex - 1, the follower retreats through MoveBack instead of
                // idling.
                currentStep--;
                if (currentStep >= movePath.Count - moveIndex - 1) {
                    MoveBack();
                    return;
                }
            }
            isMoving = false;
            model.Idle();
        }
    }
    /// <summary>
    /// 下一个宝宝走一步。以后每一步都是
    /// </summary>
    public void DoNextAction() {
        if (!isMoving && currentStep <= maxStep) {//刚开始判断一下，要往前走
            isMoving = true;
            Move();
        }
    }
    /// <summary>
    /// 返回（暂停移动）
    /// </summary>
    private void MoveBack() {
        // Retreat stops once currentStep is below Count - moveIndex - 1; the limit is pinned there
        // and the facing turned two places modulo 4. E.g. Count 10, moveIndex 2: from currentStep
        // 8 it walks back to points 7 and 6, then stops with currentStep and maxStep 6.
        if (currentStep < movePath.Count - moveIndex - 1) {
            isMoving = false;
            model.Idle();
            maxStep = currentStep;
            model.direction = (MoveDirection)(((int)model.direction + 2) % 4);
            return;
        }

        currentStep--;

        Point p = movePath[currentStep] as Point;

        tp.from = transform.localPosition;
        tp.to = p.ToVector3();
        tp.duration = Vector3.Distance(tp.from, tp.to) / speed;

        tp.onFinished.Clear();
        // Re-enters itself 0.02 s before the tween ends, one point back per call.
        Invoke("MoveBack", tp.duration - 0.02f);

        tp.ResetToBeginning();
        tp.PlayForward();

        if (tp.to.x == tp.from.x) {
            if (tp.to.z > tp.from.z) {
                model.direction = MoveDirection.UP;
            }
            else {
                model.direction = MoveDirection.DOWN;
            }
        }
        else {
            if (tp.to.x > tp.from.x) {
                model.direction = MoveDirection.RIGHT;
            }
            else {
                model.direction = MoveDirection.LEFT;
            }
        }
    }

    public override void ComboSkill()
    {
        isAttacking = true;
        // A last condition of 0 means no combo; the turn passes straight on through ActionEnd.
        if(attribute.combo_skill_condition[attribute.combo_skill_condition.Length - 1] == 0)
        {
            ActionEnd();
            return;
        }
        // Picks the highest tier whose threshold the path position meets: conditions {3, 6, 9}
        // with currentStep + moveIndex = 7 fail 9, match 6 and use combo_skill_range[1].
        for (int i = attribute.combo_skill_condition.Length - 1; i >= 0; i--)
        {
            if(currentStep + moveIndex >= attribute.combo_skill_condition[i])
            {
                // Unless target is 1, the combo goes ahead only if something other than the hero
                // stands in range around the hero's cell and facing; otherwise it is skipped
                // through ActionEnd.
                if (comboSkill.target != 1)
                {
                    int range = attribute.combo_skill_range[i];
                    comboSkill.range = range;
                    ArrayList monsters = new ArrayList();

                    ArrayList points = AttRange.GetRangeByAttType(comboSkill.attack_type, range, 1, hero.currentPoint, hero.model.direction);

                    // 63 points is the full 7x9 board; a whole-board combo leaves rocks standing,
                    // any smaller one breaks them.
                    comboSkill.IsDestoryRock = points.Count != Constance.w * Constance.h;

                    foreach (Point p in points)
                    {
                        monsters.AddRange(Game.GetGameObjectsByPosition(p.x, p.y));
                    }
                    monsters.Remove(hero);
                    if (monsters.Count > 0)
                    {
                        GotoAndPlaySkill();
                    }
                    else {
                        ActionEnd();
                    }
                }
                else {
                    GotoAndPlaySkill();
                }
                return;
            }
        }
        // No tier met: no combo, but the turn still passes to the next follower.
        ActionEnd();
    }

    private void GotoAndPlaySkill()
    {
        isMoving = true;
        model.Move();
        // 英雄宝宝特殊处理
        if (comboSkill.attack_type != AttRangeType.Heal && comboSkill.attack_type != AttRangeType.Heal2)
        {
            // Heal combos keep the team visible; others hide everyone but this follower until
            // ShowTeam runs in ActionEnd or Disactive.
            hero.HideTeamWithout(gameObject);
        }

        // 到达目标点
        if (currentStep >= movePath.Count)
        {
            isMoving = false;
            attribute.addition = 1f + (currentStep - 1) / 10f;
            Skill skill = SkillManager.PlaySkill(this, comboSkill);
            skill.SetOnFinishListener(ActionEnd);
            return;
        }

        Point p = movePath[currentStep] as Point;

        // Unlike Move, the grid point is updated as the hop starts.
        currentPoint.x = p.x;
        currentPoint.y = p.y;
       
        currentStep++;

        tp.from = transform.localPosition;
        tp.to = p.ToVector3();
        tp.onFinished.Clear();
        tp.duration = Vector3.Distance(tp.from, tp.to) / speed;

        Invoke("GotoAndPlaySkill", tp.duration - 0.02f);


        tp.ResetToBeginning();
        tp.PlayForward();

        if (tp.to.x == tp.from.x)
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
        else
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

    private void ActionEnd()
    {
        isAttacking = false;
        // 英雄宝宝特殊处理
        hero.ShowTeam();

        if (nextBaoBao != null)
        {
            // Combo turns pass down the chain 0.2 s apart while this follower leaves after 0.3 s.
            nextBaoBao.Invoke("ComboSkill", 0.2f);
        }
        Invoke("Disactive", 0.3f);
    }

    public void Ready()
    {
        // Marks the whole chain busy, so IsAction reports true before any combo starts.
        isAttacking = true;
        if (nextBaoBao != null)
        {
            nextBaoBao.Ready();
        }
    }

    public override void PlaySpecSkill()
    {
        // 英雄宝宝特殊处理
        if (specSkill.attack_type != AttRangeType.Heal && specSkill.attack_type != AttRangeType.Heal2)
        {
            hero.HideTeamWithout(gameObject);
        }

        isAttacking = true;
        
        // Starts from the hero's tile and position instead of walking the path.
        transform.position = hero.transform.position;
        currentPoint.x = hero.currentPoint.x;
        currentPoint.y = hero.currentPoint.y;
        
        EventDispather.DispatchEvent(new GameEvent(EventName.BAOBAO_ACTIVE, this));
        Invoke("_PlaySpecSkill",0.5f);
    }

    void _PlaySpecSkill()
    {
        gameObject.SetActive(true);
        // The special skill gets no path bonus.
        attribute.addition = 1f;
        Skill skill = SkillManager.PlaySkill(this, specSkill);
        skill.SetOnFinishListener(onSpecSkillFinish);
    }

    private void onSpecSkillFinish()
    {
        isAttacking = false;
        Invoke("Disactive", 0.3f);
    }

    void Disactive()
    {
        hero.ShowTeam();

        // Zeroing the counters makes the next run start from path index 0 with a fresh limit.
        currentStep = 0;
        maxStep = 0;
        gameObject.SetActive(false);
        EventDispather.DispatchEvent(new GameEvent(EventName.BAOBAO_DISACTIVE, this));
        EnterExitEffect();
    }

    public override void ChangeHP(float hp, bool crit, Property prop)
    {
        // Only negative changes count: they go to the hero without crit, and positive changes to
        // the follower are dropped.
        if (hp < 0)
        {
            hero.ChangeHP(hp, false, prop);
        }
    }

    public override void SetPoint(Point point)
    {
        base.SetPoint(point);
        if (nextBaoBao != null)
        {
            // Each follower further down gets its own clone rather than the same Point instance.
            nextBaoBao.SetPoint(point.Clone());
        }
    }

    public override bool IsAction()
    {
        if (isMoving || isAttacking)
        {
            return true;
        }
        return false;
    }

    public override int GetType()
    {
        return TYPE_FOLLOWER;
    }

    public override void PlaySkillAttack()
    {
        GameObject obj = (GameObject)Instantiate(skillAttackEffect_pre);
        // The effect sits 0.5 z units off the follower; the model's skill attack plays when the
        // effect's animation finishes.
        obj.transform.position = transform.position + new Vector3(0f,0f, 0.5f);
        obj.GetComponent<SpriteAnimation>().OnFinished = new EventDelegate(_PlaySkillAttack);
    }
    
    void _PlaySkillAttack()
    {
        model.PlaySkillAttack(true);
    }
}
