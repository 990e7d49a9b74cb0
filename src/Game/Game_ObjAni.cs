/*
 * Drives a level object's looping motion. coAni spins the object about its local Y axis, and
 * coOffset moves it in world space relative to the position captured by init. Call init before
 * start, because coOffset offsets from _initPos and stop tweens back to _initPos_Local. Both
 * coroutines read the shared _pause flag and hold at each sampling step while it is set.
 * Separately, the Animation component plays an idle clip when the level has no candles in the
 * cake. playAni and randAni then keep rescheduling each other through Invoke, so a random clip
 * plays every 6 to 12 seconds.
 */
using UnityEngine;
using System.Collections;
using CommonCode;
using DG.Tweening;

namespace Game
{
	public class Game_ObjAni : MonoBehaviour
	{
		[SerializeField] Data_Level_ObjTransFrame[]		_frames;
		[SerializeField] Data_Level_ObjOffsetFrame[]	_offsetFrames;
		[SerializeField] Animation _ani;

		Transform	_trans;

		bool		_pause;
		Vector3		_initPos;
		Vector3		_initPos_Local;
		/// <summary>
		/// Working Euler angles: coAni copies the transform's angles once and then overwrites only
		/// y, so x and z keep their starting values.
		/// </summary>
		Vector3		_angles = Vector3.zero;

		IEnumerator	_coAni;
		IEnumerator _coOffset;

		void Awake()
		{
			_trans = transform;
		}

		/// <summary>
		/// Stores the current world and local positions as baselines, and sets the frame lists that
		/// start will play.
		/// </summary>
		public void init(Data_Level_ObjTransFrame[] frames, Data_Level_ObjOffsetFrame[] offsetFrames)
		{
			_initPos = _trans.position;
			_initPos_Local = _trans.localPosition;
			_frames = frames;
			_offsetFrames = offsetFrames;
		}

		void Start()
		{
			Data_Level data = Game_Level._currentLevelData;
			if (data != null && data._candleInCakeNum == 0)
			{
				playAni(Const._ani_cake_idle);
			}
		}

		void OnDestroy()
		{
			_trans.DOKill(false);	
		}

		public void start()
		{
			StartCoroutine(_coAni = coAni());
			if (_offsetFrames != null && _offsetFrames.Length > 0)
			{
				StartCoroutine(_coOffset = coOffset());
			}
		}

		public void stop()
		{
			if (_coAni != null)
			{
				StopCoroutine(_coAni);
			}
			if (_coOffset != null)
			{
				StopCoroutine(_coOffset);
			}
			// Only the position goes back, over 0.5 s; the rotation stays wherever coAni left it.
			_trans.DOLocalMove(_initPos_Local, .5f);
		}

		public void pause(bool b)
		{
			_pause = b;
		}

		IEnumerator coAni()
		{
			_angles = _trans.localEulerAngles;
			while (true)
			{
				int cycleFrame = Time.frameCount;
				for (int i = 0; i < _frames.Length; i++)
				{
					Data_Level_ObjTransFrame curFrame = _frames[i];
					float timeStamp = 0f;
					while (timeStamp < curFrame._duration)
					{
						while (_pause)
						{
							yield return null;
						}
						// Frame values are in turns. With duration 2, timeStamp 0.5, from 0, to 1
						// and a linear curve, rate is 0.25 (0.75 if reversed), resVal is 0.25 and
						// y becomes -90 degrees.
						float rate = timeStamp / curFrame._duration;
						if (curFrame._reverse)
						{
							rate = 1f - rate;
						}
						float rateVal = curFrame._curve.Evaluate(rate);
						float resVal = Mathf.LerpUnclamped(curFrame._from, curFrame._to, rateVal);
						float resAngle = resVal * 360f;
						_angles.y = -resAngle;
						_trans.localEulerAngles = _angles;
						// Time is added after the sample is applied, so the last sampled rate
						// stays below 1; the line after the loop sets the exact end angle.
						timeStamp += Time.deltaTime;
						yield return null;
					}
					// Sets the raw _from or _to value without the curve, so the frame always ends
					// on its end value even if the curve does not reach it.
					_angles.y = curFrame._reverse ? -curFrame._from * 360f : -curFrame._to * 360f;
					_trans.localEulerAngles = _angles;
					if (curFrame._delay > 0f)
					{
						// The delay is a plain WaitForSeconds, so _pause is only checked again
						// when the next frame's sampling starts.
						yield return new WaitForSeconds(curFrame._delay);
					}
				}
				// A cycle that never waited (no frames, or only zero durations and delays) waits a
				// frame here, so it can't spin without yielding.
				if (cycleFrame == Time.frameCount)
				{
					yield return null;
				}
			}
		}

		IEnumerator coOffset()
		{
			while (true)
			{
				int cycleFrame = Time.frameCount;
				for (int i = 0; i < _offsetFrames.Length; i++)
				{
					Data_Level_ObjOffsetFrame curFrame = _offsetFrames[i];
					float timeStamp = 0f;
					while (timeStamp < curFrame._duration)
					{
						while (_pause)
						{
							yield return null;
						}
						float rate = timeStamp / curFrame._duration;
						if (curFrame._reverse)
						{
							rate = 1f - rate;
						}
						float rateVal = curFrame._curve.Evaluate(rate);
						Vector3 resVal = Vector3.LerpUnclamped(curFrame._from, curFrame._to, rateVal);
						// The offset is added to the world position saved in init, so moving the
						// object's parent does not move this baseline.
						_trans.position = _initPos + resVal;
						timeStamp += Time.deltaTime;
						yield return null;
					}
					_trans.position = curFrame._reverse ? _initPos + curFrame._from : _initPos + curFrame._to;
					if (curFrame._delay > 0f)
					{
						yield return new WaitForSeconds(curFrame._delay);
					}
				}
				// A cycle that never waited (no frames, or only zero durations and delays) waits a
				// frame here, so it can't spin without yielding.
				if (cycleFrame == Time.frameCount)
				{
					yield return null;
				}
			}
		}

		public void playAni(string aniName)
		{
			// Clears any pending randAni, so each call leaves a single timer scheduled.
			CancelInvoke();
			_ani.CrossFade(aniName, .1f);

			// Queues the idle clip to follow the requested clip.
			_ani.CrossFadeQueued(Const._ani_cake_idle, .1f);

			float tim = UnityEngine.Random.Range(6f, 12f);
			Invoke("randAni", tim);
		}

		void randAni()
		{
			playAni(Const._ani_cake_rand);
		}
	}
}
