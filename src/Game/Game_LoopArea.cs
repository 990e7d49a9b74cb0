/*
 * Recycles child objects through depth slabs of _size.z around the main camera so scenery seems
 * endless along z. In edit mode it draws the box outline instead.
 */
using UnityEngine;

namespace Game {
	[ExecuteInEditMode]
	public class Game_LoopArea : MonoBehaviour {
		[SerializeField] Vector3 _size = new Vector3 (20, 20, 100);
		Vector3 _divFactor;
		Transform _trans;
		[System.NonSerialized] Vector3[] _objinitPosList;

		void Awake () {
			_divFactor = _size;
			// Reciprocals are computed once so Update multiplies instead of dividing.
			_divFactor.x = 1/_divFactor.x;
			_divFactor.y = 1/_divFactor.y;
			_divFactor.z = 1/_divFactor.z;
			_trans = transform;
			_objinitPosList = new Vector3[_trans.childCount];
			for (int ii=0;ii<_trans.childCount;++ii){
				Transform child = _trans.GetChild(ii);
				Vector3 pos = child.position;
				// Keeps only the offset inside one slab; with _size.z 100, a child at z 250 is
				// stored as 50.
				pos.z = pos.z % _size.z;
				_objinitPosList[ii] = pos;
			}
		}

		void Update () {
			if (Application.isPlaying){
				Vector3 camPos = Camera.main.transform.position;
				// Slab index of the camera, truncated toward zero; a camera at z 230 gives 2, so
				// the front offset is 200 and the back offset 300.
				float mul = (int)(camPos.z*_divFactor.z);
				float frontSetOffZ = _size.z*mul;
				float backSetOffZ = frontSetOffZ+_size.z;
				for (int ii=_trans.childCount,it=0;it<ii;++it){
					Transform child = _trans.GetChild(it);
					Vector3 pos = child.position;
					Vector3 relativePos = pos-camPos;
					// Children behind the camera jump to the next slab, and children more than
					// _size.z ahead go back to the current one.
					if (relativePos.z<0){
						Vector3 newPos = _objinitPosList[it];
						newPos.z += backSetOffZ;
						child.position = newPos;
					}else if (relativePos.z>_size.z){
						Vector3 newPos = _objinitPosList[it];
						newPos.z += frontSetOffZ;
						child.position = newPos;
					}
				}
			}else{
				// The outline is drawn in world coordinates around the origin, not around this
				// object.
				Vector3 vol = new Vector3(-_size.x, -_size.y, 0);
				Vector3 vor = new Vector3(_size.x, -_size.y, 0);
				Vector3 vul = new Vector3(-_size.x, _size.y, 0);
				Vector3 vur = new Vector3(_size.x, _size.y, 0);

				Debug.DrawLine(vol,vor, Color.yellow);
				Debug.DrawLine(vor,vur, Color.yellow);
				Debug.DrawLine(vur,vul, Color.yellow);
				Debug.DrawLine(vul,vol, Color.yellow);
				Debug.DrawLine(vol, vol+Vector3.forward*_size.z, Color.yellow);
				Debug.DrawLine(vor, vor+Vector3.forward*_size.z, Color.yellow);
				Debug.DrawLine(vur, vur+Vector3.forward*_size.z, Color.yellow);
				Debug.DrawLine(vul, vul+Vector3.forward*_size.z, Color.yellow);
			}
		}
	}
}
