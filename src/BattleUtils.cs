/*
 * Converts between grid cells, 2D positions, 3D board positions and UI/world space, and plans
 * enemy moves on the board. GetMoveRange floods outward from a unit to list the cells it can
 * reach. CloseTo, KeepInLine and LeaveMeAlong each pick a goal relative to the hero, reset the
 * shared static grid, and close every cell that a unit of the given volume cannot occupy. They
 * then run the shared A* finder and trim the path so the unit stops short of the hero's cell and
 * moves at most moveStep cells. Because grid and astar are static and rebuilt on every planning
 * call, those calls must run one at a time.
 */
using UnityEngine;
using System.Collections;

public class BattleUtils
{
    /// <summary>
    /// Shared by all planning methods. Every call resets its walkability with setAllWalkable before
    /// marking obstacles, so walkability from an earlier call does not carry over.
    /// </summary>
    static Grid grid = new Grid(Constance.w,Constance.h);
    /// <summary>
    /// The single path finder. CloseTo returns its path list directly instead of building a new
    /// list.
    /// </summary>
    static Astar astar = new Astar();

    public static Vector2 GridToPosition(Vector2 v)
    {
        return GridToPosition((int)v.x, (int)v.y);
    }

    /// <summary>
    /// Grid rows grow downward, so y is negated: cell (2,3) maps to (2*GRID_GAP, -3*GRID_GAP). The
    /// Vector3 built here is narrowed to a Vector2, dropping its zero z.
    /// </summary>
    public static Vector2 GridToPosition(int x, int y)
    {
        Vector2 p = new Vector3(x * Constance.GRID_GAP, -y * Constance.GRID_GAP);

        return p;
    }

    public static Vector2 PositionToGrid(Vector2 v)
    {
        return PositionToGrid(v.x, v.y);
    }

    /// <summary>
    /// Inverse of GridToPosition. It divides by GRID_GAP, rounds to the nearest cell and negates y
    /// back, so a position of (2.4, -3.1) times GRID_GAP lands on cell (2,3).
    /// </summary>
    public static Vector2 PositionToGrid(float x, float y)
    {
        Vector2 v = new Vector2(
            (int)Mathf.Round(x / Constance.GRID_GAP),
            -(int)Mathf.Round(y / Constance.GRID_GAP));

        return v;
    }

    /// <summary>
    /// Moves one coordinate to the next multiple of GRID_GAP in the given direction and leaves the
    /// other unchanged. C# float % keeps the sign of the dividend, so subtracting it rounds toward
    /// zero: downward for positive values and upward for negative ones. That is why each case adds
    /// or subtracts an extra GRID_GAP only on one side of zero.
    /// </summary>
    public static Vector2 GetNextPosition(Vector2 localPosition, MoveDirection direction)
    {
        Vector2 result = new Vector2();
        result.x = localPosition.x;
        result.y = localPosition.y;
        switch (direction)
        {
            case MoveDirection.UP:
                // With GRID_GAP 1, y 2.3 becomes 2.3 - 0.3 + 1 = 3, and y -2.3 becomes -2.3 + 0.3
                // = -2; both step up to the next line.
                if (result.y >= 0)
                    result.y = localPosition.y - localPosition.y % Constance.GRID_GAP + Constance.GRID_GAP;
                else
                    result.y = localPosition.y - localPosition.y % Constance.GRID_GAP;
                break;
            case MoveDirection.DOWN:
                // With GRID_GAP 1, y 2.3 becomes 2, and y -2.3 becomes -2 - 1 = -3.
                if (result.y >= 0)
                    result.y = localPosition.y - localPosition.y % Constance.GRID_GAP;
                else
                    result.y = localPosition.y - localPosition.y % Constance.GRID_GAP - Constance.GRID_GAP;
                break;
            case MoveDirection.LEFT:
                // With GRID_GAP 1, x 2.3 becomes 2 and x -2.3 becomes -3.
                if (result.x >= 0)
                    result.x = localPosition.x - localPosition.x % Constance.GRID_GAP;
                else
                    result.x = localPosition.x - localPosition.x % Constance.GRID_GAP - Constance.GRID_GAP;
                break;
            case MoveDirection.RIGHT:
                // Mirror of UP on x: x 2.3 becomes 3 and x -2.3 becomes -2.
                if (result.x >= 0)
                    result.x = localPosition.x - localPosition.x % Constance.GRID_GAP + Constance.GRID_GAP;
                else
                    result.x = localPosition.x - localPosition.x % Constance.GRID_GAP;
                break;
        }
        return result;
    }

