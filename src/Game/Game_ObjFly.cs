/*
 * A thrown projectile. fire picks a random distance and height pair and tweens a value from 0 to 1
 * over _flyTime. Each step moves along a straight line plus a height taken from a curve, and a
 * sphere is swept along the step. Hits go to Game_Level.rCurLevel.onObjHit in priority order: a
 * block ends the flight, every cherry is reported while the flight continues, and a cake ends the
 * flight. endAni and throwToSky are the other ways out: a spinning flight toward the camera, or a
 * physics launch. Unless throwToSky has run, Update destroys the object once rwRootObj is null.
 */
using UnityEngine;
using CommonCode;
using DG.Tweening;

namespace Game
{
	public class Game_ObjFly : MonoBehaviour
	{
		/// <summary>
		/// fire uses one random index for both arrays, so _flyHeight needs at least as many entries
		/// as _flyDis.
		/// </summary>
		[SerializeField] float[] _flyDis;
		[SerializeField] float[] _flyHeight;
		[SerializeField] float _flyTime = 1f;
		[SerializeField] AnimationCurve _heightCurve;

		Transform		_trans;
		GameObject		_readyFx;
		Rigidbody		_rig;
		Renderer		_render;
		MaterialPropertyBlock _matBlock;

		Animation	_ani;
		Tweener		_tween;
		Vector3		_angles;

		bool		_autoDestroy = true;

		void Awake()
		{
			_trans = transform;
			_rig = GetComponent<Rigidbody>();
			_matBlock = new MaterialPropertyBlock();
			_render = GetComponentInChildren<SkinnedMeshRenderer>();
			// Reads the renderer's current block first, so setting _Bright keeps the other values
			// already in it.
			_render.GetPropertyBlock(_matBlock);
			_ani = GetComponentInChildren<Animation>();
		}

		void Start()
		{
			_matBlock.SetFloat("_Bright", 1f);
			_render.SetPropertyBlock(_matBlock);
		}

		void OnDestroy()
		{
			_trans.DOKill(false);	
			if (_tween != null)
			{
				_tween.Kill(false);
			}
		}

		void Update()
		{
			// _autoDestroy starts true, so rwRootObj must be assigned before the first Update or
			// the object destroys itself. Unity's == null is also true for destroyed objects, so
			// destroying the root object destroys this one too.
			if (_autoDestroy && rwRootObj == null && gameObject != null)
			{
				Destroy(gameObject);
			}
		}

		public Transform rTrans
		{
			get
			{
				return _trans;
			}
		}

		public GameObject rwRootObj
		{
			get;set;
		}

		public void setReadyFx(GameObject fxObj)
		{
			_readyFx = fxObj;
		}

