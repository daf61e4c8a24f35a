using System.Collections;
using UnityEngine;

/// <summary>
/// Cross, Col and Row skills. The hit spreads from the caster one tile further every STEP_TIME
/// seconds; each tile shows an effect and damages whoever stands on it, once per target. A line
/// ends at the first rock, which is hit (and broken if the skill breaks rocks) but not passed.
/// </summary>
public class StepAttackSkill : Skill
{
	private const float STEP_TIME = 0.1f;
	private static readonly int[] DX = { 0, 1, 0, -1 };		// neighbours UP, RIGHT, DOWN, LEFT
	private static readonly int[] DY = { -1, 0, 1, 0 };
	private ArrayList steps = new ArrayList();
	private ArrayList skillObjects = new ArrayList();
	private ArrayList attackedList = new ArrayList();
	private bool crit;
	private float t = 0;
	private int step = 0;

	public StepAttackSkill(Role attackOne, SkillConfig skillConfig)
	{
		this.attackOne = attackOne;
		this.skillConfig = skillConfig;
		ArrayList area = AttRange.GetRangeByAttType(skillConfig.attack_type, skillConfig.range, attackOne.GetAttribute().volume, attackOne.currentPoint, attackOne.GetDirection());
		ArrayList rocks = new ArrayList();
		foreach (Rock rock in Rock.rocks)
		{
			rocks.Add(rock.currentPoint);
		}
		// Steps spread through the area from the tiles next to the caster, one neighbour further
		// per step; nothing spreads on from a rock tile.
		range = new ArrayList();
		ArrayList current = new ArrayList();
		foreach (Point point in area)
		{
			if (IsNextToCaster(point))
			{
				current.Add(point);
			}
		}
		while (current.Count > 0)
		{
			steps.Add(current);
			range.AddRange(current);
			ArrayList next = new ArrayList();
			foreach (Point point in current)
			{
				if (rocks.Contains(point))
				{
					continue;
				}
				for (int i = 0; i < 4; i++)
				{
					Point n = new Point(point.x + DX[i], point.y + DY[i]);
					if (area.Contains(n) && !range.Contains(n) && !next.Contains(n))
					{
						next.Add(n);
					}
				}
			}
			current = next;
		}
	}

	public override bool IsInAttIndex()
	{
		if (attackOne.IsInAttIndex())
		{
			crit = Game.Crit(attackOne.GetAttribute().crit);
			attackOne.PlaySkillAudio(skillConfig.sound1);
			return true;
		}
		return false;
	}

	public override bool Attacking()
	{
		t += Time.deltaTime;
		while (step < steps.Count && t >= step * STEP_TIME)
		{
			foreach (Point point in steps[step] as ArrayList)
			{
				HitPoint(point);
			}
			step++;
		}
		if (step < steps.Count)
		{
			return false;
		}
		foreach (Block block in rockBlocks)
		{
			block.DestoryRock();
		}
		return true;
	}

	public override bool AttackEnd()
	{
		// Ends when the last effect has destroyed itself and the caster is back in IDLE.
		if (skillObjects.Count > 0 && (skillObjects[skillObjects.Count - 1] as SkillObject) != null)
		{
			return false;
		}
		return attackOne.model.currentState == CharModel.State.IDLE;
	}

	public override void Clean()
	{
		foreach (SkillObject skillObject in skillObjects)
		{
			if (skillObject != null)
			{
				UnityEngine.Object.Destroy(skillObject.gameObject);
			}
		}
	}

	private void HitPoint(Point point)
	{
		SkillObject skillObject = ((GameObject)UnityEngine.Object.Instantiate(SkillObject_pre)).GetComponent<SkillObject>();
		skillObject.autoDestroy = true;
		skillObject.loop = 1;
		skillObject.res = skillConfig.res;
		skillObject.sound = skillConfig.sound2;
		skillObject.gameObject.transform.position = point.ToVector3();
		skillObjects.Add(skillObject);
		for (int j = 0; j < attackeds.Count; j++)
		{
			Role role = attackeds[j] as Role;
			if (role == null || !role.HasHoldPoint(point) || attackedList.Contains(role))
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
	}

	private bool IsNextToCaster(Point point)
	{
		Point o = attackOne.currentPoint;
		int last = Mathf.Max(1, attackOne.GetAttribute().volume) - 1;
		int dx = Mathf.Max(0, Mathf.Max(o.x - point.x, point.x - (o.x + last)));
		int dy = Mathf.Max(0, Mathf.Max(o.y - point.y, point.y - (o.y + last)));
		return dx + dy == 1;
	}
}
