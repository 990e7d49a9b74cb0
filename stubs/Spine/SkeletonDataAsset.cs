// Stand-in for the Spine runtime (not Spine's code): the skeleton data asset, a blank placeholder that names its animations and their durations.
using System;
using UnityEngine;

namespace Spine.Unity {
	[Serializable]
	public class SkeletonDataAnimation {
		public string name;
		public float duration;
	}

	public class SkeletonDataAsset : ScriptableObject {
		public SkeletonDataAnimation[] animations = new SkeletonDataAnimation[0];

		[NonSerialized] SkeletonData _data;

		public SkeletonData GetSkeletonData (bool quiet) {
			if (_data == null) _data = new SkeletonData(animations);
			return _data;
		}
	}
}
