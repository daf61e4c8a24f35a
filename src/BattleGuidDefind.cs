using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Scripted tutorial battle for one map: fixed board colours, enemy cells, the path to draw each
/// round and the refill colours.
/// </summary>
public class BattleGuidDefind
{
	public int[,] map = new int[Constance.h, Constance.w];	// [y, x], Property values
	public ArrayList enemy = new ArrayList();	// Point per enemy
	public ArrayList paths = new ArrayList();	// per round an ArrayList of Point
	public List<Property> drop = new List<Property>();	// stored reversed, popped from the end
	public Point hpPoint;

	public ArrayList GetPath(int round)
	{
		if (round < 0 || round >= paths.Count)
			return null;
		return paths[round] as ArrayList;
	}

	/// <summary>
	/// True when the selected blocks follow the round's path cell by cell; a round without a path
	/// leaves the player free.
	/// </summary>
	public bool MatchPath(ArrayList selectedBlocks, int round)
	{
		ArrayList path = GetPath(round);
		if (path == null)
			return true;
		if (selectedBlocks == null || selectedBlocks.Count != path.Count)
			return false;
		for (int i = 0; i < path.Count; i++)
		{
			Block b = selectedBlocks[i] as Block;
			Point p = path[i] as Point;
			if (b == null || b.x != p.x || b.y != p.y)
				return false;
		}
		return true;
	}

	/// <summary>
	/// Next refill colour; white (random) once the list is used up.
	/// </summary>
	public Property PopDrop()
	{
		if (drop.Count == 0)
			return Property.white;
		Property p = drop[drop.Count - 1];
		drop.RemoveAt(drop.Count - 1);
		return p;
	}
}
