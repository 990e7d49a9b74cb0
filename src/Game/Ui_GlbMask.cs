/*
 * Provides a single full-screen overlay that other UIs switch on to cover the screen during
 * transitions. Awake registers it as Glb<Ui_GlbMask>.Inst, and Start hides it. The static to
 * toggles its GameObject. flashScreen forwards to flash, which shows the mask, runs an optional
 * fade-in over timeIn, optionally waits timeStay, then runs a fade-out over timeOut. When the
 * fade-out ends, flash calls onFadeOut and hides the mask again. The two-argument-time overload
 * passes a timeStay of 0.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using CommonCode;



namespace Game{
/// <summary>
/// 全局蒙皮ui
/// </summary>
public class Ui_GlbMask : MonoBehaviour {
	[SerializeField] private Image _screenImg;
	[SerializeField] private AnimationCurve _fadeCurveIn;
	[SerializeField] private AnimationCurve _fadeCurveOut;
	private Tweener _flashTween;

	public static void to(bool bEnable){
		Ex_GameObject.to (Glb<Ui_GlbMask>.Inst.gameObject, bEnable);
	}
	public static void flashScreen(Color color,float timeIn,float timeOut,Action onFadeIn = null,Action onFadeOut = null){
		Glb<Ui_GlbMask>.Inst.flash(color,timeIn,0f,timeOut,onFadeIn,onFadeOut);
	}
	public static void flashScreen(Color color,float timeIn,float timeStay,float timeOut,Action onFadeIn = null,Action onFadeOut = null){
		Glb<Ui_GlbMask>.Inst.flash(color,timeIn,timeStay,timeOut,onFadeIn,onFadeOut);
	}

	private void Awake(){
		Glb<Ui_GlbMask>.Inst = this;
	}
	private void Start () {
		to (false);
	}

	private void flash(Color color,float timeIn,float timeStay,float timeOut,Action onFadeIn,Action onFadeOut){
		// Killing the previous tween lets a new flash replace one in progress. The killed tween's
		// callbacks do not run.
		if (_flashTween != null) {
			_flashTween.Kill ();
		}
		to (true);
		if (timeIn > 0f) {
			// The caller's alpha is discarded here; the fade drives alpha from 0 through
			// _fadeCurveIn.
			color.a = 0f;
			_screenImg.color = color;


			// The captured color struct is updated and reassigned on every tween step.
			_flashTween = DOTween.To (() =>  0f , (val) => {
				color.a = val;
				_screenImg.color = color;
			} , 1f, timeIn).SetEase (_fadeCurveIn).OnComplete(delegate{
				// This tween also runs 0 to 1, so the visible fade-out depends entirely on the
				// shape of _fadeCurveOut.
				_flashTween = DOTween.To (() => 0f , (val) => {
					color.a = val;
					_screenImg.color = color;
				} , 1f, timeOut).SetEase (_fadeCurveOut).OnStart(delegate {
					if (onFadeIn != null) {
						onFadeIn.Invoke ();
					}
				}).OnComplete(delegate {
					if (onFadeOut != null) {
						onFadeOut.Invoke ();
					}
					to (false);
				});

				// While delayed, the image keeps the color left by the fade-in.
				if (timeStay > 0f) {
					_flashTween.SetDelay (timeStay);
				}

			});
		} else {
			// With no fade-in, the caller's color, including its alpha, is shown immediately until
			// the out tween starts.
			_screenImg.color = color;

			_flashTween = DOTween.To (() =>  0f, (val) => {
				color.a = val;
				_screenImg.color = color;
			} , 1f, timeOut).SetEase (_fadeCurveOut).OnStart(delegate {
				if (onFadeIn != null) {
					onFadeIn.Invoke ();
				}
			}).OnComplete(delegate {
				if (onFadeOut != null) {
					onFadeOut.Invoke ();
				}
				to (false);
			});

			if (timeStay > 0f) {
				_flashTween.SetDelay (timeStay);
			}
		}

	}

}

}
