/*
 * Implements a pressable UI button that moves its cover toward its frame while held and fires an
 * inspector event on click. On pointer down it moves the cover part of the way toward the frame
 * and plays a press sound. On pointer up it puts the cover back at the position recorded in Start.
 * SetCanClick switches all three pointer handlers on or off and recolors the frame and cover
 * images.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using CommonCode;


namespace CommonCode{
public class Ui_Comp_UnLockBtn : MonoBehaviour,IPointerDownHandler,IPointerUpHandler,IPointerClickHandler{
	#region inspector
	[SerializeField] private RectTransform _coverRect;
	[SerializeField] private RectTransform _frameRect;
	[SerializeField] private UnityEvent _onClick;
	[SerializeField] private RectTransform _unlockSnaleRect;
	[SerializeField] [Range(0f,1f)] private float _pressThick = 0.25f;
	#endregion

	private Vector3 _coverStartPos;
	private bool _isCanClick=true;


	private void Start(){
		_coverStartPos = _coverRect.localPosition;
	}

	public void OnPointerDown(PointerEventData eventData){
		if (!_isCanClick) {
			return;
		}

		// The new position keeps only _pressThick of the cover's current offset from the frame.
		// For example, an offset of (0,10) with 0.25 becomes (0,2.5); 0 snaps the cover onto the
		// frame, and 1 leaves it where it is.
		Vector3 offsetPos = (_coverRect.localPosition - _frameRect.localPosition) * _pressThick;
		_coverRect.localPosition = _frameRect.localPosition + offsetPos;

		SndMgr.Inst.playSnd(Vals.Inst._snd._snd_ui_button_pressed.loaded);

	}

	public void OnPointerUp(PointerEventData eventData){
		if (!_isCanClick) {
			return;
		}
		// Restores the position captured in Start rather than reversing the press offset.
		_coverRect.localPosition = _coverStartPos;
	}

	public void OnPointerClick(PointerEventData eventData){
		if (!_isCanClick) {
			return;
		}

		_onClick.Invoke ();
	}


	public void SetCanClick(bool isCanClick,Color frameColor,Color coverColor){
		_isCanClick = isCanClick;
		_frameRect.GetComponent<Image> ().color = frameColor;
		_coverRect.GetComponent<Image> ().color = coverColor;
	}
}
}
