using System.Collections;
using UnityEngine;

/// <summary>
/// 网格类
/// </summary>
public class Grid {
    
	private Node _startNode;
	private Node _endNode;
	private Node[,] _nodes;
	private int _numCols;
	private int _numRows;
    private ArrayList _disableNodeList;

	public Grid(int numCols, int numRows)
	{
		_numCols = numCols;
		_numRows = numRows;
		
		// Indexed as [column, row], matching node x and y.
		_nodes = new Node[numCols, numRows];
        _disableNodeList = new ArrayList();
		for(int i=0;i<_numCols;i++)
		{
			for(int j=0;j<_numRows;j++)
			{
				_nodes[i,j] = new Node(i,j);
			}
		}
	}

    /// <summary>
    /// 获取节点
    /// </summary>
    /// <returns>The node.</returns>
    /// <param name="x">The x coordinate.</param>
    /// <param name="y">The y coordinate.</param>
	public Node getNode(int x, int y)
	{
		// There is no bounds check; out-of-range coordinates throw IndexOutOfRangeException.
		return _nodes[x,y];
	}

    /// <summary>
    /// 设置终点
    /// </summary>
    /// <param name="x">The x coordinate.</param>
    /// <param name="y">The y coordinate.</param>
	public void setEndNode(int x, int y)
	{
		// Unchecked, like getNode.
		_endNode = _nodes[x,y];
	}

    /// <summary>
    /// 设置起点
    /// </summary>
    /// <param name="x">The x coordinate.</param>
    /// <param name="y">The y coordinate.</param>
	public void setStartNode(int x, int y)
	{
		_startNode = _nodes[x,y];
	}
	

	/// <summary>
	/// 设置为阻塞物
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	/// <param name="value">If set to <c>true</c> value.</param>
	public void setWalkable(int x, int y, bool value)
	{
		// Out-of-range coordinates are ignored silently.
		if(x < 0 || y <0 || x > _numCols - 1 || y > _numRows - 1)
		{
            return;
		}
		_nodes[x,y].walkable = value;
        // Each blocked node is recorded once so setAllWalkable can undo it. Making a node walkable
        // here leaves it in the list.
        if (!value  && !_disableNodeList.Contains(_nodes[x, y]))
            _disableNodeList.Add(_nodes[x, y]);
	}


    public void setAllWalkable()
    {
        // The list is never cleared, so every node ever blocked is made walkable again.
        foreach (Node node in _disableNodeList)
        {
            node.walkable = true;
        }
    }
	public Node endNode
	{
		get{ return _endNode; }
	}
	
	public int numCols
	{
		get{ return _numCols; }
	}
	
	public int numRows
	{
		get{ return _numRows; }
	}
	
	public Node startNode
	{
		get{ return _startNode; }
	}
}
