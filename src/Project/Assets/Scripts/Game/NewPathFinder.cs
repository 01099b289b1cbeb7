/*
 * Finds walking routes across a side-on level split into vertical columns one tile wide, each
 * holding a list of passable gaps ordered bottom to top, whose floors and ceilings may slope
 * between the column's left and right edges. Initialize must run first: it carves static objects
 * out of one unbounded gap per column and records which columns each dynamic object spans. Each
 * FindPath call first re-carves the columns touched by dynamic objects that moved or toggled, then
 * runs an A* search over (column, gap index) nodes joined by walk steps between gaps whose floors
 * meet. It then turns the parent chain into world-space segments and merges nearly collinear ones,
 * clearing and reusing the same search collections on every call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One move of a path; as stored in NodeData.ToParent, Destination holds the parent node and
/// StepType the kind of step that led from that parent into the node.
/// </summary>
public struct NewPathStep
{
    public PathStepType StepType;
    public Point Destination;

    public NewPathStep(PathStepType type, Point destination)
    {
        StepType = type;
        Destination = destination;
    }
}

public class NewPathFinder : Singleton<NewPathFinder>
{
    public const int MaxJumpTiles = 3;
    /// <summary>
    /// Search state shared by every FindPath call; the open queue is ordered by cost plus
    /// heuristic, and all three collections are cleared at the start of each search.
    /// </summary>
    private PriorityQueue<Point, float> openTiles = new PriorityQueue<Point, float>();
    private Dictionary<Point, NodeData> exploredTiles = new Dictionary<Point, NodeData>();
    private HashSet<Point> closedTiles = new HashSet<Point>();
    /// <summary>
    /// tileSize and halfTileSize are read from GameConfig in Initialize; minBoundsX is the left
    /// edge of column 0 and maxColumn the highest valid column index.
    /// </summary>
    private float tileSize;
    private float halfTileSize;
    private float minBoundsX;
    private int maxColumn;
    private List<PathBounds>[] staticGaps; // A gap is a continuous passable space between two bounds. It is defined simply by the lower bound.
    /// <summary>
    /// Per-column gaps after the active front-layer dynamic objects are carved out of the static
    /// gaps; every search and position lookup reads these, never staticGaps.
    /// </summary>
    private List<PathBounds>[] currentGaps;

    private List<DynamicPathFinderObject> dynamicObjects;
    /// <summary>
    /// For each column, the dynamic objects whose shrunk width overlaps it; entries stay null for
    /// columns no object has touched, and inactive objects stay listed, being filtered out in
    /// UpdateColumn.
    /// </summary>
    private List<DynamicPathFinderObject>[] objectsInColumns;

    private const float GapTolerance = 0.001f; // Tolerance for determining if two gaps are connected.
    private const float TargetColumnTolerance = 0.1f; // How far to the left or right of some point we should check for the target column.
    private const float Cos5Degrees = 0.996f;
    private const float FrontLayerTolerance = 0.5f;
    public bool DebugPathfinder = false;

    /// <summary>
    /// A* bookkeeping for one node: Cost is the summed distance from the start and Heuristic the
    /// estimate to the target.
    /// </summary>
    private struct NodeData
    {
        public float Cost;
        public float Heuristic;
        public NewPathStep ToParent;

        public NodeData(float cost, float heuristic, NewPathStep toParent)
        {
            Cost = cost;
            Heuristic = heuristic;
            ToParent = toParent;
        }
    }

    /// <summary>
    /// Builds every gap structure; without static objects it returns early, leaving staticGaps and
    /// dynamicObjects null so FindPath always fails and RegisterDynamicObject does nothing.
    /// </summary>
    public void Initialize()
    {
        tileSize = Singleton<GameConfig>.Instance.TileSize;
        halfTileSize = tileSize / 2f;

        StaticPathFinderObject[] staticObjects = FindObjectsOfType(typeof(StaticPathFinderObject)) as StaticPathFinderObject[];

        if (staticObjects.Length == 0)
        {
            return;
        }

        float minX = staticObjects[0].CachedTransform.position.x;
        float maxX = staticObjects[0].CachedTransform.position.x;

        for (int i = 1; i < staticObjects.Length; ++i)
        {
            StaticPathFinderObject staticObj = staticObjects[i];

            float posX = staticObj.CachedTransform.position.x;

            if (posX < minX)
            {
                minX = posX;
            }

            if (posX > maxX)
            {
                maxX = posX;
            }
        }

        // Column 0 is centred on the leftmost static object; e.g. tileSize 1, minX 0 and maxX 4.2
        // give minBoundsX -0.5 and maxColumn floor(4.7) = 4.
        minBoundsX = minX - halfTileSize;
        maxColumn = PosToColumn(maxX, false);

        staticGaps = new List<PathBounds>[maxColumn + 1];

        for (int i = 0; i <= maxColumn; ++i)
        {
            staticGaps[i] = new List<PathBounds>();
            // Each column starts as one unbounded gap, which AddStaticObject then splits around
            // each object.
            staticGaps[i].Add(new PathBounds(float.NegativeInfinity, float.PositiveInfinity, 
                                             float.NegativeInfinity, float.PositiveInfinity));
        }

        for (int i = 0; i < staticObjects.Length; ++i)
        {
            AddStaticObject(staticObjects[i]);
        }

        currentGaps = new List<PathBounds>[maxColumn + 1];

        DynamicPathFinderObject[] dynamicPathObjs = FindObjectsOfType(typeof(DynamicPathFinderObject)) as DynamicPathFinderObject[];

        dynamicObjects = new List<DynamicPathFinderObject>(dynamicPathObjs.Length*2);

        for (int i = 0; i < dynamicPathObjs.Length; ++i)
        {
            dynamicObjects.Add(dynamicPathObjs[i]);
        }

        dynamicPathObjs = null; // ready to be GCollected

        objectsInColumns = new List<DynamicPathFinderObject>[maxColumn + 1];

        for (int i = 0; i < dynamicObjects.Count; ++i)
        {
            var obj = dynamicObjects[i];

            // The width is shrunk by 0.1 on each side so an object exactly one tile wide at a
            // column centre stays in that column: width 1 at x 0 with minBoundsX -0.5 spans
            // -0.4..0.4, which falls only in column 0.
            float startX = obj.CachedTransform.position.x - (obj.Width - 0.2f)/2f, endX = obj.CachedTransform.position.x + (obj.Width - 0.2f) / 2f;

            int startColumn = PosToColumn(startX);
            int endColumn = PosToColumn(endX);

            for (int j = startColumn; j <= endColumn; ++j)
            {
                if (objectsInColumns[j] == null)
                {
                    objectsInColumns[j] = new List<DynamicPathFinderObject>();
                }
                objectsInColumns[j].Add(obj);
            }

            // Flags are cleared after the first placement so UpdateDynamicObjects only reacts to
            // later moves or toggles.
            obj.ClearFlags();
        }

        for (int i = 0; i <= maxColumn; ++i)
        {
            UpdateColumn(i);
        }
    }

    /// <summary>
    /// Rebuilds one column's current gaps: it starts again from the static gaps and then carves out
    /// each active object whose z lies within FrontLayerTolerance of zero.
    /// </summary>
    private void UpdateColumn(int column)
    {
        int numObjs = objectsInColumns[column] == null? 0 : objectsInColumns[column].Count;
        PathBounds[] dynamicObjectBoundsAtColumn = null;

        int objIdx = 0;
        if (numObjs > 0)
        {
            dynamicObjectBoundsAtColumn = new PathBounds[numObjs];

            for (int i = 0; i < numObjs; ++i)
            {
                if (objectsInColumns[column][i].IsActive)
                {
                    if (Mathf.Abs(objectsInColumns[column][i].CachedTransform.position.z) < FrontLayerTolerance)
                    {
                        // objIdx counts only the accepted objects, so array slots past it stay
                        // default and are never used.
                        dynamicObjectBoundsAtColumn[objIdx++] = GetDynamicObjectColumnBounds(objectsInColumns[column][i], column);
                    }
                }        
            }
        }     

        if (currentGaps[column] == null)
        {
            currentGaps[column] = new List<PathBounds>();
        }

        List<PathBounds> curGaps = currentGaps[column];

        // Reuses the existing list by overwriting in place and trimming any extra entries left
        // over from earlier dynamic splits.
        for (int i = 0; i < staticGaps[column].Count; ++i)
        {
            AddOrReplace(curGaps, i, staticGaps[column][i]);
        }

        int idx = staticGaps[column].Count;

        while (curGaps.Count > idx)
        {
            curGaps.RemoveAt(idx);
        }

        if (objIdx == 0)
        {
            return;
        }

        for (int i = 0; i < objIdx; ++i)
        {
            SplitGaps(curGaps, dynamicObjectBoundsAtColumn[i]);
        }
    }

    /// <summary>
    /// Adds every column covered by the object's shrunk width at xPosition to columns, and either
    /// adds the object to those columns' lists (once only) or removes it from them.
    /// </summary>
    private void AddColumnsToUpdate(float xPosition, DynamicPathFinderObject obj, HashSet<int> columns, bool addToColumns)
    {
        float startX = xPosition - (obj.Width - 0.2f) / 2f, endX = xPosition + (obj.Width - 0.2f) / 2f;

        int startColumn = PosToColumn(startX);
        int endColumn = PosToColumn(endX);

        for (int i = startColumn; i <= endColumn; ++i)
        {
            columns.Add(i);

            if (addToColumns)
            {
                if (objectsInColumns[i] == null)
                {
                    objectsInColumns[i] = new List<DynamicPathFinderObject>();
                }

                if (!objectsInColumns[i].Contains(obj))
                {
                    objectsInColumns[i].Add(obj);
                }
            }
            else
            {
                if (objectsInColumns[i] != null)
                {
                    objectsInColumns[i].Remove(obj);
                }
            }                     
        }
    }

    /// <summary>
    /// A newly registered object is stored but enters objectsInColumns only after
    /// UpdateDynamicObjects sees its ActiveChanged or Moved flag.
    /// </summary>
    public void RegisterDynamicObject(DynamicPathFinderObject obj)
    {
        if (dynamicObjects == null)
        {
            return;
        }

        if (dynamicObjects.Contains(obj))
        {
            return;
        }

        dynamicObjects.Add(obj);
    }

    /// <summary>
    /// Re-carves only the columns touched by objects that moved or toggled since their flags were
    /// last cleared, covering both the old and the new position.
    /// </summary>
    private void UpdateDynamicObjects()
    {
        HashSet<int> columnsToUpdate = new HashSet<int>();

        for (int i = 0; i < dynamicObjects.Count; ++i)
        {
            DynamicPathFinderObject dynObj = dynamicObjects[i];

            if (dynObj.ActiveChanged || dynObj.Moved)
            {
                // Removal at the old position must come before adding at the new one; in the
                // reverse order, columns shared by both spans would lose the object.
                AddColumnsToUpdate(dynObj.LastPosition.x, dynObj, columnsToUpdate, false);                
                AddColumnsToUpdate(dynObj.CachedTransform.position.x, dynObj, columnsToUpdate, true);
                dynObj.ClearFlags();
            }
        }

        if (columnsToUpdate.Count == 0)
        {
            return;
        }

        foreach (int i in columnsToUpdate)
        {
            UpdateColumn(i);
        }
    }

    private void AddOrReplace(List<PathBounds> list, int idx, PathBounds bounds)
    {
        if (idx >= list.Count)
        {
            list.Add(bounds);
        }
        else
        {
            list[idx] = bounds;
        }
    }

    /// <summary>
    /// Offsets are applied to a y rounded to one decimal, e.g. 2.34 becomes 2.3, so small vertical
    /// jitter does not shift gap edges.
    /// </summary>
    private PathBounds GetDynamicObjectColumnBounds(DynamicPathFinderObject obj, int column)
    {
        float posY = Mathf.Round(obj.CachedTransform.position.y * 10f)/10f;

        return new PathBounds(posY + obj.LeftBottomOffset, posY + obj.LeftTopOffset,
                              posY + obj.RightBottomOffset, posY + obj.RightTopOffset);
    }

    /// <summary>
    /// Without clamping the result can fall outside 0..maxColumn, which GetColumnAndGap uses to
    /// reject positions off the grid.
    /// </summary>
    private int PosToColumn(float pos, bool clamp = true)
    {
        int column = Mathf.FloorToInt((pos - minBoundsX) / tileSize);

        if (clamp)
        {
            column = Mathf.Clamp(column, 0, maxColumn);
        }

        return column;
    }

    /// <summary>
    /// Cuts the object's span out of a column's gaps, which must be ordered bottom to top. For
    /// example, the unbounded gap split by an object with bounds (0,1,0,1) becomes two gaps: one
    /// with its top at 0 and one with its bottom at 1.
    /// </summary>
    private void SplitGaps(List<PathBounds> gaps, PathBounds objBounds)
    {       
        int idx = 0;

        while (idx < gaps.Count)
        {
            PathBounds gap = gaps[idx];

            // The object lies wholly above this gap on both edges, so higher gaps are checked.
            if (objBounds.LeftBottom > gap.LeftTop && objBounds.RightBottom > gap.RightTop)
            {
                ++idx;
                continue;
            }

            // The object lies wholly below this gap, and so below every later gap too.
            if (objBounds.LeftTop <= gap.LeftBottom && objBounds.RightTop <= gap.RightBottom)
            {
                break;
            }

            if (objBounds.LeftBottom <= gap.LeftBottom && objBounds.RightBottom <= gap.RightBottom)
            {
                if (objBounds.LeftTop >= gap.LeftTop && objBounds.RightTop >= gap.RightTop)
                {
                    // The gap is fully covered; idx stays so the next gap, which slides into this
                    // slot, is checked next.
                    gaps.RemoveAt(idx);
                }
                else
                {
                    // The object covers only the lower part and ends inside this gap, so no higher
                    // gap can be affected.
                    gaps[idx] = gap.CropBottom(objBounds.LeftTop, objBounds.RightTop);
                    break;
                }
            }
            else if (objBounds.LeftTop >= gap.LeftTop && objBounds.RightTop >= gap.RightTop)
            {
                // The object covers the upper part and may reach into the next gap, so the search
                // continues.
                gaps[idx] = gap.CropTop(objBounds.LeftBottom, objBounds.RightBottom);
                ++idx;
            }
            else
            {
                // The object sits inside the gap, which is split into a lower part below it and an
                // upper part above it.
                gaps[idx] = gap.SetTop(objBounds.LeftBottom, objBounds.RightBottom);
                gaps.Insert(idx + 1,
                    gap.SetBottom(objBounds.LeftTop, objBounds.RightTop));
                break;
            }
        }
    }

    /// <summary>
    /// Static objects are placed in the single column holding their x, unlike dynamic objects,
    /// which can span several columns.
    /// </summary>
    private void AddStaticObject(PathFinderObject obj)
    {
        var pos = obj.CachedTransform.position;

        int column = PosToColumn(pos.x);

        List<PathBounds> staticGap = staticGaps[column];

        var bounds = new PathBounds(pos.y + obj.LeftBottomOffset, pos.y + obj.LeftTopOffset,
                                    pos.y + obj.RightBottomOffset, pos.y + obj.RightTopOffset);
   
        SplitGaps(staticGap, bounds);
    }

    /// <summary>
    /// Allocates a new array with a new list per column, so later edits to dst's lists leave src's
    /// lists unchanged.
    /// </summary>
    private void CopyGaps(List<PathBounds>[] src, ref List<PathBounds>[] dst)
    {
        dst = new List<PathBounds>[src.Length];

        for (int i = 0; i < src.Length; ++i)
        {
            dst[i] = new List<PathBounds>(src[i]);
        }
    }

    /// <summary>
    /// Returns success only when the target gap is reached; otherwise the path leads to the
    /// explored node closest to the target by heuristic, and it is empty when no progress was made.
    /// </summary>
    public PathResult FindPath(Vector3 from, Vector3 target, PathStepType allowedSteps)
    {
        if (staticGaps == null)
        {  
            return new PathResult(false, new List<PathStepVector>());
        }

        // Gaps must be current before start and target are resolved against them.
        UpdateDynamicObjects();

        // Validate target and starting column
        Point? startColumn = GetColumnAndGap(from);

        if (startColumn == null)
        {
            return new PathResult(false, new List<PathStepVector>());
        }

        Point startTile = startColumn.Value;

        Point? targetColumn = GetColumnAndGap(target);

        if (targetColumn == null)
        {
            // Target position invalid
            return new PathResult(false, new List<PathStepVector>());
        }        

        Point targetTile = targetColumn.Value;
        PathBounds pathBounds = currentGaps[targetTile.X][targetTile.Y];

        // Target position in bounds
        if (target.x < GetColumnLeftX(targetTile.X))
        {
            // The target x is clamped into its column so the final segment ends on that column's
            // floor.
            target.x = GetColumnLeftX(targetTile.X);
        }
        else if (target.x > GetColumnRightX(targetTile.X))
        {
            target.x = GetColumnRightX(targetTile.X);
        }  

        if ((allowedSteps & PathStepType.Fly) == 0)
        {
            // We can't fly so target position must be valid.       
            float yDifLeft = Mathf.Abs(target.y - pathBounds.LeftBottom);
            float yDifRight = Mathf.Abs(target.y - pathBounds.RightBottom);

            // The target fails if it is more than one tile from the gap floor at either edge.
            if (yDifLeft > tileSize || yDifRight > tileSize)
            {
                return new PathResult(false, new List<PathStepVector>());
            }
        }

        // That's enough of the initial checks. Start pathfinding

        openTiles.Clear();
        exploredTiles.Clear();
        closedTiles.Clear();        

        NodeData startData = new NodeData();
        startData.Cost = 0f;
        startData.ToParent = new NewPathStep(PathStepType.None, startTile);
        startData.Heuristic = CalculateHeuristic(startTile, targetTile);

        // The start's priority is 0 rather than its heuristic; it is the only entry at that point,
        // so the order is unaffected.
        openTiles.Enqueue(startTile, 0f);
        exploredTiles.Add(startTile, startData);

        Point bestTile = startTile;
        float bestHeuristic = startData.Heuristic;

        // Do pathfinding

        while (true)
        {
            if (openTiles.Count == 0)
            {
                break;
            }

            Point currentTile = openTiles.Dequeue().Value;
            closedTiles.Add(currentTile);

            if (currentTile == targetTile)
            {
                bestTile = currentTile;
                bestHeuristic = 0;
                break;
            }

            // GenerateSteps yields only Walk steps, so allowedSteps must include Walk for the
            // search to leave the start node.
            float parentCost = exploredTiles[currentTile].Cost;

            List<NewPathStep> steps = GenerateSteps(currentTile);

            for (int i = 0; i < steps.Count; ++i)
            {
                NewPathStep step = steps[i];

                if ((step.StepType & allowedSteps) == 0)
                {
                    continue;
                }

                if (closedTiles.Contains(step.Destination))
                {
                    continue;
                }

                float delta = CalculateCostDelta(currentTile, step.Destination);
                float cost = parentCost + delta;

                float heuristic;

                NodeData nodeData;
                if (exploredTiles.TryGetValue(step.Destination, out nodeData))
                {
                    // A node already reached at equal or lower cost keeps its old parent.
                    if (cost >= nodeData.Cost)
                    {
                        continue;
                    }
                    heuristic = CalculateHeuristic(step.Destination, targetTile);
                    // The old queue entry is removed so the node is queued only once, with its new
                    // priority.
                    openTiles.Remove(step.Destination);
                    exploredTiles[step.Destination] = new NodeData(cost, heuristic, new NewPathStep(step.StepType, currentTile));
                }
                else
                {
                    heuristic = CalculateHeuristic(step.Destination, targetTile);
                    nodeData = new NodeData(cost, heuristic, new NewPathStep(step.StepType, currentTile));
                    exploredTiles[step.Destination] = nodeData;

                    // bestTile is updated only on first discovery, because the heuristic depends
                    // on position alone.
                    if (heuristic < bestHeuristic)
                    {
                        bestHeuristic = heuristic;
                        bestTile = step.Destination;
                    }
                }
                openTiles.Enqueue(step.Destination, cost + heuristic);
            }
        }

        Point currentPathTile = bestTile; // We may not have found the exact path, but we still want to go back to the origin to get our solution
        List<PathStepVector> path = new List<PathStepVector>();

        // Start and target in the same gap produce a single walk from the exact start to the
        // clamped target.
        if (bestTile == targetTile && bestTile == startTile)
        {
            path.Add(new PathStepVector(PathStepType.Walk, from, GapToPosX(bestTile, target.x)));
        }
        else
        {
            // Follows parent links back from bestTile; the first segment begins at the real start
            // position, the last ends at target.x on bestTile's floor, and the others join gap
            // centres. If bestTile is the start, nothing is added.
            while (currentPathTile != startTile)
            {
                NodeData nodeData = exploredTiles[currentPathTile];

                Vector3 pos1;
                if (nodeData.ToParent.Destination == startTile)
                {
                    pos1 = from;                    
                }
                else
                {
                    pos1 = GapToPos(nodeData.ToParent.Destination);
                }

                Vector3 pos2 = currentPathTile == bestTile ? GapToPosX(currentPathTile, target.x) : GapToPos(currentPathTile);

                path.Add(new PathStepVector(nodeData.ToParent.StepType,
                    pos1, pos2));
                currentPathTile = nodeData.ToParent.Destination;
            }
            path.Reverse();
        }

        CombineSteps(path);

        return new PathResult(bestTile == targetTile, path);
    }

    /// <summary>
    /// Merges neighbouring steps of the same type whose directions differ by under about 5 degrees;
    /// idx stays after a merge, so the next step is compared with the extended one.
    /// </summary>
    private void CombineSteps(List<PathStepVector> path)
    {
        int idx = 1;

        while (idx < path.Count)
        {
            PathStepVector prevStep = path[idx - 1];
            PathStepVector curStep = path[idx];

            if (curStep.StepType != prevStep.StepType)
            {
                ++idx;
                continue;
            }

            Vector3 prevDir = (prevStep.Destination - prevStep.Source).normalized;
            Vector3 curDir = (curStep.Destination - curStep.Source).normalized;

            // A zero-length step normalises to a zero vector, gives a dot product of 0, and is
            // never merged.
            if (Vector3.Dot(prevDir, curDir) < Cos5Degrees)
            {
                ++idx;
                continue;
            }

            prevStep.Destination = curStep.Destination;
            path[idx - 1] = prevStep;
            path.RemoveAt(idx);
        }
    }

    /// <summary>
    /// Links a gap to the gap in each neighbouring column that holds its edge floor height, only
    /// when the two floors meet within GapTolerance; it produces walk steps only.
    /// </summary>
    private List<NewPathStep> GenerateSteps(Point current)
    {
        List<NewPathStep> steps = new List<NewPathStep>();
        var bounds = currentGaps[current.X][current.Y];
        
        // Check left and right
        if (current.X > 0)
        {
            int leftColumn = current.X - 1;

            int? leftGap = FindGap(currentGaps[leftColumn], bounds.LeftBottom);

            if (leftGap != null)
            {
                PathBounds next = currentGaps[leftColumn][leftGap.Value];

                if (Math.Abs(next.RightBottom - bounds.LeftBottom) < GapTolerance)
                {
                    steps.Add(new NewPathStep(PathStepType.Walk, new Point(leftColumn, leftGap.Value)));
                }
            }
        }

        if (current.X < maxColumn)
        {
            int rightColumn = current.X + 1;

            int? rightGap = FindGap(currentGaps[rightColumn], bounds.RightBottom);

            if (rightGap != null)
            {
                PathBounds next = currentGaps[rightColumn][rightGap.Value];

                if (Math.Abs(next.LeftBottom - bounds.RightBottom) < GapTolerance)
                {
                    steps.Add(new NewPathStep(PathStepType.Walk, new Point(rightColumn, rightGap.Value)));
                }
            }
        }

        return steps;
    }

    /// <summary>
    /// Maps a world position to a node. Near a column edge (within TargetColumnTolerance) it may
    /// pick the neighbouring column, either when its own column has no gap at that height or when
    /// the neighbour's floor at the shared edge is closer to y. For example, own left floor 1.0,
    /// left neighbour's right floor 2.0 and y 2.0 select the neighbour.
    /// </summary>
    private Point? GetColumnAndGap(Vector3 pos)
    {
        int column = PosToColumn(pos.x, false);

        if (column < 0 || column > maxColumn)
        {
            return null;
        }

        int? gap = FindGap(currentGaps[column], pos.y);

        float leftX = GetColumnLeftX(column);
        float rightX = GetColumnRightX(column);

        if (column > 0 && pos.x <= leftX + TargetColumnTolerance)
        {
            int? leftGap = FindGap(currentGaps[column - 1], pos.y);

            if (gap == null && leftGap == null)
            {
                return null;
            }
            
            if (gap == null && leftGap != null)
            {
                gap = leftGap;
                --column;
            }
            else if (gap != null && leftGap != null)
            {
                float yDif = Mathf.Abs(pos.y - currentGaps[column][gap.Value].LeftBottom);
                float leftYDif = Mathf.Abs(pos.y - currentGaps[column - 1][leftGap.Value].RightBottom);

                if (leftYDif < yDif)
                {
                    gap = leftGap;
                    --column;
                }
            }

        }
        else if (column < maxColumn && pos.x >= rightX - TargetColumnTolerance)
        {
            int? rightGap = FindGap(currentGaps[column + 1], pos.y);

            if (gap == null && rightGap == null)
            {
                return null;
            }

            if (gap == null && rightGap != null)
            {
                gap = rightGap;
                ++column;
            }
            else if (gap != null && rightGap != null)
            {
                float yDif = Mathf.Abs(pos.y - currentGaps[column][gap.Value].RightBottom);
                float rightYDif = Mathf.Abs(pos.y - currentGaps[column + 1][rightGap.Value].LeftBottom);

                if (rightYDif < yDif)
                {
                    gap = rightGap;
                    ++column;
                }
            }
        }
        else if (gap == null)
        {
            return null;
        }

        return new Point(column, gap.Value);
    }

    private float GetColumnLeftX(int column)
    {
        return minBoundsX + column * tileSize;
    }

    private float GetColumnRightX(int column)
    {
        return minBoundsX + (column + 1) * tileSize;
    }

    /// <summary>
    /// Returns the first gap whose ceiling is above y at both edges; with gaps ordered bottom to
    /// top, this is the lowest gap y could be inside. The floor is not checked, so y may lie below
    /// the gap.
    /// </summary>
    private int? FindGap(List<PathBounds> gaps, float y)
    {
        for (int i = 0; i < gaps.Count; ++i)
        {
            var bounds = gaps[i];

            if (y < bounds.LeftTop && y < bounds.RightTop)
            {
                return i;
            }
        }

        return null;
    }

    /// <summary>
    /// Step cost is the straight-line distance between the two gaps' reference points from
    /// GapToPos.
    /// </summary>
    private float CalculateCostDelta(Point parent, Point tile)
    {
        return Vector3.Distance(GapToPos(parent), GapToPos(tile));
    }

    /// <summary>
    /// Example: dx 3 and dy 1 give 1 * 1.414 + 2 = 3.414.
    /// </summary>
    private float CalculateHeuristic(Point from, Point target)
    {
        Vector3 posFrom = GapToPos(from);
        Vector3 posTarget = GapToPos(target);

        float xDif = System.Math.Abs(posTarget.x - posFrom.x);
        float yDif = System.Math.Abs(posTarget.y - posFrom.y);

        if (xDif < yDif)
        {
            return xDif * 1.414f + (yDif - xDif) * 1f; // Move diagonally, then vertically
        }
        else
        {
            return yDif * 1.414f + (xDif - yDif) * 1f; // move diagonally, then horizontally
        }
    }

    /// <summary>
    /// The reference point of a gap is the column's centre x, at the mean of its two floor heights.
    /// </summary>
    private Vector3 GapToPos(Point gap)
    {
        var bounds = currentGaps[gap.X][gap.Y];

        float x = minBoundsX + gap.X * tileSize + halfTileSize;
        float y = (bounds.LeftBottom + bounds.RightBottom) / 2f;

        return new Vector3(x, y, 0f);
    }

    /// <summary>
    /// Clamps x into the column and interpolates the sloped floor: with floors 1 and 2, tileSize 1
    /// and x a quarter across, y is 1.25.
    /// </summary>
    private Vector3 GapToPosX(Point gap, float x)
    {
        var bounds = currentGaps[gap.X][gap.Y];

        float leftX = GetColumnLeftX(gap.X);
        float rightX = GetColumnRightX(gap.X);
        x = Mathf.Clamp(x, leftX, rightX);

        float y = Mathf.Lerp(bounds.LeftBottom, bounds.RightBottom, (x - leftX) / tileSize);

        return new Vector3(x, y, 0f);
    }
}

/// <summary>
/// Vertical extent of a passable gap at a column's left and right edges; heights between the edges
/// are taken as a straight line.
/// </summary>
public struct PathBounds
{
    public float LeftBottom, LeftTop; // left vertical bounds
    public float RightBottom, RightTop; // right vertical bounds

    public PathBounds(float leftBottom, float leftTop, float rightBottom, float rightTop)
    {
        LeftBottom = leftBottom;
        LeftTop = leftTop;
        RightBottom = rightBottom;
        RightTop = rightTop;
    }

    public PathBounds SetBottom(float leftBottom, float rightBottom)
    {
        return new PathBounds(leftBottom, LeftTop, rightBottom, RightTop);
    }

    public PathBounds SetTop(float leftTop, float rightTop)
    {
        return new PathBounds(LeftBottom, leftTop, RightBottom, rightTop);
    }

    /// <summary>
    /// CropBottom and CropTop use Max and Min so that a crop can only shrink the gap at each edge,
    /// never widen it.
    /// </summary>
    public PathBounds CropBottom(float leftBottom, float rightBottom)
    {
        return new PathBounds(Mathf.Max(leftBottom, LeftBottom), LeftTop,
                              Mathf.Max(rightBottom, RightBottom), RightTop);
    }

    public PathBounds CropTop(float leftTop, float rightTop)
    {
        return new PathBounds(LeftBottom, Mathf.Min(leftTop, LeftTop),
                              RightBottom, Mathf.Min(rightTop, RightTop));
    }

    /// <summary>
    /// True only when the gap is inverted on both edges; a gap open on one edge counts as
    /// non-empty.
    /// </summary>
    public bool IsEmpty()
    {
        if (LeftBottom >= LeftTop && RightBottom >= RightTop)
        {
            return true; // Inverted top and bottom lines
        }

        return false; // Space to move through
    }

    public override string ToString()
    {
        return "(" + LeftBottom + " - " + LeftTop + "; " + RightBottom + " - " + RightTop + ")";
    }
}
