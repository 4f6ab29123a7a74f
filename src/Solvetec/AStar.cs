using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace Solvetec
{
	public class AStar : MonoBehaviour
	{
		#region class AStarNode

		public class AStarNode : IComparable<AStarNode> // AStarNode class is needed for A* query/checks, it holds data of given node
		{
			public int F;
			public int G;
			public int H;
			public int weight;
			public bool hasWeight;
			public Vector3 ID;
			public Vector3 parentID;
			public Vector3 pos;
			public bool startingPos;
			public string name;
			/// <summary>
			/// Nodes are ordered by F alone, so nodes with equal F compare as equal even at
			/// different positions.
			/// </summary>
			public int CompareTo(AStarNode other)
			{
				return F.CompareTo(other.F);
			}
			/// <summary>
			/// Compares total cost only, not position.
			/// </summary>
			public bool IsEqual(AStarNode other)
			{
				return F == other.F;
			}
		}

		#endregion

		#region Properties

		protected bool CreatureIsAlive { get; set; }
		public GameObject CreatureTarget { get; set; }
		protected Vector3 AstarPlayerPosition // get player position or creature position if friendly
		{
			get
			{
				// A hostile creature heads for the player's last known position; a friendly one
				// heads for the nearest enemy creature.
				if (!isCreatureFriendly)
					return PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition;
				else
					return ReturnClosestCreature();
			}
		}

		public Vector2[] NeighborNodeToCheck { get { return neighborNodeToCheck; } set { neighborNodeToCheck = value; } }
		public Vector3 CurrentTargetPos { get { return _currentTargetPos; } set { _currentTargetPos = value; } }
		#endregion

		#region Variables

		public int tileSize = 3;
		[Tooltip("the minimum distance to check for an attack to the player. Boss fight requires a longer distance as he \"occupies\" more tiles")]
		public int minRoadMapDistanceAttack = 1;
		[Tooltip("the minimum distance to switch patrol points")]
		public int minRoadMapDistancePatrol = 1;
		Dictionary<Vector3, bool> closedSetDict = new Dictionary<Vector3, bool>();
		Dictionary<Vector3, bool> openedSetDict = new Dictionary<Vector3, bool>();
		public List<AStarNode> closedSet = new List<AStarNode>();
		public List<AStarNode> roadMap = new List<AStarNode>();
		public List<AStarNode> openedSet = new List<AStarNode>();
		//terrein restricted floor tiles
		public Dictionary<Vector3, bool> restrictedFloorTiles = new Dictionary<Vector3, bool>(); // pass existsing floor tiles dict
		public Dictionary<Vector3, bool> restrictedTempFloorTiles = new Dictionary<Vector3, bool>(); // pass existsing floor tiles dict
		protected bool isFlyingCreature;
		protected GameObject myCurrentAI;
		protected Transform myCurrentAITr;
		protected Vector3 _startingPos;
		protected Vector3 _currentTargetPos;
		protected Vector2[] neighborNodeToCheck;
		public AStarNode node;
		public AStarNode _currentNode;
		public LayerMask navigationLayerMask;

		// debug
		public bool enableDebugPathFinding;
		[HideInInspector]
		public bool overrideHoleCollisionForCreatureBossFight;
		public bool clearDebugPathFindingOnEachCheck;
		[Tooltip("Is Frendly?")]
		public bool isCreatureFriendly;

		private CreatureTilesWeight.TileWeight tileW01 = new CreatureTilesWeight.TileWeight();
		private CreatureTilesWeight.TileWeight tileW02 = new CreatureTilesWeight.TileWeight();

		#endregion

		#region Core A* mechanics

		#region Astar Ready check IEnumerator
		/// <summary>
		/// Pathfinding stays off until serialization and the tile dictionary are both ready, since
		/// the neighbor offsets are only set in Started.
		/// </summary>
		IEnumerator Start()
		{
			while (!SerializationManager.IsSerializationComplete)
				yield return null;

			while (!TileManager.instance.IsTileManagerDictCompleted)
				yield return null;

			Started();
		}
		#endregion

		#region Return closest position dor friendly CPU-controlled creatures
		public virtual Vector3 ReturnClosestCreature()
		{
			//----  this is for frendly CPU-controlled unit ------
			GameObject[] friendlyBeastiaryUnits = GameObject.FindGameObjectsWithTag(TagsList.ReturnSelectedTag(TagsList.TagsLists.Enemy))
							.Where(x => x.gameObject != gameObject)
							.Where(x => x.GetComponent<BehaviorTree>().ReturnEnemyCreature()).ToArray();

			// With no enemy found, the position returned is whatever ReturnClosestPosition yields,
			// and an error is logged.
			Vector3 pos = ExtensionMethods.ReturnClosestPosition(transform.position, friendlyBeastiaryUnits, out GameObject cloestEnemy);
			CreatureTarget = cloestEnemy;
			if (CreatureTarget)
				pos = cloestEnemy.GetComponent<CreatureMove>().GetCreatureLastKnownPosition() ?? Vector3.zero;
			else
				Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Error, "The Friendly Creature can't find a target!");
			return pos;
		}
		#endregion

		#region Return enemy creature check for frendly CPU-controlled creatures
		public virtual bool ReturnEnemyCreature()
		{
			return CreatureIsAlive && !isCreatureFriendly;
		}
		#endregion

		#region I'm ready to go!

		/// <summary>
		/// Astar ready method
		/// </summary>
		public virtual void Started()
		{
			// Four-way movement only, one tile apart; with tileSize 3 the neighbors of (0,y,0) are
			// (0,y,3), (0,y,-3), (3,y,0) and (-3,y,0).
			neighborNodeToCheck = new Vector2[]
			{
				new Vector2(0 , tileSize),
				new Vector2(0 , -tileSize),
				new Vector2(tileSize , 0),
				new Vector2(-tileSize, 0)
			};
		}
		#endregion

		#region Check for neighbor node
		private void AddNeighborNodesToOpenList(AStarNode node, float yHeight) // AddNeighborNodesToOpenList
		{

			//check for all neighbor nodes around our node/tiles where "index" is root position/node
			//neighborNodeToCheck stores 4 neighbord nodes
			int xTile = (int)Mathf.Round(node.pos.x);
			int zTile = (int)Mathf.Round(node.pos.z);
			float yHight = yHeight;

			for (int i = 0; i < neighborNodeToCheck.Length; i++)
			{
				// The neighbor keeps the y passed into the search, not the node's own y, so the
				// whole search stays on one height.
				Vector3 posToCheck = new Vector3(xTile + (int)neighborNodeToCheck[i].x, yHight, zTile + (int)neighborNodeToCheck[i].y);

				if (ReturnIfRestrictedFloorTile(posToCheck)) // if there is no floor tile for neighbor node
					continue;

				// Any tile pair that has a nonzero weight override is skipped, so such a move is
				// never opened from here.
				if (IsNodeWeighted(posToCheck, node.pos, out int weight)) // custom tile weight
				{
					if (DebugPrintManager.Instance.enableAIDebug)
						Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.AI, "*********** Node is weighted! We need to set it with a weight! " + posToCheck + " " + node.pos  + " "+ weight);
					continue;
				}

				bool canBeFlownOver = false;
				if (isFlyingCreature)
					canBeFlownOver = TileManager.instance.ReturnIfFlyingFloorTile(posToCheck);

				bool isTileAvailable = TileManager.instance.ReturnIfTileIsAvailable(posToCheck);
				// A friendly creature's target tile counts as available even while it is occupied,
				// so the path can reach it.
				if (isCreatureFriendly && CreatureTarget != null) //special condition for frendly creature - return always first and last Node
					if (posToCheck == CreatureTarget.transform.position)
						isTileAvailable = true;

				if (!isTileAvailable && !canBeFlownOver) // osrt of obvious but important :)
					continue;

				// The ID truncates y to an int while posToCheck keeps the float, so set lookups go
				// by ID.
				Vector3 tileID = new Vector3(xTile + (int)neighborNodeToCheck[i].x, (int)yHight, zTile + (int)neighborNodeToCheck[i].y);

				if (NeighborClosedSet(tileID)) // is in the closed list ? check opened Dict for rapid search result
					continue;

				if (NeighborOpenedSet(tileID)) // is in the opened list ? check closed Dict for rapid search result
					continue;

				// Step cost is tileSize, which keeps G on the same scale as the grid coordinates.
				_currentNode = CreateAStarNode(node.G + tileSize, tileID.x, tileID.y, tileID.z, true, node.ID); // create parentNode	
				SetOpenSetListOrder();
			}
		}
		#endregion

		#region Check if neighbor node is in the closed set
		/// <summary>
		/// Check if neighbor node is in the closed set
		/// </summary>
		/// <param name="pos"></param>
		/// <returns></returns>
		private bool NeighborClosedSet(Vector3 pos)
		{
			bool result = false;

			if (closedSetDict.ContainsKey(pos))
			{
				result = true;
			}

			return result;
		}
		#endregion

		#region Check if neighbor node is in the open set
		/// <summary>
		/// Check if neighbor node is in the open set
		/// </summary>
		/// <param name="pos"></param>
		/// <returns></returns>
		private bool NeighborOpenedSet(Vector3 pos)
		{
			bool result = false;

			if (openedSetDict.ContainsKey(pos))
			{
				result = true;
			}

			return result;
		}
		#endregion

		#region Build a Path

		/// <summary>
		/// This is MAIN method
		/// </summary>
		/// <param name="_startingPos"></param>
		/// <returns></returns>
		public List<AStarNode> BuildPath(Vector3 _startingPos, float yHeight) // BuildPath
		{
			if(enableDebugPathFinding) Utils.ClearDebugPrimitives(gameObject);

			// Every set and dictionary is cleared first; leftovers from the previous search would
			// block nodes or corrupt the path.
			openedSet.Clear(); //cleaning before the search
			openedSetDict.Clear();
			closedSet.Clear();
			closedSetDict.Clear();
			roadMap.Clear();

			int xTile = (int)Mathf.Round(_startingPos.x); //snapping XZ pos to grid
			int zTile = (int)Mathf.Round(_startingPos.z);
			int yHight = (int)Mathf.Round(_startingPos.y);

			// The start node is its own parent; the path rebuild stops at it.
			_currentNode = CreateAStarNode(0, xTile, yHight, zTile, true, new Vector3(xTile, yHight, zTile));

			SetOpenSetListOrder();

			// loop method while opendSet contains something
			while ( openedSet.Count > 0 ) 
			{
				if ( openedSet.Count != 0 )
				_currentNode = openedSet[0];

				// The goal test is exact equality, so the target must sit on a grid point at the
				// search height, or every reachable node gets expanded and the method returns
				// null.
				if ( _currentNode.pos == _currentTargetPos )
				{
					return ReconstructPath( _currentNode ); // move here astar target position
				}
				else
				{
						// The list and its dictionary must change together; the dictionary gives
						// the fast membership checks in AddNeighborNodesToOpenList.
						closedSet.Add( _currentNode ); // move _currentnode to closed first
						closedSetDict.Add( _currentNode.ID, true );
						openedSet.Remove( _currentNode ); // remove _currentnode from opened
						openedSetDict.Remove( _currentNode.ID );

						AddNeighborNodesToOpenList( _currentNode, yHeight ); // method adds points to the right-open or left-open sets
				}
			}
			// Null means no route to the target.
			return null;
		}

		/// <summary>
		/// Set the next node to check/step to create path
		/// </summary>
		private void SetOpenSetListOrder()
		{
			openedSet.Add( _currentNode );
			// Re-sorting on every insert keeps the lowest F at index 0; when F is equal, weighted
			// nodes come first.
			openedSet = openedSet.OrderBy(x => x.F).ThenBy(z => !z.hasWeight).ToList(); //!! sortowanie uwzględnia wagę
			// Add throws on a duplicate ID, so callers must first check that the node is not
			// already open.
			openedSetDict.Add( _currentNode.ID, true );
		}
		#endregion

		#region Reconstruct path

		/// <summary>
		/// Reconstruct path
		/// </summary>
		private List<AStarNode> ReconstructPath( AStarNode cameFromNode ) // ReconstructPath - GetPath
		{
			//loop 
			roadMap.Add( cameFromNode );

			closedSet = closedSet.OrderBy( x => x.F ).ThenBy( z => !z.hasWeight).ToList();

			if (clearDebugPathFindingOnEachCheck ) Utils.ClearDebugPrimitives();

			if ( enableDebugPathFinding )
			{
				for ( int i = 0; i < closedSet.Count; i++ )
				Utils.SpawnDebugCube( Color.green, closedSet[i].pos, "closedSet_F:" + closedSet[i].F + "_" + closedSet[i].G + "_" + closedSet[i].H + "_Weight:" + closedSet[i].hasWeight + " " + closedSet[i].name, gameObject);
				
				for ( int i = 0; i < openedSet.Count; i++ )
				Utils.SpawnDebugCylinder( Color.grey, openedSet[i].pos, "openedSet_F:" + openedSet[i].F + "_" + openedSet[i].G + "_" + openedSet[i].H + "_Weight:" + openedSet[i].hasWeight + " " + openedSet[i].name, gameObject);
				
				Utils.SpawnDebugCylinder(Color.red, _currentTargetPos, "Destination_currentTargetPos_" + _currentTargetPos, gameObject);
			}

			//iterate over closed node list to get parentID and save it to roadmap. this will become main road map/pathway
			if ( closedSet.Count > 0 ) // CalculatePath
			{
				// Follows parentID links back until it reaches the lowest-F closed node, which is
				// the start node with F equal to H.
				while (closedSet[0] != cameFromNode)
				{
					for ( int i = 0; i < closedSet.Count; i++ ) // CalculatePath
					{
						if ( closedSet[i].ID == cameFromNode.parentID ) 
						{
						//if best node IsBetter then roadMap Add(better node) else add closed.. , first node has all the rest is the consequnece fo it
						var currentBestNode = ReturnIfBetterNode(closedSet[i], cameFromNode.parentID);
						// Each parent is put at the front, so the roadmap runs from the start to
						// the target.
						roadMap.Insert(0, currentBestNode);
						cameFromNode = currentBestNode;
							break;
						}
					}
				}
			}

			if ( enableDebugPathFinding )
				for ( int i = 0; i < roadMap.Count; i++ )
					Utils.SpawnDebugSpheres( Color.yellow, roadMap[i].pos, "roadMap_F:" + roadMap[i].F + "_" + roadMap[i].G + "_" + roadMap[i].H + "_Weight:" + roadMap[i].hasWeight + " " + roadMap[i].name, gameObject);

			if (roadMap.Count > 1)
			{
				// Removes the start tile so the first entry is the next step; a one-node path
				// keeps that node.
				roadMap.RemoveAt( 0 );
			}

			return roadMap;
		}
		#region check if roadmap is forbidden
		/// <summary>
		/// Final check if roadmap is not forbidden by the tile designers.
		/// </summary>
		/// <param name="roadMap">Final roadmap</param>
		/// <returns></returns>
		private bool IsRoadMapForbidden( List<AStarNode> roadMap )
		{
			for ( int first = 0; first < roadMap.Count; first++ )
			{
				// check if node has weight. If so, don't add pending nodes.

				if ( roadMap[first].hasWeight && roadMap.Count == 1)
				{
					if(DebugPrintManager.Instance.enableAIDebug) Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.AI, "Path is forbidden by tile weight (roadMap[x].hasWeight): " + roadMap[first].hasWeight + " roadMap.Count : " + roadMap.Count);
					return true;
				}

				// check if tile from- tileto fall into struct tile weight check
				foreach ( KeyValuePair<CreatureTilesWeight.TileWeight, int> w in AStarManager.Instance.weightTilesOverride )
				{
					int j = first;
					// On the last node, i equals j, so only a from-to pair with both ends on the
					// same tile can match.
					int i = first + 1 < roadMap.Count ? first + 1 : first;

					if ( w.Key.tileFromPos == roadMap[j].ID && w.Key.tileToPos == roadMap[i].ID ) //cofniecie sie 
					{
						if ( DebugPrintManager.Instance.enableAIDebug ) Utils.DebugCustomDisplay( true, gameObject, Utils.DebugCode.AI, "Path is forbidden by tile weight w.Key.tileFromPos == roadMap[first].ID && w.Key.tileToPos == roadMap[second].ID: " + w.Key.tileFromPos + "==" + roadMap[j].ID + " && " + w.Key.tileToPos + "==" + roadMap[i].ID );
						return true;
					}
					else if ( w.Key.tileToPos == roadMap[j].ID && w.Key.tileFromPos == roadMap[i].ID ) //cofniecie sie 
					{
						if ( DebugPrintManager.Instance.enableAIDebug ) Utils.DebugCustomDisplay( true, gameObject, Utils.DebugCode.AI, "Path is forbidden by tile weight w.Key.tileToPos == roadMap[first].ID && w.Key.tileFromPos == roadMap[second].ID: " + w.Key.tileToPos + "==" + roadMap[j].ID + " && " + w.Key.tileFromPos + "==" + roadMap[i].ID );
						return true;
					}
				}
			}
			return false;
		}
		#endregion
		#region check if weight is set
		/// <summary>
		/// Check if weight is set
		/// </summary>
		/// <param name="pos">position to check</param>
		/// <param name="parentPos">parent position ID</param>
		/// <param name="weight">out weight</param>
		/// <returns></returns>
		private bool IsNodeWeighted( Vector3 pos, Vector3 parentID, out int weight )
		{
			weight = 0;

			tileW01.tileFromPos = pos;
			tileW01.tileToPos = parentID;
			tileW02.tileFromPos = parentID;
			tileW02.tileToPos = pos;
			// Looks up both directions, since a weight applies whichever way the pair is crossed.
			bool tryget = ( AStarManager.Instance.weightTilesOverride.TryGetValue( tileW01, out weight ) || AStarManager.Instance.weightTilesOverride.TryGetValue( tileW02, out weight ) );
			return ((tryget == true) && (weight != 0));


		}
		#region check if next closed node is better
		/// <summary>
		/// Return the best node between closedNode and parent node.
		/// </summary>
		/// <param name="closedNode"></param>
		/// <param name="parentID"></param>
		/// <returns></returns>
		private AStarNode ReturnIfBetterNode(AStarNode closedNode, Vector3 parentID)
		{
			var closedBestF = closedNode;
			for (int i = 0; i < closedSet.Count; i++)
			{
				// Among the closed nodes that share the parent's ID, keeps the one with the lowest
				// F; with equal F, the one found later wins.
				if (closedNode != closedSet[i] && closedSet[i].ID == parentID && closedSet[i].F <= closedBestF.F)
				{
					closedBestF = closedSet[i];
				}
			}
			return closedBestF;
		}
		#endregion
		#endregion

		#region Check equality of node results between the road map and closed set
		public List<AStarNode> CheckForNodeEquality()
		{
			// The tile straight ahead of the creature, one tileSize along its forward direction.
			Vector3 nextNodePos = transform.position + transform.TransformDirection(Vector3.forward) * tileSize;
			// roadMap must hold at least one entry, or indexing fails.
			if (Utils.ArePositionsAlmostEqual(nextNodePos, roadMap[0].pos))
			{
				return roadMap;
			}
			else
			{
				for (int i = 0; i < closedSet.Count; i++)
				{
					// Swaps the first step for a closed node with the same F that lies directly
					// ahead, so the creature does not turn for no gain.
					if (roadMap[0].IsEqual(closedSet[i]) && Utils.ArePositionsAlmostEqual(nextNodePos, closedSet[i].pos))
					{
						roadMap.RemoveAt(0);
						roadMap.Insert(0, closedSet[i]);
						return roadMap;
					}
				}
			}
			return roadMap;
		}
		#endregion

		#region XZ distance heuristic

		/// <summary>
		/// XZ distance heuristic
		/// </summary>
		/// <param name="start"></param>
		/// <param name="goal"></param>
		/// <returns></returns> 
		public virtual int Heuristic(Vector3 start, Vector3 goal) // this is not something that you give in parameter
		{
			// Manhattan distance in XZ divided by 3, e.g. a gap of (6,9) gives 5; this matches G
			// only when tileSize is 3.
			return (int)((Mathf.Abs((start).x - (goal).x) + Mathf.Abs((start).z - (goal).z)) / 3f);
		}
		#endregion
		#endregion
		/// <summary>
		/// Create AStar Node.
		/// </summary>
		/// <param name="G"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="z"></param>
		/// <param name="opened"></param>
		/// <param name="parentID"></param>
		/// <returns></returns>
		private AStarNode CreateAStarNode( /* desc
			 * cost to getting into node - node X,Z,Y , root position , Open Or Closed, Tile Id's
			 */
			int G,
			float x, float y, float z,
			bool opened,
			Vector3 parentID
		)
		{
			AStarNode newAStarNode = new AStarNode();
			newAStarNode.G = SetGWeight(G, new Vector3(x, y, z), parentID, out bool weighed, out int weightHolder) ; // cost to getting into node
			// The heuristic ignores y, so it uses only horizontal distance.
			newAStarNode.H = Heuristic(new Vector3(x, 0, z), _currentTargetPos);
			newAStarNode.F = (newAStarNode.G + newAStarNode.H);
			newAStarNode.pos = new Vector3(x, y, z); // this is not "vector3" position
			newAStarNode.ID = new Vector3(x, y, z);
			newAStarNode.parentID = parentID;
			newAStarNode.name = myCurrentAI == null ? name : myCurrentAI.name;
			newAStarNode.hasWeight = weighed;
			newAStarNode.weight = weightHolder;
			return newAStarNode;
		}

		int SetGWeight(int G, Vector3 pos, Vector3 parentID, out bool hasWeight, out int weight)
		{	
			weight = 0;
			hasWeight = false;
			if(AStarManager.Instance.weightTilesOverride.Count > 0)
				foreach ( KeyValuePair<CreatureTilesWeight.TileWeight, int> w in AStarManager.Instance.weightTilesOverride )
				{

					// A move across a weighted pair, in either direction, adds that pair's weight
					// to G.
					if (w.Key.tileFromPos == pos && w.Key.tileToPos == parentID || w.Key.tileFromPos == parentID && w.Key.tileToPos == pos)
					{
						weight = w.Key.weight;
						hasWeight = true;
						return G + w.Key.weight;
					}
				else if(parentID == w.Key.tileFromPos ||  w.Key.tileToPos == parentID)
					{
						if(IsWeightSet(parentID))
						{
							return G - w.Key.weight;
						}
					}
				}
			return G;
		}

		void SetParentNodeWeight(Vector3 parentID, Vector3 pos, int weight)
		{

			if (DebugPrintManager.Instance.enableAIDebug)
				Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.AI, "SetParentNodeWeight! " + parentID + " " + pos + " " + weight);
	}
		bool IsWeightSet(Vector3 vec)
		{
			// Open nodes are checked before closed ones, and the first position match wins.
			for (int i = 0; i < openedSet.Count; i++)
			{
				if(openedSet[i].pos == vec)
				{

				return openedSet[i].hasWeight;
				}
		
			}
			for (int i = 0; i < closedSet.Count; i++)
			{
				if (closedSet[i].pos == vec)
				{
					return closedSet[i].hasWeight;
				}
			}
			return false; 
		}



		#endregion
		#region Check if tile to prevent creatures to navigate
		/// <summary>
		/// Check if there is a restricted floor tile against this neghbor tile.
		/// </summary>
		/// <param name="tilePos"></param>
		/// <returns></returns>
		public bool ReturnIfRestrictedFloorTile(Vector3 tilePos)
		{
			tilePos = Utils.RoundPosition(tilePos);

			// The player's tile is blocked only while the team is invisible, so creatures can
			// still path onto the visible player.
			if (PlayerPositionManager.Instance.MyPlayer.PlayerLastKnownPosition == tilePos)
				return CombatManager.Instance.IsTeamInvisible;

			// Only key presence matters; a stored false still blocks the tile.
			if (restrictedFloorTiles.TryGetValue(tilePos, out bool val))
				return true;
			else if(restrictedTempFloorTiles.TryGetValue(tilePos, out bool val2))
				return true;
			else
				return false;
		}
		#endregion
	}

}
