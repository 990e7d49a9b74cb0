/*
 * Base component for constraints: on enable it finds its bone and the SkeletonUtility above it and
 * registers itself, and on disable it unregisters; subclasses supply DoUpdate.
 */
namespace Spine.Unity {
	using UnityEngine;

	[RequireComponent(typeof(SkeletonUtilityBone))]
    [ExecuteInEditMode]
	public abstract class SkeletonUtilityConstraint : MonoBehaviour {
		protected SkeletonUtilityBone utilBone;
		protected SkeletonUtility skeletonUtility;

		protected virtual void OnEnable () {
			utilBone = GetComponent<SkeletonUtilityBone>();
			// GetComponentInParent also searches this object itself; if nothing is found, the
			// register call below throws a NullReferenceException.
			skeletonUtility = transform.GetComponentInParent<SkeletonUtility>();
			skeletonUtility.RegisterConstraint(this);
		}

		protected virtual void OnDisable () {
			skeletonUtility.UnregisterConstraint(this);
		}

		public abstract void DoUpdate ();
	}
}
