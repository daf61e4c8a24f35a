/*
 * Holds per-level hero stats, keyed by level in Config, that can be turned into an Attribute.
 */
using System;
using UnityEngine;


public class HeroAttributeConfig
{


	public int level;
	public int hp;
	public int atk;
	public int def;

    public HeroAttributeConfig(){
    }

	public Attribute GetAttribute()
	{

		// maxHp and hp both take hp, so the Attribute starts at full health.
		return new Attribute(){maxHp=hp,hp=hp,atk=atk,def=def};
	}
}
