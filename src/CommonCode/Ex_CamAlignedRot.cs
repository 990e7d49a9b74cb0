/*
 * Each LateUpdate, turns this object about its parent's negative right axis so its forward faces
 * the main camera as nearly as that axis allows.
 */
using UnityEngine;

namespace CommonCode
{
	[ExecuteInEditMode]
	public class Ex_CamAlignedRot : MonoBehaviour
	{
		private Transform _trans;
		private Transform _camTrans;

		void Awake()
		{
			_trans = transform;
			_camTrans = Camera.main.transform;
		}

		void LateUpdate()
		{
			if( Application.isEditor )
			{
				if( _camTrans == null )
				{
					_camTrans = Camera.main.transform;
				}
			}
			else
			{
				if( _camTrans == null )
				{
					return;
				}
			}

			Vector3 xuzhou = -_trans.parent.right;
			Vector3 camDir = (_camTrans.position - _trans.position).normalized;
			float dotRslt = Vector3.Dot( xuzhou, camDir );
			if( Mathf.Abs(dotRslt) > 0.999999f )
			{
				return;
			}

			// Removing the along-axis part leaves camDir perpendicular to the axis; branching on
			// the sign of dot keeps up along cross(axis, camDir) either way.
			xuzhou *= dotRslt;
			camDir -= xuzhou;

			if( dotRslt > 0f )
			{
				_trans.rotation = Quaternion.LookRotation( camDir, Vector3.Cross( xuzhou, camDir ) );
			}
			else
			{
				_trans.rotation = Quaternion.LookRotation( camDir, Vector3.Cross( camDir, xuzhou ) );
			}
		}
	}
}
