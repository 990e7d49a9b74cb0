// Stand-in for the Spine runtime (not Spine's code): the SkeletonAnimation component, which advances its animation state every frame by Time.deltaTime.
using System;
using UnityEngine;

namespace Spine.Unity {
	public class SkeletonAnimation : MonoBehaviour {
		public SkeletonDataAsset skeletonDataAsset;

		[NonSerialized] AnimationState _state;

		public AnimationState state {
			get {
				if (_state == null) _state = new AnimationState(skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : null);
				return _state;
			}
		}

		void Update () {
			if (_state != null) _state.Update(Time.deltaTime);
		}
	}
}
