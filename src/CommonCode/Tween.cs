using UnityEngine;

namespace CommonCode
{
	/// <summary>
	/// Base of the curve tweens (TweenRot, TweenScale): after _delay it runs for _duration seconds
	/// of scaled time, and onUpdate reads curvePercent, the curve's value at the elapsed fraction.
	/// It plays once from the start when _playOnStart is set, and replay runs it again from the
	/// beginning.
	/// </summary>
	public abstract class Tween : MonoBehaviour
	{
		[SerializeField]
		protected float _duration = 1f;

		[SerializeField]
		protected float _delay;

		[SerializeField]
		protected AnimationCurve _curve = new AnimationCurve( new Keyframe(0f, 0f), new Keyframe(1f, 1f) );

		[SerializeField]
		protected bool _playOnStart = true;

		private float _time;
		private bool _isPlaying;

		protected virtual void onAwake()
		{
		}

		protected abstract void onUpdate();

		protected float curvePercent
		{
			get
			{
				float rate = (_duration > 0f) ? Mathf.Clamp01( _time / _duration ) : 1f;
				return _curve.Evaluate( rate );
			}
		}

		void Awake()
		{
			_time = -_delay;
			_isPlaying = _playOnStart;
			onAwake();
		}

		void Update()
		{
			if( _isPlaying == false )
			{
				return;
			}

			_time += Time.deltaTime;
			if( _time < 0f )
			{
				return;
			}

			if( _time >= _duration )
			{
				_time = _duration;
				_isPlaying = false;
			}
			onUpdate();
		}

		/// <summary>
		/// Restarts from the beginning (after the delay again); the next frame applies it.
		/// </summary>
		public void replay()
		{
			_time = -_delay;
			_isPlaying = true;
		}
	}
}
