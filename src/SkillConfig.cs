/// <summary>
/// One row of the skill table plus runtime flags that the casters set. The flag defaults suit
/// skills nobody configures (an enemy's special skill).
/// </summary>
public class SkillConfig
{
	public int id;
	public string name;
	public AttRangeType attack_type;
	public int ai;
	public int demageratio;	// ten-thousandths
	public int buff;
	public int buff_param;
	public int target;	// 1 = own side
	public int res;
	public int range;
	public int buff_odds;	// ten-thousandths
	public string sound1;
	public string sound2;
	public string desc;
	public int buff_round;

	public bool isSkill = true;
	public bool playInTarget = true;
	public bool IsDestoryRock = false;
	public bool spec = false;

	/// <summary>
	/// A separate copy: a caster's range and flags must not leak into other casters of the same
	/// skill id (hero and pet can share a special skill with different ranges).
	/// </summary>
	public SkillConfig Clone()
	{
		return (SkillConfig)MemberwiseClone();
	}
}