    /// <summary>
    /// Places cell (x,y) on the board's XZ plane at height 0, with rows running toward negative z.
    /// Block.ToPostion tweens tiles to the same spot.
    /// </summary>
    public static Vector3 ToVector3(int x, int y)
    {
        return new Vector3(x * Constance.block_w, 0, -y * Constance.block_w);
    }

    /// <summary>
    /// Projects a point seen by the NGUI UI camera into screen space and then back into the main
    /// camera's world. The screen point's z, its depth from the UI camera, is reused as the depth
    /// from the main camera.
    /// </summary>
    public static Vector3 UIToWorldPoint(Vector3 pos)
    {
        pos = UICamera.currentCamera.WorldToScreenPoint(pos);
        return Camera.main.ScreenToWorldPoint(pos);
    }

    /// <summary>
    /// Reverse of UIToWorldPoint: it goes from the main camera through screen space into UI space.
    /// </summary>
    public static Vector3 WorldToUIPoint(Vector3 pos)
    {
        pos = Camera.main.WorldToScreenPoint(pos);
        return UICamera.currentCamera.ScreenToWorldPoint(pos);
    }

    /// <summary>
    /// Breadth-first flood over orthogonal steps. It lists every anchor cell a volume-by-volume
    /// unit, anchored at its top-left corner, can reach in at most maxStep moves, with the start
    /// cell first. Only rocks and HP bottles count as obstacles in this map.
    /// </summary>
    public static ArrayList GetMoveRange(int x, int y, int volume, int maxStep)
    {
        // Cell codes are 0 free, 1 rock or bottle, 2 already reached. Marking reached cells with 2
        // keeps any cell from being queued twice.
        int[,] map = new int[Constance.w, Constance.h];
        foreach (HPBottle hb in HPBottle.bottles)
        {
            map[hb.currentPoint.x, hb.currentPoint.y] = 1;
        }

        foreach (Rock r in Rock.rocks)
        {
            map[r.currentPoint.x, r.currentPoint.y] = 1;
        }

        map[x, y] = 2;

        ArrayList returnNodes = new ArrayList();
        returnNodes.Add(new Point(x, y));

        ArrayList nodes = new ArrayList();
        nodes.Add(new Point(x, y));

        ArrayList tempNodes = new ArrayList();

        // Each pass expands only the frontier found by the previous pass, so pass i finds cells
        // exactly i+1 steps away.
        for (int i = 0; i < maxStep; i++)
        {
            foreach (Point p in nodes)
            {
                for (int xOffset = -1; xOffset <= 1; xOffset++)
                {
                    // The anchor may not exceed w - volume, so the whole footprint stays on the
                    // board. With w 8 and volume 2, anchors run from 0 to 6 and the footprint
                    // reaches column 7.
                    if (p.x + xOffset < 0 || p.x + xOffset >= Constance.w - volume + 1)
                    {
                        continue;
                    }
                    for (int yOffset = -1; yOffset <= 1; yOffset++)
                    {
                        if (p.y + yOffset < 0 || p.y + yOffset >= Constance.h - volume + 1)
                        {
                            continue;
                        }
                        // Skips both diagonals and the zero offset, leaving the four orthogonal
                        // neighbours.
                        if (Mathf.Abs(xOffset) == Mathf.Abs(yOffset))
                        {
                            continue;
                        }
                        // Only the anchor cell is tested for being reached. The footprint test
                        // below looks only for obstacles, so a footprint may overlap cells already
                        // reached.
                        if (map[p.x + xOffset, p.y + yOffset] != 0)
                        {
                            continue;
                        }
                        // True means the whole footprint is clear of rocks and
                        // bottles; setting both loop counters to volume ends both loops at once.
                        bool footprintClear = true;
                        for (int x_ = 0; x_ < volume; x_++)
                        {
                            for (int y_ = 0; y_ < volume; y_++)
                            {
                                if (map[p.x + xOffset + x_, p.y + yOffset + y_] == 1)
                                {
                                    footprintClear = false;
                                    y_ = volume;
                                    x_ = volume;
                                }
                            }
                        }
                        if (footprintClear)
                        {
                            map[p.x + xOffset, p.y + yOffset] = 2;
                            tempNodes.Add(new Point(p.x + xOffset, p.y + yOffset));
                            Point p2 = new Point(p.x + xOffset, p.y + yOffset);
                            if (!returnNodes.Contains(p2))
                            {
                                returnNodes.Add(p2);
                            }
                        }
                    }
                }
            }
            // The next pass expands only what this pass added.
            nodes = tempNodes;
            tempNodes = new ArrayList();
        }

        return returnNodes;
    }

