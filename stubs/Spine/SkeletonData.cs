// Stand-in for the Spine runtime (not Spine's code): skeleton data, reduced to the animation durations by name.
using System.Collections.Generic;
using Spine.Unity;

namespace Spine {
	public class SkeletonData {
		readonly Dictionary<string, float> _durations = new Dictionary<string, float>();

		internal SkeletonData (SkeletonDataAnimation[] animations) {
			if (animations == null) return;
			foreach (var a in animations) _durations[a.name] = a.duration;
		}

		internal bool TryGetDuration (string animationName, out float duration) {
			return _durations.TryGetValue(animationName, out duration);
		}
	}
}
