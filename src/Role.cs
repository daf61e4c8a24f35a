/*
 * Base component for a unit on the battle grid. It holds the unit's Attribute data, grid cell,
 * dizzy flag and list of active buffs, and forwards animation calls to its CharModel and status
 * visuals to its CharactorEffect. Many hooks, such as ChangeHP, Action, MoveTo and HitBack, are
 * empty virtual methods for subclasses to fill. Buffs flow through AddBuff, which changes
 * attribute fields and shows a visual, then UpdateBuff, which counts rounds down per call, then
 * RemoveBuff, which resets some fields and hides the visual. SetAttribute must run before any
 * method that reads attribute.
 */
using UnityEngine;
using System.Collections;

public class Role : MonoBehaviour {
    public const int TYPE_MONSTER = -1;
    public const int TYPE_FOLLOWER = 1;
    public const int TYPE_HERO = 1;
    public CharModel model;                                                         //模型
    public CharactorEffect effectObject;                                            //状态特效
    protected Attribute attribute;                                                  //人物属性
    public Point currentPoint = new Point ( 0, 0 );                                 //在网格上的位置
    public ArrayList buffs = new ArrayList();                                       //BUFF列表
    public bool dead = false;                                                       //人物是否死亡
    /// <summary>
    /// Set by buff types 11 and 12, cleared when either is removed, and read through IsDizzy.
    /// </summary>
    private bool dizzy = false;                                                     //是否被击晕

    /// <summary>
    /// 设置人物模型ID
    /// </summary>
    public virtual void SetModelID(int id, int model = 1) {
        this.model.model = model;
        this.model.SetID(id);
        this.model.Play();
    }

    /// <summary>
    /// 设置人物属性
    /// </summary>
    /// <param name="attribute">属性数据</param>
    public virtual void SetAttribute(Attribute attribute) {
        this.attribute = attribute;
    }

    /// <summary>
    /// 取得属性
    /// </summary>
    public Attribute GetAttribute() {
        return attribute;
    }

    /// <summary>
    /// 设置当前位置
    /// </summary>
    /// <param name="point">位置坐标</param>
    public virtual void SetPoint(Point point) {
        this.currentPoint = point;
        // Grid point and transform are updated together, and localPosition makes the position
        // relative to the parent transform.
        this.transform.localPosition = point.ToVector3();
    }

