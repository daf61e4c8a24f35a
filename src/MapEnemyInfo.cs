/*
 * Enemy placed on a map: stats, boss flags, skill, a single drop value and a Point position.
 */
using UnityEngine;

public class MapEnemyInfo
{
	public int id;
	public int crit;	
	public int hp;
	public int atk;
	public int def;
	public bool boss;
	public bool bigBoss;
	public int skill;
	public int skillCondition;
	public int drop;
	public Point point;
}
