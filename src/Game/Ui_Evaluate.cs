/*
 * Runs a rating prompt panel that slides in on creation and closes through one of three buttons.
 * onInit places _moveRect at _startPos, tweens its local X and Y to 0 with _startCur, and rotates
 * it to centerRot. The Good button opens Config_Dalvetor.APPURL and closes the panel at once. Bad
 * and Close both kill the running tweens, show the global mask, and animate out to _endPos and
 * endRot. When that exit animation ends, they destroy the panel, hide the mask and call
 * Main.CloseEvaluate.
 */
using CommonCode;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game{
	public class Ui_Evaluate : Ui_Generic {
		[SerializeField] private RectTransform _moveRect;
		[SerializeField] private Vector3 _startPos,_endPos;
		[SerializeField] private float _duration;
		[SerializeField] private AnimationCurve _startCur,_endCur;
		[SerializeField] private float startRot;
		[SerializeField] private float centerRot;
		[SerializeField] private float endRot;
		private Tweener _moveXAni,_moveYAni,_moveZAni,_moveRotAni;


		protected override void onInit () {
			base.onInit ();

			_moveRect.localPosition = _startPos;
			// X and Y are tweened separately, so the Z of _startPos is left unchanged.
			_moveXAni = _moveRect.DOLocalMoveX (0f, _duration).SetEase (_startCur);
			_moveYAni = _moveRect.DOLocalMoveY (0f, _duration).SetEase (_startCur);
			// No ease is set on the rotation, so it uses DOTween's default ease rather than
			// _startCur.
			_moveRotAni = _moveRect.DOLocalRotate (new Vector3(0f,centerRot,0f), _duration);
		}
		public void ui_btnGood(){
			Application.OpenURL (Config_Dalvetor.APPURL);
			Ex_GameObject.safeDestroy (gameObject);
			// Rating or declining sets sEvaluate; closing with the X button does not.
			Game_SaveLoad.sEvaluate = true;
			Main.CloseEvaluate ();
		}
		public void ui_btnBad(){
			// Killing the entrance tweens first stops them from fighting the exit tweens if the
			// button is pressed mid-slide.
			if (_moveXAni != null) {
				_moveXAni.Kill ();
			}
			if (_moveYAni != null) {
				_moveYAni.Kill ();
			}
			if (_moveRotAni != null) {
				_moveRotAni.Kill ();
			}

			// The mask stays up for the whole exit animation and is only turned off in the
			// completion callback below.
			Ui_GlbMask.to (true);
			_moveXAni = _moveRect.DOLocalMoveX (_endPos.x, _duration).SetEase (_endCur);
			_moveYAni = _moveRect.DOLocalMoveY (_endPos.y, _duration).SetEase (_endCur);
			// Only the rotation tween carries OnComplete. All three tweens start together with the
			// same _duration, so it fires when the whole exit finishes.
			_moveRotAni = _moveRect.DOLocalRotate (new Vector3(0f,endRot,0f), _duration).OnComplete(delegate {
				if (_moveXAni != null) {
					_moveXAni.Kill ();
				}
				if (_moveYAni != null) {
					_moveYAni.Kill ();
				}
				if (_moveRotAni != null) {
					_moveRotAni.Kill ();
				}
				Ex_GameObject.safeDestroy (gameObject);
				Ui_GlbMask.to (false);
				Game_SaveLoad.sEvaluate = true;
				Main.CloseEvaluate ();

			});


		}
		public void ui_btnClose(){
			if (_moveXAni != null) {
				_moveXAni.Kill ();
			}
			if (_moveYAni != null) {
				_moveYAni.Kill ();
			}
			if (_moveRotAni != null) {
				_moveRotAni.Kill ();
			}
			// Same exit as ui_btnBad but sEvaluate stays unset, so the prompt can appear again.
			Ui_GlbMask.to (true);
			_moveXAni = _moveRect.DOLocalMoveX (_endPos.x, _duration).SetEase (_endCur);
			_moveYAni = _moveRect.DOLocalMoveY (_endPos.y, _duration).SetEase (_endCur);
			_moveRotAni = _moveRect.DOLocalRotate (new Vector3(0f,endRot,0f), _duration).OnComplete(delegate {
				if (_moveXAni != null) {
					_moveXAni.Kill ();
				}
				if (_moveYAni != null) {
					_moveYAni.Kill ();
				}
				if (_moveRotAni != null) {
					_moveRotAni.Kill ();
				}
				Ex_GameObject.safeDestroy (gameObject);
				Ui_GlbMask.to (false);
				Main.CloseEvaluate ();

			});
		}
	}

}