    // 靠近
    public static ArrayList CloseTo(Enemy role, Role hero, int moveStep)
    {
        Attribute atb = role.GetAttribute();
        Point start = role.currentPoint;
        int volume = atb.volume;
        Point end = hero.currentPoint;

        grid.setAllWalkable();
        grid.setStartNode(start.x, start.y);

        // Collects every occupied cell: the full footprint of each other enemy, each tile whose
        // IsSelectable is false, and each HP bottle.
        ArrayList blockedPoints = new ArrayList();
        ArrayList enemys = Game.GetEnemys();
        foreach (Enemy e in enemys)
        {
            if (e == role)
            {
                continue;
            }
            for (int x = e.currentPoint.x; x < e.currentPoint.x + e.GetAttribute().volume; x++)
            {
                for (int y = e.currentPoint.y; y < e.currentPoint.y + e.GetAttribute().volume; y++)
                {
                    blockedPoints.Add(new Point(x, y));
                }
            }
        }

        for (int x = 0; x < Constance.w; x++)
        {
            for (int y = 0; y < Constance.h; y++)
            {
                Block b = Game.GetBlock(x, y);
                if (!b.IsSelectable())
                {
                    blockedPoints.Add(new Point(x, y));
                }
            }
        }

        foreach (HPBottle hb in HPBottle.bottles)
        {
            if (hb != null)
            {
                blockedPoints.Add(new Point(hb.currentPoint.x, hb.currentPoint.y));
            }
        }

        // A unit anchored up to volume-1 cells left of or above an occupied cell would overlap it,
        // so those anchors are closed too. With volume 2, a blocked (5,5) closes (5,5), (4,5),
        // (5,4) and (4,4).
        foreach (Point p in blockedPoints)
        {
            for (int x = 0; x < volume; x++)
            {
                for (int y = 0; y < volume; y++)
                {
                    grid.setWalkable(p.x - x, p.y - y, false);
                }
            }
        }

        // An anchor in the last volume-1 columns or rows would put the footprint off the board, so
        // those cells are closed; volume 1 closes none.
        for (int x = grid.numCols - (volume-1); x < grid.numCols; x++)
        {
            for (int y = 0; y < grid.numRows; y++)
            {
                grid.setWalkable(x, y, false);
            }
        }

        for (int y = grid.numRows - (volume - 1); y < grid.numRows; y++)
        {
            for (int x = 0; x < grid.numCols; x++)
            {
                grid.setWalkable(x, y, false);
            }
        }

        // The hero's cell is reopened because the expansion above may have closed it, and A* needs
        // a walkable goal.
        grid.setWalkable(end.x, end.y, true);
        grid.setEndNode(end.x, end.y);

        if (astar.findPath(grid))
        {
            ArrayList path = astar.path;
            Node endNode = grid.getNode(end.x, end.y);
            // Lists the anchors whose footprint would cover the hero's cell, skipping any with a
            // negative coordinate. With volume 2 and the hero at (4,4), these are (3,3), (3,4),
            // (4,3) and (4,4).
            ArrayList endNodes = new ArrayList();
            for (int offset = volume - 1; offset >= 0; offset--)
            {
                for (int offset2 = volume - 1; offset2 >= 0; offset2--)
                {
                    if (endNode.x - offset < 0 || endNode.y - offset2 < 0)
                    {
                        continue;
                    }
                    endNodes.Add(grid.getNode(endNode.x - offset, endNode.y - offset2));
                }
            }
            // Drops trailing nodes that would overlap the hero so the unit stops next to it; a
            // path ending (2,4), (3,4), (4,4) stops at (2,4). The nodes compared come from the
            // same grid as the path.
            while (endNodes.Contains(path[path.Count - 1]))
            {
                path.RemoveAt(path.Count - 1);
            }
            // Then caps the path at moveStep+1 nodes.
            while (path.Count > moveStep + 1)
            {
                path.RemoveAt(path.Count - 1);
            }
            return astar.path;
        }
        else
        {
            // Among the cells GetMoveRange reports, takes the walkable one nearest the hero by
            // GetDistance. The value 99 is only an upper starting bound, and the start cell is the
            // default. The walkability set above is kept; only the goal changes.
            ArrayList moveRange = BattleUtils.GetMoveRange(start.x, start.y, volume, moveStep);
            Point nearlyPoint = new Point(start.x, start.y);
            int shortDistance = 99;
            foreach (Point p in moveRange)
            {
                int d = p.GetDistance(end);
                if (d < shortDistance && grid.getNode(p.x, p.y).walkable)
                {
                    shortDistance = d;
                    nearlyPoint = p;
                }
            }
            grid.setEndNode(nearlyPoint.x, nearlyPoint.y);

            if (astar.findPath(grid))
            {
                ArrayList path = astar.path;
                // Trimming still tests against the hero's cell, not the new goal, so a goal
                // touching the hero is also pulled back.
                Node endNode = grid.getNode(end.x, end.y);
                ArrayList endNodes = new ArrayList();
                for (int offset = volume - 1; offset >= 0; offset--)
                {
                    for (int offset2 = volume - 1; offset2 >= 0; offset2--)
                    {
                        if (endNode.x - offset < 0 || endNode.y - offset2 < 0)
                        {
                            continue;
                        }
                        endNodes.Add(grid.getNode(endNode.x - offset, endNode.y - offset2));
                    }
                }
                while (endNodes.Contains(path[path.Count - 1]))
                {
                    path.RemoveAt(path.Count - 1);
                }
                while (path.Count > moveStep + 1)
                {
                    path.RemoveAt(path.Count - 1);
                }
                return astar.path;
            }
            else
            {
                // With no path at all, returns a one-node list at the start, meaning no move.
                return new ArrayList() { grid.getNode(start.x, start.y) };
            }
        }
    }

