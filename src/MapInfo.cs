/*
 * A plain data record of one map's settings and enemy list.
 */
using UnityEngine;
using System.Collections;

public class MapInfo  {
	public int mapId;
	public int round;
	public int rock;
	public int hpBottle;
	public int hpRock;
	public int trap;
	public ArrayList enemys;
}