    /// <summary>
    /// 判断是否占领格子
    /// </summary>
    /// <param name="point">格子</param>
    public bool HasHoldPoint(Point point) {
        // The footprint is a volume-by-volume square extending from currentPoint toward +x and +y.
        // At (2,3) with volume 2 the role holds (2,3), (3,3), (2,4) and (3,4), and volume 0 holds
        // nothing.
        for (int i = 0; i < attribute.volume; i++) {
            for (int j = 0; j < attribute.volume; j++) {
                if (currentPoint.x + i == point.x && currentPoint.y + j == point.y) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 设置移动路径
    /// </summary>
    /// <param name="movePath">移动路径</param>
    public virtual void SetMovePath(ArrayList movePath){}

    /// <summary>
    /// 进行行为
    /// </summary>
    public virtual void Action(){}

    /// <summary>
    /// 判断是否能行动
    /// </summary>
    public virtual bool IsAction() {
        return true;
    }

    /// <summary>
    /// 判断是否站立
    /// </summary>
    public virtual bool IsIdle() {
        return model.currentState == CharModel.State.IDLE;
    }

    public virtual void PlayAttack() {
        model.PlayAttack(true);
    }

    public virtual void PlaySkillAttack() {
        model.PlaySkillAttack(true);

    }

    /// <summary>
    /// 释放组合技
    /// </summary>
    public virtual void ComboSkill() {
    }

    /// <summary>
    /// 判断动作是否到了关键帧
    /// </summary>
    public virtual bool IsInAttIndex() {
        // Skills call this to decide when to spawn their effects.
        return model.IsInAttIndex();
    }

    /// <summary>
    /// 判断是否在播放移动状态
    /// </summary>
    public virtual bool IsMoving() {
        return model.currentState == CharModel.State.MOVE;
    }

    /// <summary>
    /// 改变当前血量
    /// </summary>
    /// <param name="damage">伤害量</param>
    /// <param name="crit">是否暴击</param>
    /// <param name="prop">属性</param>
    public virtual void ChangeHP(float damage, bool crit, Property prop) {}

    /// <summary>
    /// 播放受击动作
    /// </summary>
    public virtual void PlayAttacked() {
        model.PlayAttacked();
    }

    /// <summary>
    /// 播放死亡动作
    /// </summary>
    public virtual void PlayDead() {
        
    }

    public virtual void Dead(){
        dead = true;
    }

    /// <summary>
    /// 播放站立动作
    /// </summary>
    public virtual void PlayIdle() {
        model.Idle();
    }

    /// <summary>
    /// 指定移动到某个点
    /// </summary>
    /// <param name="pos">必须是浮点坐标 Point.ToVector3()</param>
    public virtual void MoveTo(Vector3 pos) {
    }

    /// <summary>
    /// 人物是否死亡
    /// </summary>
    /// <returns></returns>
    public virtual bool IsDead() {
        return dead;
    }

    public virtual void PlaySpecSkill() {
    }

    /// <summary>
    /// 是否被弹晕
    /// </summary>
    /// <returns></returns>
    public bool IsDizzy() {
        return dizzy;
    }

    /// <summary>
    /// 添加BUFF
    /// </summary>
    /// <param name="buff"></param>
    public void AddBuff(BuffConfig buff) {
        // Every case of ExecutBuff returns true, so the attribute change is applied even for a
        // duplicate that is then not stored.
        if(ExecutBuff(buff)){
            // Contains and IndexOf use ArrayList equality. A matching entry is replaced only when
            // the new one has more rounds, and RemoveBuff first runs its attribute resets and
            // removes the visual before it is played again below.
            if(!buffs.Contains(buff))
                buffs.Add(buff);
            else{
                BuffConfig b = buffs[buffs.IndexOf(buff)] as BuffConfig;
                if(b.round < buff.round){
                    RemoveBuff(buff);
                    buffs.Add(buff);
                }
            }
            AddEffectByBuff(buff);
        }
    }

    /// <summary>
    /// 去除BUFF
    /// </summary>
    /// <param name="buff">BUFF</param>
    public void RemoveBuff(BuffConfig buff) {
        buffs.Remove(buff);
        RemoveEffectByBuff(buff);
        // Only types 2, 4 and 5 are reset here, to 10000, 0 and 0. Changes from other types, such
        // as hp_buff, sheild and life_steal, remain on the attribute after removal.
        switch(buff.type){
        case 2:
            attribute.attack_addtion = 10000;
            break;
        case 4:
            attribute.crit_buff = 0;
            break;
        case 5:
            attribute.damageDown = 0;
            break;
        }
    }

    /// <summary>
    /// 执行BUFF
    /// </summary>
    /// <returns><c>true</c>, if but was executed, <c>false</c> otherwise.</returns>
    /// <param name="buff">BUFF</param>
    public bool ExecutBuff(BuffConfig buff) {
        // Writes straight into the attribute using buff.param. Types 1, 4, 5, 6 and 8 accumulate
        // when applied again, while type 2 overwrites.
        switch(buff.type){
        case 1:
            attribute.hp_buff += buff.param;
            attribute.hp += buff.param;
            // hp and hp_buff are raised first, then ChangeHP receives a negative damage. The base
            // ChangeHP is empty, so the outcome depends on the subclass.
            ChangeHP(-buff.param, false, Property.white);
            return true;
        case 2:
            attribute.attack_addtion = buff.param;
            return true;
        case 4:
            // Adds a share of the crit not yet coming from buffs. Crit 2000, crit_buff 0 and param
            // 5000 add (2000-0)*0.5 = 1000, and the int cast drops fractions.
            attribute.crit_buff += (int)((attribute.crit - attribute.crit_buff) * (buff.param / 10000f));
            return true;
        case 5:
            attribute.damageDown += buff.param;
            return true;
        case 6:
            // Shield is a share of maxHp on a 1/10000 scale, so maxHp 1000 and param 2000 add 200.
            attribute.sheild += attribute.maxHp * (buff.param / 10000f);
            return true;
        case 8:
            attribute.life_steal += buff.param;
            return true;
        case 11:
            dizzy = true;
            return true;
        case 12:
            dizzy = true;
            return true;
        // Type 13 and unlisted types change nothing here but still count as executed.
        case 13:
            return true;
        default:
            return true;
        }
    }

    /// <summary>
    /// 更新Buff
    /// </summary>
    public void UpdateBuff() {
        for (int i = 0; i < buffs.Count; i++) {
            BuffConfig buff = buffs[i] as BuffConfig;
            // Each call counts as one round, and the round drops before expiry is checked, so a
            // buff with round 1 expires on the first call.
            buff.round--;
            switch(buff.type){
            case 14:
                // Poison passes 5 percent of maxHp, truncated, as positive damage each round:
                // maxHp 1000 gives 50.
                ChangeHP((int)(attribute.maxHp * 0.05f), false, Property.white);
                break;
            }
            if(buff.round <= 0){
                RemoveBuff(buff);
                // RemoveBuff shifts later entries down, so the index steps back to avoid skipping
                // the next buff.
                i--;
            }
        }
    }

    /// <summary>
    /// 根据BUFF添加状态
    /// </summary>
    /// <param name="buff">BUFF</param>
    private void AddEffectByBuff(BuffConfig buff) {
        switch(buff.type){
        case 2:
            PlayEffect(CharactorEffectType.POWUP);
            break;
        case 11:
            dizzy = true;
            PlayEffect(CharactorEffectType.ICE);
            break;
        case 12:
            dizzy = true;
            PlayEffect(CharactorEffectType.DIZZY);
            break;
        case 14:
            PlayEffect(CharactorEffectType.POSION);
            break;
        }
    }

    /// <summary>
    /// 根据BUFF移除状态
    /// </summary>
    /// <param name="buff">BUFF</param>
    private void RemoveEffectByBuff(BuffConfig buff) {
        switch(buff.type){
        case 2:
            RemoveEffect(CharactorEffectType.POWUP);
            break;
        case 11:
            // Removing either stun type clears dizzy, even while another stun buff is still in the
            // list.
            dizzy = false;
            RemoveEffect(CharactorEffectType.ICE);
            break;
        case 12:
            dizzy = false;
            RemoveEffect(CharactorEffectType.DIZZY);
            break;
        case 14:
            RemoveEffect(CharactorEffectType.POSION);
            break;
        }
    }

    /// <summary>
    /// 清除BUFF
    /// </summary>
    public void CleanBuff() {
        // Each RemoveBuff drops the first entry, so the loop ends once the list is empty.
        // Attribute resets follow RemoveBuff's rules.
        while(buffs.Count > 0) {
            BuffConfig buff = buffs[0] as BuffConfig;
            RemoveBuff(buff);
        }
    }

    /// <summary>
    /// 被击飞
    /// </summary>
    /// <param name="activeOne">击飞者</param>
    /// <param name="step">击飞步数</param>
    public virtual void HitBack(GameObject activeOne, int step) {
    }

    /// <summary>
    /// 设置方向
    /// </summary>
    /// <param name="direction">新方向</param>
    public virtual void SetDirection(MoveDirection direction){
        model.direction = direction;
    }

    /// <summary>
    /// 取得当前方向
    /// </summary>
    public virtual MoveDirection GetDirection(){
        return model.direction;
    }

    /// <summary>
    /// 装备武器
    /// </summary>
    /// <param name="weapon">武器数据</param>
    public void SetWeapon(ItemConfig weapon) {
        // Weapon values overwrite these attribute fields, including crit, rather than adding to
        // them.
        attribute.combo_skill = weapon.combo_skill;
        attribute.combo_skill_condition = weapon.combo_skill_condition;
        attribute.combo_skill_range = weapon.combo_skill_range;
        attribute.skill = weapon.skill;
        attribute.skill_range = weapon.skill_range;
        attribute.atk_equip = weapon.atk;
        attribute.def_equip = weapon.def;
        attribute.crit = weapon.crit;
        attribute.property = weapon.property;

        BuffConfig buff = Config.GetInstance().GetBuffConfig(weapon.buffid);
        if(buff != null){
            // Round 999 keeps the equipment buff for 999 UpdateBuff calls, and these fields are
            // set on the object GetBuffConfig returns.
            buff.round = 999;
            buff.value = weapon.buff_value;
            AddBuff(buff);
        }
    }

    /// <summary>
    /// 装备护具
    /// </summary>
    /// <param name="defense">护具数据</param>
    public void SetDefense(ItemConfig defense) {
        // Overwrites any def_equip value that SetWeapon stored.
        attribute.def_equip = defense.def;
        
        BuffConfig buff = Config.GetInstance().GetBuffConfig(defense.buffid);
        if(buff != null){
            buff.round = 999;
            buff.value = defense.buff_value;
            AddBuff(buff);
        }        
    }

    /// <summary>
    /// 取得类型
    /// </summary>
    public virtual int GetType(){
        // Returns an int type tag and hides object.GetType for calls made through Role. Subclasses
        // override it, and skills compare it with TYPE_HERO to count hits.
        return TYPE_MONSTER;
    }

    /// <summary>
    /// 播放状态
    /// </summary>
    /// <param name="type">Type.</param>
    public void PlayEffect(CharactorEffectType type){
        effectObject.PlayEffect(type);
    }

    /// <summary>
    /// 移除状态
    /// </summary>
    /// <param name="type">Type.</param>
    public void RemoveEffect(CharactorEffectType type){
        effectObject.RemoveEffect(type);
    }

    /// <summary>
    /// 隐藏人物
    /// </summary>
    public void Hide(){
        // iTween fades the object's colour alpha to 0 over 0.2 seconds, and Show fades it back to
        // 1.
        iTween.ColorTo(this.gameObject, new Color(1,1,1,0), 0.2f);
    }

    /// <summary>
    /// 显示人物
    /// </summary>
    public void Show(){
        iTween.ColorTo(this.gameObject, new Color(1,1,1,1), 0.2f);
    }
    
    /// <summary>
    /// 播放普通攻击音效
    /// </summary>
    public void PlayNormalAttackAudio(){
        // The clip is chosen by attribute.mod, volume comes from BMGPlayer.soundVolue, and nothing
        // plays if the resource is missing.
        audio.clip = Resources.Load("Audio/Skill/A"+attribute.mod) as AudioClip;
		audio.volume = BMGPlayer.soundVolue;
        if(audio.clip != null) {
            audio.Play();
        }        
    }

    /// <summary>
    /// 播放受击音效
    /// </summary>
    public void PlayAttackedAudio(SkillConfig skill){
        // A null skill plays no sound.
        if(skill == null)
            return;

        audio.clip = Resources.Load("Audio/Skill/"+skill.sound2) as AudioClip;
		audio.volume = BMGPlayer.soundVolue;        
        if(audio.clip != null) {
            audio.Play();
        }        
    }

    /// <summary>
    /// 播放技能音效
    /// </summary>
    /// <param name="sound">Sound.</param>
    public void PlaySkillAudio(string sound){
        audio.clip = Resources.Load("Audio/Skill/"+sound) as AudioClip;
		audio.volume = BMGPlayer.soundVolue;
        if(audio.clip != null) {
            audio.Play();
        }
    }
}
