/// <summary>
/// Item definition plus per-item level state. The atk and def properties return base values plus
/// per-level growth. Clone makes a level-1 copy of a definition, and Assign copies every field from
/// another item, including its level. The base values _atk and _def are private and tagged with
/// INIField names atk and def, and Clone and Assign pass them on through the property setters.
/// </summary>
public class ItemConfig
{
    public int id;
    public int exp;
    public int currentExp;
    public string name;
	public int type;		
	public int star;
	public Property property;
    public int level =1;
	public int crit;	
	[INIField("atk")]
    private int _atk;
	public int addatk;
    [INIField("def")]
    private int _def;
	public int adddef;
	public int combo_skill;
	public int[] combo_skill_condition;
	public int[] combo_skill_range;
	public int skill;
	public int skill_range;
	public int buffid;
	public int buff_value;
	public int sell;
    public string res;
    public string des;
    public int baobaoId;
    public int maxLevel;
    public int subType;
    public int rmb;

    public int atk
    {
        get
        {
            // Example: _atk 10, addatk 3 and level 4 give 10 + 3 × 3 = 19. At level 1 the result
            // is just the base.
            return _atk + (level - 1) * addatk;
        }
        set
        {
            // The setter writes the base, not the shown value, so at level 2 or above reading atk
            // back returns more than was assigned.
            _atk = value;
        }
    }

    public int def
    {
        get
        {
            return _def + (level - 1) * adddef;
        }
        set
        {
            _def = value;
        }
    }

	public ItemConfig Clone() {
		// Level resets to 1 while exp and currentExp are kept. The combo arrays are shared with
		// the source, not copied.
		return new ItemConfig {
		id = this.id,
level=1,
		name=this.name,
		type=this.type,		
		star=this.star,
		property	=this.property,
		crit	=this.crit,	
		atk	=this._atk,
		def	=this._def,
		addatk	=this.addatk,
		adddef	=this.adddef,
		combo_skill	=this.combo_skill,
		combo_skill_condition	=this.combo_skill_condition,
		combo_skill_range	=this.combo_skill_range,
		skill	=this.skill,
		skill_range	=this.skill_range,
		buffid	=this.buffid,
		buff_value	=this.buff_value,
		sell	=this.sell,
            res = this.res,
            des = this.des,
            maxLevel =this.maxLevel,
            baobaoId = this.baobaoId,
            exp = this.exp,
            currentExp = this.currentExp,
            subType = subType,
            rmb = this.rmb
        };
	}

	public void Assign(ItemConfig itemConfig) {
        this.id = itemConfig.id;
        this.level = itemConfig.level;
        this.name = itemConfig.name;
        this.type = itemConfig.type;
        this.star = itemConfig.star;
        this.property = itemConfig.property;
        this.crit = itemConfig.crit;
        // Base values go through the setters, so after this the atk and def properties include
        // growth for the level copied above.
        this.atk = itemConfig._atk;
        this.def = itemConfig._def;
        this.addatk = itemConfig.addatk;
        this.adddef = itemConfig.adddef;
        this.combo_skill = itemConfig.combo_skill;
        this.combo_skill_condition = itemConfig.combo_skill_condition;
        this.combo_skill_range = itemConfig.combo_skill_range;
        this.skill = itemConfig.skill;
        this.skill_range = itemConfig.skill_range;
        this.buffid = itemConfig.buffid;
        this.buff_value = itemConfig.buff_value;
        this.sell = itemConfig.sell;
        this.res = itemConfig.res;
        this.des = itemConfig.des;
        this.maxLevel = itemConfig.maxLevel;
        this.baobaoId = itemConfig.baobaoId;
        this.exp = itemConfig.exp;
        this.currentExp = itemConfig.currentExp;
        this.subType = itemConfig.subType;
        this.rmb = itemConfig.rmb;
    }
}
