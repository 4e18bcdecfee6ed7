using System.Collections.Generic;
using UnityEngine;

namespace Impossible.Simulation {

	/// <summary>
	/// Represents a path an object will follow through the world at runtime.
	/// Represents this data internally for quick reading.
	/// </summary>
	public class Pathway {
		IList<Node> nodes;

		/// <summary>
		/// Each node's direction runs to the next waypoint and is not normalized, so its length
		/// equals the segment length. At least two waypoints are needed, or indexing the last node
		/// throws.
		/// </summary>
		public Pathway(IList<Transform> waypoints) {
			nodes = new List<Node>(waypoints.Count);
			for (int i = 0; i < waypoints.Count - 1; i++) {
				nodes.Add(new Node(waypoints[i].position, waypoints[i + 1].position - waypoints[i].position));
			}
			// Node is a struct, so this is a copy. The final node keeps the last segment's
			// direction but takes the last waypoint's position.
			var last = nodes[nodes.Count - 1];
			last.position = waypoints[waypoints.Count - 1].position;
			nodes.Add(last);
		}

		public Pathway(IList<Vector3> waypoints) {
			nodes = new List<Node>(waypoints.Count);
			for (int i = 0; i < waypoints.Count - 1; i++) {
				nodes.Add(new Node(waypoints[i], waypoints[i + 1] - waypoints[i]));
			}
			var last = nodes[nodes.Count - 1];
			last.position = waypoints[waypoints.Count - 1];
			nodes.Add(last);
		}

		public Node this[int index] {
			get { return nodes[index]; }
		}

		public Node this[Vector3 nearest] {
			get { return FindNearestNode(nearest); }
		}

		public int Length {
			get { return nodes.Count; }
		}

		/// <summary>
		/// Returns -1 at the last node, which has no successor.
		/// </summary>
		public int FindNextNodeIndex(int nodeIdx) {
			if (nodeIdx < nodes.Count-1) {
				return nodeIdx + 1;
			} else {
				return -1;
			}
		}

		public int FindNearestNodeIndex(Vector3 point) {
			return FindNearestNodeIndex(point, -1);
		}

		/// <summary>
		/// Returns the index of the segment's start node. On equal distances the earlier segment
		/// wins because the comparison is strict.
		/// </summary>
		public int FindNearestNodeIndex(Vector3 point, int startIndex) {
			var closestSoFar = float.MaxValue;
			var closestNodeIndex = -1;
			for (int i = 0; i < nodes.Count - 1; i++) {
				var seg = nodes[i];
				var onSegment = Lines.NearestPointOnSegment(seg.position, nodes[i + 1].position, point);
				var dist = Vector3.Distance(point, onSegment);
				if (dist < closestSoFar) {
					closestNodeIndex = i;
					closestSoFar = dist;
				}
			}
			return closestNodeIndex;
		}

		public Node FindNearestNode(Vector3 point) {
			return FindNearestNode(point, 0);
		}

		/// <summary>
		/// Returns a point interpolated along the route, not a stored node, paired with the
		/// direction of the segment it lies on.
		/// </summary>
		public Node FindNearestNode(Vector3 point, int startIndex) {
			var closestSoFar = float.MaxValue;
			var closest = new Node();
			for (int i = 0; i < nodes.Count - 1; i++) {
				var seg = nodes[i];
				var onSegment = Lines.NearestPointOnSegment(seg.position, nodes[i + 1].position, point);
				var dist = Vector3.Distance(point, onSegment);
				if (dist < closestSoFar) {
					closest.position = onSegment;
					closest.direction = nodes[i].direction;
					closestSoFar = dist;
				}
			}
			return closest;
		}

		public struct Node {
			public Vector3 position;
			public Vector3 direction;

			public Node(Vector3 position, Vector3 direction) {
				this.position = position;
				this.direction = direction;
			}
		}

	}

	public static class Pathways {
		/// <summary>
		/// Returns a new Pathway that is the weighted average of the 2 given.
		/// </summary>
		/// <param name="apct">Modifier percentage for a. E.g. 0.5 means half of a's effect.</param>
		/// <param name="bpct">Modifier percentage for b. E.g. 0.5 means half of b's effect.</param>
		public static Pathway Average(Pathway a, float apct, Pathway b, float bpct) {
			if (a.Length != b.Length) throw new System.InvalidOperationException("pathways must be of equal length");
			var points = new List<Vector3>(a.Length);
			for (var i = 0; i < a.Length; i++) {
				points.Add(a[i].position*apct + b[i].position*bpct);
			}
			return new Pathway(points);
		}

		/// <summary>
		/// Returns a new pathway representing the average of 2 others
		/// </summary>
		/// <param name="apct">Modifier percentage for a. E.g. 0.5 means half of a's effect.</param>
		/// <param name="bpct">Modifier percentage for b. E.g. 0.5 means half of b's effect.</param>
		public static IList<Vector3> Average(IList<Vector3> a, float apct, IList<Vector3> b, float bpct) {
			if (a.Count != b.Count) throw new System.InvalidOperationException("pathways must be of equal length");
			var points = new List<Vector3>(a.Count);
			for (var i = 0; i < a.Count; i++) {
				points.Add(a[i]*apct + b[i]*bpct);
			}
			return points;
		}
	}

}
