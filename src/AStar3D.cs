using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A* search over a grid of 4-unit cubes in six directions. All search state is static, so only one
/// search can run at a time, and each BuildPath call replaces the previous result.
/// </summary>
public class AStar3D : MonoBehaviour
{
    public LayerMask navigationLayerMask;
    public static AStarNode node;
    public static AStarNode _currentNode;
    public static Vector3 _currentTargetPos;
    /// <summary>
    /// Grid step in world units. Neighbour offsets, the G cost per step and the heuristic divisor
    /// all depend on it.
    /// </summary>
    private const int blockSize = 4;
    private static GameObject myCurrentAI;
    private static Transform myCurrentAITr;
    protected bool isFlyingCreature;
    /// <summary>
    /// The closed and open lookups are keyed by the concatenated integer coordinates, so membership
    /// checks avoid scanning the lists.
    /// </summary>
    private static Dictionary<string, bool> closedSetDict = new();
    private static Dictionary<string, bool> openedSetDict = new();
    public static bool overrideHoleCollisionForCreatureBossFight = false;
    public static List<AStarNode> openedSet = new();
    public static List<AStarNode> closedSet = new();
    public static List<AStarNode> roadMap = new();
    public static Dictionary<Vector3, bool> restrictedFloorTiles = new();
    public static Dictionary<Vector3, bool> restrictedTempFloorTiles = new();
    /// <summary>
    /// Six face neighbours: forward, back, up, down, right, left. There are no diagonal moves.
    /// </summary>
    private static readonly Vector3[] neighborNodeToCheck = new[]
    {
        new Vector3(0, 0, blockSize),
        new Vector3(0, 0, -blockSize),
        new Vector3(0, blockSize, 0),
        new Vector3(0, -blockSize, 0),
        new Vector3(blockSize, 0, 0),
        new Vector3(-blockSize, 0, 0),
    };

    /// <summary>
    /// Ordering compares only F, so two nodes with equal F count as equal even at different
    /// positions.
    /// </summary>
    public class AStarNode : System.IComparable<AStarNode>
    {
        // Total cost: F = G + H
        // Distance between the start node and the current node
        public int F, G, H;
        /// <summary>
        /// ID is the concatenated rounded coordinates. ReconstructPath links each node to its
        /// parent by matching it against parentID.
        /// </summary>
        public string ID;
        public string parentID;
        public Vector3 pos;
        public bool startingPos;
        public string name;
        // Search the one with the smallest F, because (F is the cost of the node we are at)
        public int CompareTo(AStarNode other)
        {
            return F.CompareTo(other.F);
        }
        public bool IsEqual(AStarNode other)
        {
            return F == other.F;
        }
    }

    /// <summary>
    /// Queues every neighbour that is not restricted and not already open or closed. Costs are
    /// measured toward _currentTargetPos; the destination argument is not read here.
    /// </summary>
    private static void AddNeighborNodesToOpenList(AStarNode node, Vector3 destination)
    {
        int xNode = (int)Mathf.Round(node.pos.x);
        int zNode = (int)Mathf.Round(node.pos.z);
        int yNode = (int)Mathf.Round(node.pos.y);

        //Assigns neighbors
        for (int i = 0; i < neighborNodeToCheck.Length; i++)
        {
            // Skip this node if not walkable 
            Vector3 neighborPosInt = new Vector3((int)neighborNodeToCheck[i].x + xNode, (int)neighborNodeToCheck[i].y + yNode, (int)neighborNodeToCheck[i].z + zNode);
            int neighborXInt = (int)neighborPosInt.x;
            int neighborZInt = (int)neighborPosInt.z;
            int neighborYInt = (int)neighborPosInt.y;

            // A position already in either set is never re-queued, so a cheaper later route to it
            // is never recorded.
            if (ReturnIfRestrictedFloorTile(neighborPosInt) //Verify if the closed set doesn't already contain a node with the neighbor position
            || NeighborClosedSet(neighborXInt, neighborYInt, neighborZInt)
            //Verify if the opened set doesn't already contain a node with the neighbor position
            || NeighborOpenedSet(neighborXInt, neighborYInt, neighborZInt)
            )
            {
                continue;
            }

            //Create a node with an added G cost
            AStarNode neighborNode = CreateAStarNode(node.G + blockSize, neighborXInt, neighborYInt, neighborZInt, true, node.ID);
            
            // The node is inserted after every node with an F lower than or equal to its own, so
            // the list stays ordered by F and the head is always the lowest F.
            if (openedSet.Count > 0)
            {
                int insertIndex = 0;
                while (insertIndex < openedSet.Count && openedSet[insertIndex].F <= neighborNode.F)
                {
                    insertIndex++;
                }
                openedSet.Insert(insertIndex, neighborNode);
            }
            else
            {
                openedSet.Add(neighborNode);
            }

            // Add the neighbor position to the dictionary
            openedSetDict.Add(neighborXInt.ToStringLookup() + neighborYInt.ToStringLookup() + neighborZInt.ToStringLookup(), true);
        }
    }

    private static bool NeighborClosedSet(int xPos, int yPos, int zPos)
    {
        bool isSame = false;
        if (closedSetDict.ContainsKey(xPos.ToStringLookup() + yPos.ToStringLookup() + zPos.ToStringLookup()) == true)
        {
            isSame = true;
        }

        return isSame;
    }

