using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

namespace CommonCode
{
	[System.Serializable]
	public abstract class Ai_Node
	{
		[HideInInspector]
		public Ai_Node _parent;					//선행 노드
		[HideInInspector]
		public int _historyCost;				//취합한 이동비용
		[HideInInspector]
		public int _totalCost;					//해당 경로로 목표지까지의 총 이동비용
		public List<Ai_Node> _adjacency = new List<Ai_Node>(8);		//인접한 노드

		protected Ai_Node()
		{
		}

		public abstract Vector2I getGlbPos();
		public abstract int getRtCost();
	}

	public static class Ai_Generic
	{
		public static void link(this Ai_Node node_0, Ai_Node node_1)
		{
			if(node_0 == null || node_1 == null)
				return;

			if (!node_0._adjacency.Contains(node_1))
				node_0._adjacency.Add(node_1);

			if (!node_1._adjacency.Contains(node_0))
				node_1._adjacency.Add(node_0);
		}

		public static void unlink(this Ai_Node node_0, Ai_Node node_1)
		{
			if(node_0 == null || node_1 == null)
				return;

			node_0._adjacency.Remove(node_1);
			node_1._adjacency.Remove(node_0);
		}

		public static void clearLinks(this Ai_Node node)
		{
			var array = node._adjacency.ToArray();
			foreach (var adjacent in array)
				node.unlink(adjacent);
		}

		/// <summary>
		/// Returns the route from the node after selfNode up to the goal, or null on null input or
		/// failure. A limit of zero or less means no limit; with tryStep a failed search gives the
		/// route to the closest node reached instead.
		/// </summary>
		public static LinkedList<Ai_Node> findPath(this Ai_Node selfNode, Ai_Node targetNode, Func<Ai_Node, bool> isNodeBlocked, int stepLimit = -1, bool tryStep = false)
		{
			return pathFind(selfNode, targetNode, isNodeBlocked, stepLimit, tryStep);
		}

		private static LinkedList<Ai_Node> pathFind(Ai_Node selfNode, Ai_Node targetNode, Func<Ai_Node, bool> isNodeBlocked, int stepLimit = -1, bool tryStep = false)
		{
			if (targetNode == null || selfNode == null)
				return null;

			// Here the list holds the goal itself, whereas other routes leave out the start node.
			if (selfNode == targetNode)
			{
				var l = new LinkedList<Ai_Node>();
				l.AddLast(targetNode);
				return l;
			}

			var open = new LinkedList<Ai_Node>();
			var close = new HashSet<Ai_Node>();
			var nearestNodeSortList = new LinkedList<Ai_Node>();

			// Keeps the list sorted by ascending _totalCost; a node with an equal cost goes after
			// the ones already there, so the first entry is always the cheapest.
			var insertNode = new Action<LinkedList<Ai_Node>, Ai_Node>((targetList, addVal) =>
			{
				for (var curNode = targetList.First; curNode != null; curNode = curNode.Next)
				{
					if (addVal._totalCost < curNode.Value._totalCost)
					{
						targetList.AddBefore(curNode, addVal);
						return;
					}
				}

				targetList.AddLast(addVal);
			});

			var distToTarget = new Func<Ai_Node, int>(node => Mathf.Abs(targetNode.getGlbPos().x - node.getGlbPos().x) + Mathf.Abs(targetNode.getGlbPos().y - node.getGlbPos().y));

			var startNode = selfNode;
			startNode._totalCost = 0;
			startNode._historyCost = 0;
			open.AddLast(startNode);

			while (open.Count > 0)
			{
				var curNode = open.First.Value;
				open.Remove(curNode);
				close.Add(curNode);

				// Closed nodes are ranked by their distance to the goal, so the first entry is the
				// nearest point reached so far and serves as the fallback goal.
				var nearNode = nearestNodeSortList.First;
				while (nearNode != null && distToTarget(nearNode.Value) <= distToTarget(curNode))
					nearNode = nearNode.Next;
				if (nearNode == null)
					nearestNodeSortList.AddLast(curNode);
				else
					nearestNodeSortList.AddBefore(nearNode, curNode);

				foreach (var adjacentNode in curNode._adjacency)
				{
					if (close.Contains(adjacentNode))
						continue;

					//목표지점은 막혀있더라도 갈 수 있도록 수정.
					if (adjacentNode != targetNode && isNodeBlocked(adjacentNode))
						continue;

					Vector2I curPos = curNode.getGlbPos();
					Vector2I adjPos = adjacentNode.getGlbPos();
					Vector2I tarPos = targetNode.getGlbPos();

					// Cost is the Manhattan step plus the entered node's own cost; for example,
					// (0,0) to (1,2) with cost 3 adds 1+2+3 = 6.
					int historyCost = curNode._historyCost;
					historyCost += Mathf.Abs(adjPos.x - curPos.x);
					historyCost += Mathf.Abs(adjPos.y - curPos.y);
					historyCost += adjacentNode.getRtCost();

					int heuristicCost = Mathf.Abs(tarPos.x - adjPos.x);
					heuristicCost += Mathf.Abs(tarPos.y - adjPos.y);

					int totalCost = historyCost + heuristicCost;

					var findNode = open.Find(adjacentNode);

					if (findNode == null)
					{
						adjacentNode._historyCost = historyCost;
						adjacentNode._totalCost = totalCost;
						adjacentNode._parent = curNode;
						insertNode(open, adjacentNode);
						// Returns as soon as the goal is queued. A step costs its Manhattan length
						// plus the node's cost, so the goal's cost through a parent is that parent's
						// total plus the goal's own cost; parents are expanded in order of total, so
						// the first one to reach the goal gives the cheapest route.
						if (adjacentNode == targetNode)
						{
							var foundPath = new LinkedList<Ai_Node>();
							// Walks the _parent links back to the start, which these fields reuse
							// on every search.
							for (Ai_Node backNode = targetNode; backNode != startNode; backNode = backNode._parent)
								foundPath.AddFirst(backNode);
							return foundPath;
						}
					}
					else if (historyCost < adjacentNode._historyCost)
					{
						adjacentNode._parent = curNode;
						open.Remove(findNode);
						adjacentNode._historyCost = historyCost;
						adjacentNode._totalCost = totalCost;
						insertNode(open, adjacentNode);
					}
				}

				// Each expanded node uses one step; a limit of 3 stops after three expansions.
				if (stepLimit <= 0)
					continue;

				--stepLimit;
				if (stepLimit == 0)
				{
					if (!tryStep)
						return null;
					
					//타겟 스테이터스로 가지 못하고 직경 N 이내에서 타겟 스테이터스와 가까운 현재 위치의 링크드리스트 반환.
					if (nearestNodeSortList.First == null)
						return null;

					targetNode = nearestNodeSortList.First.Value;
					var recoveredPath = new LinkedList<Ai_Node>();
					for (Ai_Node backNode = targetNode; backNode != startNode; backNode = backNode._parent)
						recoveredPath.AddFirst(backNode);
					return recoveredPath;
				}
			}

			if (!tryStep)
				return null;

			// The start node is always closed first, so the list is never empty here; if the start
			// wins, the route is empty.
			targetNode = nearestNodeSortList.First.Value;
			var p = new LinkedList<Ai_Node>();
			for (Ai_Node backNode = targetNode; backNode != startNode; backNode = backNode._parent)
				p.AddFirst(backNode);
			return p;
		}
	}
}
