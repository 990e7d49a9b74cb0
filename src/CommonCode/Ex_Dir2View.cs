/*
 * Turns this object toward the main camera every frame, in edit mode too: with _dirWithRot it
 * points along the object-to-camera line, otherwise opposite the camera's view direction;
 * _dirWithY keeps the vertical part, else it is flattened, and _reverse flips the result. Its
 * local roll is kept and rwExYRot is added as extra yaw.
 */
using UnityEngine;

namespace CommonCode
{
	[ExecuteInEditMode]
	public class Ex_Dir2View : MonoBehaviour
	{
		[SerializeField]
		private bool _reverse;
		[SerializeField]
		private bool _dirWithY;
		[SerializeField]
		private bool _dirWithRot;
		[SerializeField]
		private bool _runOnce;

		private Transform _trans;
		private Transform _camTrans;
		private float _exYRot = 0;

		private Vector3 _angles;

		void Awake()
		{
			_trans = transform;
			_camTrans = Camera.main.transform;
		}

		void Start()
		{
			if( _runOnce )
			{
				// Applies the facing once, then removes only this component so the object stays
				// fixed.
				Update();
				Destroy(this);
			}
		}

		public float rwExYRot
		{
			get
			{
				return _exYRot;
			}
			set
			{
				_exYRot = value;
			}
		}

		void Update()
		{
            if( _camTrans == null )
            {
                return;
            }

			// Roll is saved before forward is assigned, which can change it, and restored
			// afterwards.
			float currRotZ = _trans.localEulerAngles.z;

            if( _dirWithRot )
			{
				if( _dirWithY )
				{
					Vector3 camDir = _trans.position - _camTrans.position;
					_trans.forward = (_reverse) ? camDir : -camDir;
				}
				else
				{
					Vector3 camDirFlat = _trans.position - _camTrans.position;
					camDirFlat.y = 0f;
					_trans.forward = (_reverse) ? camDirFlat : -camDirFlat;
				}
			}
			else
			{
				if( _dirWithY )
				{
					Vector3 camDir = _camTrans.forward;
					_trans.forward = (_reverse) ? camDir : -camDir;
				}
				else
				{
					if( _frameI != Time.frameCount )
					{
						Vector3 temp = _camTrans.forward;
						temp.y = 0f;
						_camDirFlat = temp.normalized;
					}

					_trans.forward = (_reverse) ? _camDirFlat : -_camDirFlat;
				}
			}

			_angles = _trans.localEulerAngles;
			_angles.z = currRotZ;
			_angles.y += _exYRot;
			_trans.localEulerAngles = _angles;
		}

		private static int _frameI = -1;
		private static Vector3 _camDirFlat;
	}
}
