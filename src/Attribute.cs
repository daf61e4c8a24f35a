/*
 * Holds the stats of a hero or monster. atk, def, maxHp and crit are read as stored base values
 * plus per-level growth, equipment and buff bonuses, and hp is kept at or below maxHp.
 */
using UnityEngine;

public class Attribute {
    public bool isMonster;//区分勇者和怪物

	public int id;
	public string name;
	public int addhp;
    public int addatk;
    public int adddef;
	public int quality;
	public int sell;

    public int combo_skill;
    public int[] combo_skill_condition;
    public int[] combo_skill_range;

    public int skill;
    public int skill_range;
		
	public int damageDown;  //伤害数值结局转化
	public int exp;

	private float _maxHp;
	public int level = 1;
	private float _hp;
	private int _atk;
	private int _def;
	private int _crit;
    public int speed;
    public int attack_addtion = 10000;
    public int mod;
    public int volume = 1; 
    public int normalSkill;
	public string description;
    /// <summary>
    /// 护盾，仅战斗时使用，计算方式：  MaxHP * sheild
    /// </summary>
	public float sheild;
    /// <summary>
    /// 装备加成
    /// </summary>
	public int atk_equip;
	public int def_equip;
    public int hp_other;
    /// <summary>
    /// 战斗buff加成
    /// </summary>
    public int hp_buff;
	public int atk_buff;
	public int def_buff;
    public int addPow;
    public float addition = 1f;
	public int crit_buff;
    /// <summary>
    /// 幸运值
    /// </summary>
    public int luck;
    /// <summary>
    /// 吸血（增加伤害量百分数） * 伤害量
    /// </summary>
	public int life_steal;
    /// <summary>
    ///  计算方式（1+ more_money 绝对值小于1） * getMoney;
    /// </summary>
	public int more_money;
    /// <summary>
    /// 计算方式（1+more_exp 绝对值小于1） * getExp;
    /// </summary>
	public int more_exp;
	public Property property;
    
    public float maxHp
    {
        // With base 100, addhp 10, level 3 and hp_buff 5, this gives 100 + 20 + 5 = 125; at level
        // 1 the growth term is zero.
        get { return _maxHp + addhp * (level - 1) + hp_buff + hp_other; }
        set { _maxHp = value; }
    }
    
    public float hp
    {
        get { return _hp; }
        // hp is clamped against maxHp only when set, with no lower bound, so a later drop in maxHp
        // does not lower a stored hp.
        set { _hp = value ; if (_hp > maxHp) _hp = maxHp; }
    }

    public int atk
    {
        // Works like maxHp: base 20, addatk 4, level 2 and atk_equip 3 give 27. Setting atk
        // replaces only the base.
        get { return _atk + addatk * (level - 1) + atk_equip + atk_buff ; }
        set { _atk = value; }
    }

    public int def
    {
        get { return _def + adddef * (level - 1) + def_equip + def_buff;}
        set { _def = value; }
    }

    public int crit
    {
        get { return _crit + crit_buff ;}
        set { _crit = value; }
    }

	/// <summary>
	/// Copies only the listed fields; level, def, crit, buffs and equipment keep their defaults,
	/// and the array fields point to the same arrays. hp goes through the clone's setter, so it is
	/// clamped to the copied base _maxHp, and atk stores the source's derived total as the clone's
	/// base.
	/// </summary>
	public Attribute Clone()
	{
        return new Attribute {
			id = id,
			name = name,
			property = property,
			quality = quality,
            _maxHp = _maxHp,
            hp = hp,
            atk = atk,
            addhp = addhp,
            addatk = addatk,
			sell = sell,
			speed = speed,
			volume = volume,
			description = description,
            mod = mod,
            normalSkill = normalSkill,
            combo_skill = combo_skill,
            combo_skill_condition = combo_skill_condition,
            combo_skill_range = combo_skill_range,
            skill = skill,
            skill_range = skill_range
        };
	}
}
