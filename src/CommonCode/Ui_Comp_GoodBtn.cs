/*
 * The same pressable button as Ui_Comp_Btn: pointer-down pulls the cover toward the frame and
 * plays the press sound, pointer-up restores the position recorded in Start, and a click invokes
 * _onClick, all gated by _isCanClick. SetCanClick sets that gate and recolours both images, and
 * SetHotShow toggles the _hotRect object in place of a "new" marker.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

namespace CommonCode
{
    public class Ui_Comp_GoodBtn : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        public RectTransform _hotRect;

        public RectTransform _topRect;

        public Image _shadowRect;

        [SerializeField, Range(0, 1)]
        float _pressThick = 0.25f;

        [SerializeField]
        RectTransform _coverRect;

        [SerializeField]
        RectTransform _frameRect;

        [SerializeField]
        UnityEvent _onClick;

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
            // Keeps _pressThick of the cover's offset from the frame: with the frame at (0,0), the
            // cover at (4,-10) and 0.25, the cover lands at (1,-2.5).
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
            // Restores the exact position taken in Start rather than reversing the offset, so
            // repeated presses cannot leave the cover drifted.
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

        public void SetHotShow(bool isShow)
        {
            _hotRect.gameObject.SetActive(isShow);
        }

    }
}