		public void fire(Vector3 dir)
		{
			_matBlock.SetFloat("_Bright", .5f);
			_render.SetPropertyBlock(_matBlock);
			Ex_GameObject.safeDestroy(_readyFx);

			int index = UnityEngine.Random.Range(0, _flyDis.Length);
			float dis = _flyDis[index];
			float height = _flyHeight[index];
			Vector3 startPos = _trans.position;
			Vector3 endPos = _trans.position + dir * dis;
			Vector3 disVec = endPos - startPos;

			bool isHit = false;
			// The getter returns 0 and the end value is 1 with linear ease, so val is the fraction
			// of flight time. At val 0.5 the point is halfway along disVec, raised by height *
			// curve(0.5).
			_tween = DOTween.To(
				() => 
				{ return 0; },
				(val) =>
				{
					Vector3 toPos = startPos + disVec * val;
					toPos.y += height * _heightCurve.Evaluate(val);

					Vector3 sweepStart = _trans.position;
					Vector3 sweepOffset = toPos - sweepStart;
					Vector3 sweepDir = sweepOffset.normalized;

					_trans.forward = sweepDir;
					float sweepDis = sweepOffset.magnitude;
					// The 0.2-radius sweep starts 5 units behind the current position and runs 5
					// units past the step, so it also covers the stretch just behind the object.
					Vector3 backUp = sweepStart - sweepDir * 5f;
					RaycastHit[] hits = Physics.SphereCastAll(backUp, 0.2f, sweepDir, sweepDis + 5f, Ex.toBit(eLayer.cake) | Ex.toBit(eLayer.block) | Ex.toBit(eLayer.cherry));

					if (hits.Length > 0)
					{
						for (int i = 0; i < hits.Length; i ++)
						{
							GameObject hitObj = hits[i].collider.gameObject;
							// Blocks are checked over all hits before anything else, and the
							// object's own collider is skipped.
							if (hitObj.layer == Ex.toInt(eLayer.block) && hitObj != gameObject)
							{
								Game_Level.rCurLevel.onObjHit(hitObj, this, hits[i].point);
								// return skips the move below, so the object stays at its previous
								// position; isHit makes the OnComplete handler return at once if
								// it runs.
								_tween.Kill();
								isHit = true;
								return; 
							}
						}

						// Every cherry in the sweep is reported, and the flight goes on unless a
						// cake is also hit.
						for (int i = 0; i < hits.Length; i ++)
						{
							GameObject hitObj = hits[i].collider.gameObject;
							if (hitObj.layer == Ex.toInt(eLayer.cherry))
							{
								Game_Level.rCurLevel.onObjHit(hitObj, this, hits[i].point);
							}
						}

						for (int i = 0; i < hits.Length; i ++)
						{
							GameObject hitObj = hits[i].collider.gameObject;
							if(hitObj.layer == Ex.toInt(eLayer.cake))
							{
								isHit = true;
								Game_Level.rCurLevel.onObjHit(hitObj, this, hits[i].point);
								_tween.Kill();
								return;
							}
						}
					}

					// Reached only when the sweep found no block and no cake.
					_trans.position = toPos;
				},
				1f,
				_flyTime
			)
			.SetEase(Ease.Linear)
			.OnComplete(() =>
			{
				if (isHit)
				{
					return;
				}

				Vector3 toPos = startPos + disVec;
				Vector3 sweepStart = _trans.position;
				Vector3 sweepOffset = toPos - sweepStart;
				Vector3 sweepDir = sweepOffset.normalized;
				_trans.forward = sweepDir;
				Vector3 backUp = sweepStart - sweepDir * 5f;
				// After the flight, one more sweep runs with a fixed length of 100 from 5 units
				// behind, using the same priority order.
				RaycastHit[] hits = Physics.SphereCastAll(backUp, 0.2f, sweepDir, 100f, Ex.toBit(eLayer.cake) | Ex.toBit(eLayer.block) | Ex.toBit(eLayer.cherry));

				if (hits.Length > 0)
				{
					for (int i = 0; i < hits.Length; i ++)
					{
						GameObject hitObj = hits[i].collider.gameObject;
						if (hitObj.layer == Ex.toInt(eLayer.block) && hitObj != gameObject)
						{
							Game_Level.rCurLevel.onObjHit(hitObj, this, hits[i].point);
							_tween.Kill();
							return; 
						}
					}

					for (int i = 0; i < hits.Length; i ++)
					{
						GameObject hitObj = hits[i].collider.gameObject;
						if (hitObj.layer == Ex.toInt(eLayer.cherry))
						{
							Game_Level.rCurLevel.onObjHit(hitObj, this, hits[i].point);
						}
					}

					for (int i = 0; i < hits.Length; i ++)
					{
						GameObject hitObj = hits[i].collider.gameObject;
						if(hitObj.layer == Ex.toInt(eLayer.cake))
						{
							Game_Level.rCurLevel.onObjHit(hitObj, this, hits[i].point);
							_tween.Kill();
							return;
						}
					}
				}

				// With no hit at all, the projectile reports itself as the hit object at its final
				// position.
				Game_Level.rCurLevel.onObjHit(gameObject, this, _trans.position);
			});
		}

