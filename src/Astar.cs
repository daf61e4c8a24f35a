/*
 * Finds a route across a Grid with A*, storing f, g, h and parent directly on the grid's Node
 * objects. findPath clears the open and closed lists, seeds the start node with the Euclidean
 * heuristic and calls search. search expands the lowest-f open node until it pops the end node,
 * then buildPath follows parent links back to the start. Moves are four-way only, so _diagCost
 * feeds only the diagonal heuristic, which the constructor does not select.
 */
using System.Collections;
using UnityEngine;

public class Astar {
    public delegate float Heuristic(Node node);
	
    private ArrayList _open;
    private ArrayList _closed;
	
	private Grid _grid;
	private Node _endNode;
	private Node _startNode;
	private ArrayList _path;
	private float _straightCost = 1.0f;
	private float _diagCost = 3f;
	private Heuristic _heuristic;
	
	public Astar()
	{
		_heuristic = new Heuristic(euclidian);
	}
	
	private bool isOpen(Node node)
	{
		for(int i=0;i<_open.Count;i++)
		{
			if(_open[i] == node)
			{
				return true;
			}
		}
		
		return false;
	}
	
	private bool isClosed(Node node)
	{
		for(int i=0;i<_closed.Count;i++)
		{
			if(_closed[i] == node)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public bool findPath(Grid grid)
	{
		_grid = grid;
		
		_open = new ArrayList();
		_closed = new ArrayList();
		
		_startNode = _grid.startNode;
		_endNode = _grid.endNode;
		
		_startNode.g = 0;
		_startNode.h = _heuristic(_startNode);
		_startNode.f = _startNode.g + _startNode.h;
		
		return search();
	}
	
	/// <summary>
	/// 搜索最佳路径
	/// </summary>
	/// <returns>The search.</returns>
	public bool search()
	{
		Node node = _startNode;

		while(node != _endNode)
		{
			// Clamps the 3x3 neighbourhood to the grid: a node at x = 0 on a 10-column grid checks
			// columns 0 and 1 only.
			int startX = Mathf.Max(0, node.x - 1);
			int endX = Mathf.Min(_grid.numCols - 1, node.x + 1);
			int startY = Mathf.Max(0, node.y - 1);
			int endY = Mathf.Min(_grid.numRows - 1, node.y + 1);
			
			for(int i=startX;i<=endX;i++)
			{
				for(int j=startY;j<=endY;j++)
				{
					Node test = _grid.getNode(i,j);
					if(test == node || !test.walkable)
					{
						continue;	
					}
					
					float cost = _straightCost;
                    // Neighbours that differ in both x and y are diagonal and are skipped, leaving
                    // at most four candidates per node.
                    if (node.x != test.x && node.y != test.y)
                    {
                        continue;
                    }
					// The step cost is _straightCost scaled by the target node's costMultiplier,
					// so a multiplier of 2.0 adds 2 to g.
					float g = node.g + cost * test.costMultiplier;
					float h = _heuristic(test);
					float f = g + h;
					
					// A node already seen is re-parented only when the new f is lower; a closed
					// node improved here stays closed and is not expanded again.
					if(isOpen(test) || isClosed(test))
					{
						if(f < test.f)
						{
							test.f = f;
							test.g = g;
							test.h = h;
							test.parent = node;
						}
					}
					else
					{
						test.f = f;
						test.g = g;
						test.h = h;
						test.parent = node;
						_open.Add(test);
					}
				}
			}
			
			_closed.Add(node);
			
			// With no open nodes left, the end is unreachable, and _path keeps whatever it held
			// before this call.
			if(_open.Count == 0)
			{
                Debug.Log("没找到最佳节点，无路可走!");
                return false;
			}
			
			_open.Sort(new NodeCompare());
			node = _open[0] as Node;
			_open.RemoveAt(0);
		}
		
		buildPath();
		
		return true;
	}
	
    /// <summary>
    /// 选择当前是目前最优的节点
    /// </summary>
	private void buildPath()
	{
		_path = new ArrayList();
		
		Node node = _endNode;
		_path.Add(node);
		
		// Inserting at the front gives a list that runs from start to end, both included; if start
		// equals end, the path holds one node.
		while(node != _startNode)
		{
			node = node.parent;
			_path.Insert(0, node);
		}
	}
	
	public ArrayList visited
	{
		get
		{
			// A new list of the closed nodes then the open ones; closedArray is left as it is.
			ArrayList visited = new ArrayList(_closed);
			visited.AddRange(_open);
			return visited;
		}
	}

    /// <summary>
    /// 打开的节点
    /// </summary>
    public ArrayList openArray
    {
        get
        {
            return _open;
        }
    }

    /// <summary>
    /// 关闭的节点
    /// </summary>
    public ArrayList closedArray
    {
        get
        {
            return _closed;
        }
    }
	
	public ArrayList path
	{
		get
		{
			return _path;
		}
	}
	
	/// <summary>
	/// For node (2,3) and end (5,7) this gives 3 + 4 = 7, while euclidian gives 5 and diagonal
	/// gives 3×3 + 1×(7 − 6) = 10.
	/// </summary>
	private float manhattan(Node node)
	{
		return Mathf.Abs(node.x - _endNode.x) * _straightCost + Mathf.Abs(node.y - _endNode.y) * _straightCost;
	}
	
	private float euclidian(Node node)
	{
		float dx = node.x - _endNode.x;
		float dy = node.y - _endNode.y;
		
		return Mathf.Sqrt(dx*dx + dy*dy) * _straightCost;
	}
	
	private float diagonal(Node node)
	{
		float dx = Mathf.Abs(node.x - _endNode.x);
		float dy = Mathf.Abs(node.y - _endNode.y);
		
		float diag = Mathf.Min(dx, dy);
		float straight = dx + dy;
		
		return _diagCost * diag + _straightCost * (straight - 2 * diag);
	}
}

class NodeCompare : IComparer
{
	/// <summary>
	/// 比较两个node对象，选择最优的节点（越近目标节点的越优）
	/// </summary>
	/// <param name="x">X.</param>
	/// <param name="y">Y.</param>
	public int Compare(object x, object y)
	{
		Node a = (Node)x;
		Node b = (Node)y;
		
		// The open list is re-sorted every step, ascending by f, so index 0 is the next node
		// expanded; equal f returns 0 and leaves the order of ties to the sort.
		if(a.f > b.f)
		{
			return 1;
		}
		else if(a.f == b.f)
		{
			return 0;
		}
		return -1;
	}
}
