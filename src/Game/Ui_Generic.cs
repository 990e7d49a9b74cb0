/*
 * Serves as the base for canvas-based UI panels. Awake binds the Canvas to the main camera one
 * unit away, caches the RectTransform, and then calls the onInit hook. Because Awake runs during
 * instantiation, onInit runs before a creator can call init(data).
 */
using UnityEngine;
using CommonCode;

namespace Game{
	///<summary>
	/// Ui通用
	///</summary>
	public class Ui_Generic : Game_Cell{
		private RectTransform _rectTrans;
		public RectTransform rRectTrans{get{return _rectTrans;}}

		protected void Awake(){
			// A Canvas component on the same object is required; without it, the next line throws.
			Canvas canvas = GetComponent<Canvas> ();
			canvas.worldCamera = Camera.main;
			canvas.planeDistance = 1f;
			_rectTrans = this.transform as RectTransform;

			onInit ();
		}
		protected virtual void onInit(){
			
		}

		public virtual void init(params object[] data){
		}

		public virtual void ui_destroy(){
			
			Destroy (this.gameObject);
		}
	}
}
