// Stand-in for the Spine runtime (not Spine's code): animation state with one track entry per track, raising Complete when an animation's duration has passed.
using System;
using System.Collections.Generic;

namespace Spine {
	public class AnimationState {
		public delegate void TrackEntryDelegate (TrackEntry trackEntry);

		readonly SkeletonData _data;
		readonly Dictionary<int, TrackEntry> _tracks = new Dictionary<int, TrackEntry>();

		internal AnimationState (SkeletonData data) {
			_data = data;
		}

		/// <summary>
		/// Replaces the track's current entry; the replaced one raises nothing more.
		/// </summary>
		public TrackEntry SetAnimation (int trackIndex, string animationName, bool loop) {
			float duration;
			if (_data == null || !_data.TryGetDuration(animationName, out duration))
				throw new ArgumentException("Animation not found: " + animationName, "animationName");
			var entry = new TrackEntry(duration, loop);
			_tracks[trackIndex] = entry;
			return entry;
		}

		internal void Update (float delta) {
			foreach (var entry in new List<TrackEntry>(_tracks.Values)) entry.Update(delta);
		}
	}

	public class TrackEntry {
		readonly float _duration;
		readonly bool _loop;
		float _time;
		float _nextComplete;

		/// <summary>
		/// Raised once when a non-looping animation ends, at the end of each loop otherwise.
		/// </summary>
		public event AnimationState.TrackEntryDelegate Complete;

		internal TrackEntry (float duration, bool loop) {
			_duration = duration;
			_loop = loop;
			_nextComplete = duration;
		}

		internal void Update (float delta) {
			_time += delta;
			if (_time < _nextComplete) return;
			_nextComplete = (_loop && _duration > 0f) ? _nextComplete + _duration : float.PositiveInfinity;
			if (Complete != null) Complete(this);
		}
	}
}