    //横/纵线
    public static ArrayList KeepInLine(Enemy role, Role hero, int moveStep, int distance)
    {
        Attribute atb = role.GetAttribute();
        Point start = role.currentPoint;
        int volume = atb.volume;
        Point end = hero.currentPoint;

        // nearlys first holds the reachable cells at the least Manhattan distance from the hero,
        // keeping ties together. The outer Mathf.Abs does not change the sum.
        ArrayList moveRange = BattleUtils.GetMoveRange(start.x, start.y, volume, moveStep);
        ArrayList nearlys = new ArrayList();
        int shortDistance = 99;
        foreach (Point p in moveRange)
        {
            int d = Mathf.Abs(Mathf.Abs(p.x - end.x) + Mathf.Abs(p.y - end.y));
            if (d < shortDistance)
            {
                shortDistance = d;
                nearlys = new ArrayList();
                nearlys.Add(p);
            }
            else if (d == shortDistance)
            {
                nearlys.Add(p);
            }
        }


        // Every reachable cell sharing the hero's row or column is appended too, even if it is
        // already present.
        foreach (Point p in moveRange)
        {
            if (p.x == end.x || p.y == end.y)
            {
                nearlys.Add(p);
            }
        }

        Point targetPoint = null;
        // A unit that is already lined up stays put. The far edge of its footprint, start + volume
        // - 1, also counts, so a volume 2 unit at x 3 is in line with a hero at x 4.
        if (start.x == end.x || start.y == end.y || start.x + (volume - 1) == end.x || start.y + (volume - 1) == end.y)
        {
            targetPoint = start.Clone();
        }

        // First choice is a lined-up candidate (near or far edge) within distance. Because
        // shortDistance starts at 0 and only grows, this takes the farthest such candidate not
        // beyond distance, and a candidate at distance 0 never passes the comparison.
        if (targetPoint == null)
        {
            shortDistance = 0;
            foreach (Point p in nearlys)
            {
                if (p.x == end.x || p.y == end.y || p.x + atb.volume - 1 == end.x || p.y + atb.volume - 1 == end.y)
                {
                    if (end.GetDistance(p) <= distance)
                    {
                        if (p.Equals(start))
                        {
                            targetPoint = p;
                            break;
                        }
                        int d = end.GetDistance(p);
                        if (d > shortDistance && d <= distance)
                        {
                            shortDistance = d;
                            targetPoint = p;
                        }
                    }
                }
            }
        }
        // Second choice is the nearest candidate sharing the hero's exact row or column, with no
        // distance limit and no far-edge test.
        if (targetPoint == null)
        {
            shortDistance = 999;
            foreach (Point p in nearlys)
            {
                if (p.x == end.x || p.y == end.y)
                {
                    int d = end.GetDistance(p);
                    if (d < shortDistance)
                    {
                        shortDistance = d;
                        targetPoint = p;
                    }
                }
            }
        }
        // Last choice is the candidate whose x and y gaps differ most; gaps 3 and 1 give 2, while
        // 2 and 2 give 0. Candidates with equal gaps are never picked, and start is used if none
        // qualifies.
        if (targetPoint == null)
        {
            shortDistance = 0;
            foreach (Point p in nearlys)
            {
                int offsetGap = Mathf.Abs(Mathf.Abs(p.x - end.x) - Mathf.Abs(p.y - end.y));
                if (offsetGap > shortDistance)
                {
                    shortDistance = offsetGap;
                    targetPoint = p;
                }
            }
        }
        if (targetPoint == null)
        {
            targetPoint = start.Clone();
        }

        // The grid is built as in CloseTo, except that the goal is the chosen target and the
        // hero's cell is not reopened.
        grid.setAllWalkable();
        grid.setStartNode(start.x, start.y);
        grid.setEndNode(targetPoint.x, targetPoint.y);

        ArrayList blockedPoints = new ArrayList();
        ArrayList enemys = Game.GetEnemys();
        foreach (Enemy e in enemys)
        {
            if (e == role)
            {
                continue;
            }
            for (int x = e.currentPoint.x; x < e.currentPoint.x + e.GetAttribute().volume; x++)
            {
                for (int y = e.currentPoint.y; y < e.currentPoint.y + e.GetAttribute().volume; y++)
                {
                    blockedPoints.Add(new Point(x, y));
                }
            }
        }

        for (int x = 0; x < Constance.w; x++)
        {
            for (int y = 0; y < Constance.h; y++)
            {
                Block b = Game.GetBlock(x, y);
                if (!b.IsSelectable())
                {
                    blockedPoints.Add(new Point(x, y));
                }
            }
        }

        foreach (HPBottle hb in HPBottle.bottles)
        {
            if (hb != null)
            {
                blockedPoints.Add(new Point(hb.currentPoint.x, hb.currentPoint.y));
            }
        }

        foreach (Point p in blockedPoints)
        {
            for (int x = 0; x < volume; x++)
            {
                for (int y = 0; y < volume; y++)
                {
                    grid.setWalkable(p.x - x, p.y - y, false);
                }
            }
        }

        // One pass closes the same edge columns and rows that CloseTo closes in two loops.
        for (int x = 0; x < grid.numCols; x++)
        {
            for (int y = 0; y < grid.numRows; y++)
            {
                if (x >= grid.numCols - (volume - 1) || y >= grid.numRows - (volume - 1))
                {
                    grid.setWalkable(x, y, false);
                }
            }
        }

        ArrayList path = astar.findPath(grid) ? astar.path : null;
        // No path yields an empty list, while an empty path yields just the start node.
        if (path == null)
        {
            return new ArrayList();
        }
        // Trimming against the hero's footprint and the moveStep cap work as in CloseTo.
        Node endNode = grid.getNode(end.x, end.y);
        ArrayList endNodes = new ArrayList();
        for (int offset = volume - 1; offset >= 0; offset--)
        {
            for (int offset2 = volume - 1; offset2 >= 0; offset2--)
            {
                if (endNode.x - offset < 0 || endNode.y - offset2 < 0)
                {
                    continue;
                }
                endNodes.Add(grid.getNode(endNode.x - offset, endNode.y - offset2));
            }
        }
        if (path.Count > 0)
        {
            while (endNodes.Contains(path[path.Count - 1]))
            {
                path.RemoveAt(path.Count - 1);
            }
            while (path.Count > moveStep + 1)
            {
                path.RemoveAt(path.Count - 1);
            }
        }
        else
        {
            path.Add(grid.getNode(start.x, start.y));
        }
        return path;
    }

