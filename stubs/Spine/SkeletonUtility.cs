// Stand-in for the Spine runtime (not Spine's code): SkeletonUtility, which keeps its registered constraints and updates them every frame.
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity {
	public class SkeletonUtility : MonoBehaviour {
		readonly List<SkeletonUtilityConstraint> _constraints = new List<SkeletonUtilityConstraint>();

		public void RegisterConstraint (SkeletonUtilityConstraint constraint) {
			_constraints.Add(constraint);
		}

		public void UnregisterConstraint (SkeletonUtilityConstraint constraint) {
			_constraints.Remove(constraint);
		}

		void Update () {
			foreach (var constraint in _constraints.ToArray()) constraint.DoUpdate();
		}
	}
}
