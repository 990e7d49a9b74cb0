/*
 * A pressable UI button: pointer-down slides the cover image toward the frame and plays the press
 * sound, pointer-up puts the cover back where Start recorded it, and a click fires the
 * inspector-assigned _onClick event. All three handlers do nothing while _isCanClick is false.
 * SetCanClick sets that flag together with the frame and cover colours, and SetNewShow toggles the
 * _newRect object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

namespace CommonCode
{
    public class Ui_Comp_Btn : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        [SerializeField, Range(0, 1)]
        float _pressThick = 0.25f;

        [SerializeField]
        RectTransform _coverRect;

        [SerializeField]
        RectTransform _frameRect;

        [SerializeField]
        RectTransform _newRect;

        [SerializeField]
        UnityEvent _onClick;

        /// <summary>
        /// Captured once in Start, before any press, so pointer-up can undo the press offset.
        /// </summary>
        Vector3 _coverStartPos;

        bool _isCanClick = true;

        void Start()
        {
            _coverStartPos = _coverRect.localPosition;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!_isCanClick)
            {
                return;
            }
            // Keeps only _pressThick of the cover's offset from the frame: with the frame at
            // (0,0), the cover at (0,8) and 0.25, the cover moves to (0,2).
            Vector3 offsetPos = (_coverRect.localPosition - _frameRect.localPosition) * _pressThick;
            _coverRect.localPosition = _frameRect.localPosition + offsetPos;

            SndMgr.Inst.playSnd(Vals.Inst._snd._snd_ui_button_pressed.loaded);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (!_isCanClick)
            {
                return;
            }
            _coverRect.localPosition = _coverStartPos;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!_isCanClick)
            {
                return;
            }
            _onClick.Invoke();
        }

        public void SetCanClick(bool isCanClick, Color frameColor, Color coverColor)
        {
            _isCanClick = isCanClick;

            _frameRect.GetComponent<Image>().color = frameColor;
            _coverRect.GetComponent<Image>().color = coverColor;
        }

        public void SetNewShow(bool isShow)
        {
            _newRect.gameObject.SetActive(isShow);
        }
    }
}