		public void stop()
		{
			if (_tween != null)
			{
				_tween.Kill();
			}
		}

		/// <summary>
		/// Sends the object from its position to a point 11 units behind the camera, offset by 1.2
		/// units in a random direction through Ex.rotateZ. It spins about X at 360 to 2160 degrees
		/// per second, with random y and z angles, over 0.3 to 1.5 s.
		/// </summary>
		public void endAni()
		{
			if (_tween != null)
			{
				_tween.Kill();
			}
			_ani.transform.localPosition = new Vector3(0f, 0f, 1f);
			_angles = _trans.localEulerAngles;
			_angles.y = Random.Range(-180f, 180f);
			_angles.z = Random.Range(-180f, 180f);
			float rotSpd = Random.Range(360f, 6 * 360f);
			Vector3 startPos = _trans.position;
			Transform cam = Camera.main.transform;
			Vector3 endPos = cam.position - cam.forward * 11f;
			endPos += CommonCode.Ex.rotateZ(Vector3.up, Random.Range(-180f, 180f)) * 1.2f;
			Vector3 disVec = endPos - startPos;
			float flyHeight = Random.Range(1.5f, 3f);
			_tween = DOTween.To(
				() => 
				{ return 0; },
				(val) =>
				{
					Vector3 toPos = startPos + disVec * val;
					toPos.y += flyHeight * _heightCurve.Evaluate(val);

					// The spin uses Time.deltaTime on each tween update, so the total turn depends
					// on the frames rendered.
					_angles.x += rotSpd * Time.deltaTime;
					_trans.localEulerAngles = _angles;

					_trans.position = toPos;
				},
				1f,
				Random.Range(.3f, 1.5f)
			)
			.SetEase(Ease.Linear);
		}

		public void playAni(string aniName)
		{
			_ani.Play(aniName);
		}

		/// <summary>
		/// Detaches the object and turns off the root check, so Update no longer destroys it;
		/// gravity then drives it. Either branch destroys the object after 2 s.
		/// </summary>
		public void throwToSky(bool dirFront)
		{
			_trans.parent = null;
			_autoDestroy = false;
			_rig.useGravity = true;
			_ani.transform.localPosition = new Vector3(0f, 0f, 1f);
			if (dirFront)
			{
				// The direction is mostly upward with a small random sideways part, then tilted 45
				// degrees by Ex.rotateX; the speed is 5 to 40.
				Vector3 vel = CommonCode.Ex.rotateY(Vector3.right, Random.Range(-180f, 180f)) * .25f;
				vel.y = 1f;
				vel.Normalize();
				vel = CommonCode.Ex.rotateX(vel, 45f);
				_rig.velocity = vel * Random.Range(5f, 40f);
				_rig.angularVelocity = new Vector3(Random.Range(-45f, 45f), Random.Range(-45f, 45f), Random.Range(-45f, 45f));
				CommonCode.Ex.delayCall(2f, () => 
				{
					Ex_GameObject.safeDestroy(gameObject);
				});
			}
			else
			{
				Vector3 vel = CommonCode.Ex.rotateY(Vector3.right, Random.Range(-180f, 180f)) * .06f;
				vel.y = 1f;
				vel.Normalize();
				vel = CommonCode.Ex.rotateX(vel, -80f);
				// Random.Range(125f, 125f) always returns 125, so this speed is fixed; the tilt is
				// -80 degrees.
				_rig.velocity = vel * Random.Range(125f, 125f);
				_rig.angularVelocity = new Vector3(Random.Range(-45f, 45f), Random.Range(-45f, 45f), Random.Range(-45f, 45f));
				CommonCode.Ex.delayCall(2f, () => 
				{
					Ex_GameObject.safeDestroy(gameObject);
				});
			}
		}
	}
}
