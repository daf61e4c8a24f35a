/*
 * Holds an enemy and a path list set through SetMovePath; the virtual Update here does nothing.
 */
using System.Collections;

public class AI {
	protected ArrayList pathPoints;
	public Enemy enemy;

	/// <summary>
	/// 每帧调用Enemy Update
	/// </summary>
	public virtual void Update(){
		
	}

	public void SetMovePath(ArrayList pathPoints)
	{
		this.pathPoints = pathPoints;
	}
}
