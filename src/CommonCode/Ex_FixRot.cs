/*
 * Each frame, in edit mode too, overwrites this object's rotation with the serialized Euler
 * angles, local if _isLocal is set, else world.
 */
using UnityEngine;

namespace CommonCode
{
	[ExecuteInEditMode]
	public class Ex_FixRot : MonoBehaviour
	{
		[SerializeField]
		private Vector3 _angles;

		[SerializeField]
		private bool _isLocal;

		private Transform _trans;

		void Awake()
		{
			_trans = transform;
		}

		void Update()
		{
			if( _isLocal )
			{
				_trans.localEulerAngles = _angles;
			}
			else
			{
				_trans.eulerAngles = _angles;
			}
		}
	}

}