    private static bool NeighborOpenedSet(int xPos, int yPos, int zPos)
    {
        bool isSame = false;
        if (openedSetDict.ContainsKey(xPos.ToStringLookup() + yPos.ToStringLookup() + zPos.ToStringLookup()) == true)
        {
            isSame = true;
        }

        return isSame;
    }
    // ============== Building the path  
    // By working backwards from the goal.
    public static List<AStarNode> BuildPath(Vector3 _startingPos, Vector3 destination)
    {
        // Empty both lists
        openedSet.Clear();
        openedSetDict.Clear();

        closedSet.Clear();
        closedSetDict.Clear();
        roadMap.Clear();

        int startingPosX = (int)Mathf.Round(_startingPos.x);
        int startingPosZ = (int)Mathf.Round(_startingPos.z);
        int startingPosY = (int)Mathf.Round(_startingPos.y);

        // startingNode is the current node of the position of the player/npc
        _currentNode = CreateAStarNode(0, startingPosX, startingPosY, startingPosZ, true, (startingPosX.ToStringLookup() + startingPosY.ToStringLookup() + startingPosZ.ToStringLookup()));

        // Add the staring node into the list
        // We need to sort the list by the values F.
        if (openedSet.Count > 0)
        {
            if (openedSet[0].F <= _currentNode.F)
            {
                openedSet.Add(_currentNode);
            }
            else
            {
                openedSet.Insert(0, _currentNode);
            }
        }
        else
        {
            openedSet.Add(_currentNode);
        }

        // Add the staring node position into the opened set dictionary
        openedSetDict.Add(_currentNode.ID, true);

        // Loops until the target is reached or the open set is empty. An unreachable target in an
        // unbounded open area keeps expanding.
        while (true)
        {
            if (openedSet.Count != 0)
            {
                _currentNode = openedSet[0];
            }

            // Calculate paths and stop once the current node position is equal to destination
            if (_currentNode.pos == _currentTargetPos)
            {
                ReconstructPath(_currentNode);
                return roadMap;
            }

            //dead end, no path to destination, kill search
            if (openedSet.Count < 1)
            {
                return null;
            }

            // closed list, best path closer to goal
            closedSet.Add(_currentNode);
            closedSetDict.Add(_currentNode.ID, true);
            openedSet.Remove(_currentNode);
            openedSetDict.Remove(_currentNode.ID);

            //where to go next, look at all adjacent nodes
            AddNeighborNodesToOpenList(_currentNode, destination);
        }
    }


    /// <summary>
    /// Walks parent IDs back through the closed set until it reaches the start node, which is
    /// closedSet[0]. If the current node is the start itself, closedSet is empty and only that node
    /// is returned.
    /// </summary>
    private static List<AStarNode> ReconstructPath(AStarNode cameFromNode)
    {
        roadMap.Add(cameFromNode);
        //Reconstruct the path for the destination/target
        if (closedSet.Count > 0)
        {
            // If a parentID is missing from closedSet, the inner loop finds nothing and this loop
            // never ends.
            while (closedSet[0] != cameFromNode)
            {
                for (int i = 0; i < closedSet.Count; i++)
                {
                    if (closedSet[i].ID == cameFromNode.parentID)
                    {
                        roadMap.Insert(0, closedSet[i]);
                        cameFromNode = closedSet[i];
                        break;
                    }
                }
            }
        }

        // Remove the starting position from being printed
        if (roadMap.Count > 1)
        {
            roadMap.RemoveAt(0);
        }

        return roadMap;
    }

    //Heuristic function is used to approximate cost from a given location to the goal and we use the Manhattan distance
    //This will always return the absolute value of a number
    private static int Heuristic(Vector3 start, Vector3 goal)
    {
        //Manhattan distance on a square grid
        return (int)((Mathf.Abs(start.x - goal.x) + Mathf.Abs(start.y - goal.y) + Mathf.Abs(start.z - goal.z)) / blockSize);
    }

    //Create a node with f, g and h values
    private static AStarNode CreateAStarNode(int G, int x, int y, int z, bool opened, string parentID)
    {
        AStarNode node = new();
        node.G = G; // G is the distance between the start node and the current node
        node.H = Heuristic(new Vector3(x, y, z), _currentTargetPos);

        // Total cost: F = G + H (Fcost is from the point we are on the grid)
        node.F = node.G + node.H;

        node.pos = new Vector3(x, y, z);
        node.ID = x.ToStringLookup() + y.ToStringLookup() + z.ToStringLookup();
        node.parentID = parentID;
        // Throws if myCurrentAI has not been set before a search.
        node.name = myCurrentAI.name;

        return node;
    }


    public static bool ReturnIfRestrictedFloorTile(Vector3 tilePos)
    {
        // Truncates toward zero rather than rounding. Keys in the restricted dictionaries must be
        // stored in the same truncated form.
        tilePos = ReturnRoundedVector(tilePos);
        if (restrictedFloorTiles.ContainsKey(tilePos))
        {
            return true;
        }

        if (restrictedTempFloorTiles.ContainsKey(tilePos))
        {
            return true;
        }

        return false;
    }

    private static Vector3 ReturnRoundedVector(Vector3 vec)
    {
        return new(((int)vec.x), ((int)vec.y), ((int)vec.z));
    }

    private static bool ArePositionsAlmostEqual(Vector3 vec1, Vector3 vec2, float offset)
    {
        if (Vector3.Distance(vec1, vec2) <= offset)
        {
            return true;
        }

        return false;
    }
}
