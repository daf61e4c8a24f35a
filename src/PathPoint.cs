/*
 * A grid cell with a stay time; point fills one reused Vector2 field and returns a copy, because
 * Vector2 is a struct.
 */
using UnityEngine;

public class PathPoint  {
	public int x,y;
	public float stayTime;
	public Vector2 point { 
		get{ 
			p.x = x;p.y = y;
			return p;
		} 
	}
	public Vector2 localPosition{ get{
		return BattleUtils.GridToPosition(point);
	} }
	
	public bool Equals(PathPoint p){
		if(p.x == x && p.y ==y)
		return true;
		return false;
	}
	
	private Vector2 p ;
}