    // 远离
    public static ArrayList LeaveMeAlong(Enemy role, Role hero, int moveStep)
    {
        Attribute atb = role.GetAttribute();
        Point start = role.currentPoint;
        int volume = atb.volume;
        Point end = hero.currentPoint;

        ArrayList moveRange = BattleUtils.GetMoveRange(start.x, start.y, volume, moveStep);
        Point farPoint = null;
        int farDistance = 0;
        foreach (Point p in moveRange)
        {
            int d = p.GetDistance(end);
            if (d >= farDistance)
            {
                farDistance = d;
                farPoint = p;
            }
        }

        grid.setAllWalkable();
        grid.setStartNode(start.x, start.y);
        grid.setEndNode(farPoint.x, farPoint.y);

        ArrayList blockedPoints = new ArrayList();
        ArrayList enemys = Game.GetEnemys();
        foreach (Enemy e in enemys)
        {
            if (e == role)
            {
                continue;
            }
            for (int x = e.currentPoint.x; x < e.currentPoint.x + e.GetAttribute().volume; x++)
            {
                for (int y = e.currentPoint.y; y < e.currentPoint.y + e.GetAttribute().volume; y++)
                {
                    blockedPoints.Add(new Point(x, y));
                }
            }
        }

        for (int x = 0; x < Constance.w; x++)
        {
            for (int y = 0; y < Constance.h; y++)
            {
                Block b = Game.GetBlock(x, y);
                if (!b.IsSelectable())
                {
                    blockedPoints.Add(new Point(x, y));
                }
            }
        }

        foreach (HPBottle hb in HPBottle.bottles)
        {
            if (hb != null)
            {
                blockedPoints.Add(new Point(hb.currentPoint.x, hb.currentPoint.y));
            }
        }

        // Here the edge columns and rows are closed before the blocked anchors. Both passes only
        // close cells, so the order does not change the result.
        for (int x = 0; x < grid.numCols; x++)
        {
            for (int y = 0; y < grid.numRows; y++)
            {
                if (x >= grid.numCols - (volume - 1) || y >= grid.numRows - (volume - 1))
                {
                    grid.setWalkable(x, y, false);
                }
            }
        }

        foreach (Point p in blockedPoints)
        {
            for (int x = 0; x < volume; x++)
            {
                for (int y = 0; y < volume; y++)
                {
                    grid.setWalkable(p.x - x, p.y - y, false);
                }
            }
        }

        blockedPoints.Add(hero.currentPoint);

        ArrayList path = astar.findPath(grid) ? astar.path : new ArrayList();
        // Trimming uses the hero's footprint, so no node overlapping the hero can remain at the
        // end of the path.
        Node endNode = grid.getNode(end.x, end.y);
        ArrayList endNodes = new ArrayList();
        for (int offset = volume - 1; offset >= 0; offset--)
        {
            for (int offset2 = volume - 1; offset2 >= 0; offset2--)
            {
                if (endNode.x - offset < 0 || endNode.y - offset2 < 0)
                {
                    continue;
                }
                endNodes.Add(grid.getNode(endNode.x - offset, endNode.y - offset2));
            }
        }
        // No path becomes a one-node path at the start, meaning no move.
        if (path.Count > 0)
        {
            while (endNodes.Contains(path[path.Count - 1]))
            {
                path.RemoveAt(path.Count - 1);
            }
            while (path.Count > moveStep + 1)
            {
                path.RemoveAt(path.Count - 1);
            }
        }
        else
        {
            path.Add(grid.getNode(start.x, start.y));
        }
        return path;
    }
}
