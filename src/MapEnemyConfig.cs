/*
 * Enemy template: stats, boss flags, skill and condition, plus five parallel slots of drop ids and
 * odds.
 */
using UnityEngine;

public class MapEnemyConfig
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
	public int[] drops=new int[5];
	public int[] odds=new int[5];
}
