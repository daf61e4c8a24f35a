/*
 * A mutable grid cell that converts to world space and back, with grid x along x and grid y along
 * negative z, both scaled by block_w.
 */
using UnityEngine;

public class Point  {

	public int x,y;
	
	public Point(int x, int y){
		this.x = x;
		this.y = y;
	}
	
	public Vector3 ToVector3(){
		return new Vector3(x*Constance.block_w,0f,-y*Constance.block_w);
	}
	
	public static Point ToPoint(Vector3 v3){
		// Rounds to the nearest cell centre.
		int x = (int)Mathf.Round(v3.x/Constance.block_w);
		int y = (int)Mathf.Round(-v3.z/Constance.block_w);
		Point p = new Point(x,y);
		return p;
	}
	
	public Point Clone(){
		return new Point(x,y);
	}
	
	public override bool Equals (object obj)
	{
		if(obj == this )return true;
		if(!(obj is Point)){
			return false;
		}
		Point p = obj as Point;
		if(p.x == x && p.y == y ){
			return true;
		}
		return base.Equals (obj);
	}
	
	public int GetDistance(Point p){
		// Chebyshev distance, the larger of the two axis gaps: (1,1) to (4,3) is 3.
		if(Mathf.Abs(p.x - x) >= Mathf.Abs(p.y-y)){
			return Mathf.Abs(p.x-x);
		}else{
			return Mathf.Abs(p.y-y);					
		}
	}
}
