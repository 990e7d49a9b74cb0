// Stand-in for the Spine runtime (not Spine's code): SkeletonUtilityBone, the bone component a SkeletonUtilityConstraint requires.
using UnityEngine;

namespace Spine.Unity {
	public class SkeletonUtilityBone : MonoBehaviour {
	}
}
