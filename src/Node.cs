/// <summary>
/// 网格点
/// </summary>
public class Node {
	public int x;
	public int y;
	/// <summary>
	/// Astar keeps g plus h here and sorts open nodes by it.
	/// </summary>
	public float f;
	public float g;
	public float h;
	public Node parent;
	public bool walkable = true;
	/// <summary>
	/// Astar multiplies its step cost by this when entering the node.
	/// </summary>
	public float costMultiplier = 1.0f;
	
	public Node (int x, int y)
	{
		this.x = x;
		this.y = y;
	}
}
