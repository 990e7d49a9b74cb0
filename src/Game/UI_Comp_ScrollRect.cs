/*
 * A ScrollRect for a row of Ui_Comp_Btn tabs that snaps to one tab after each drag and clicks it.
 * Drags are refused while the shared _controlState is CenterScroll. Beginning a drag sets the
 * state to TopScroll so UI_Comp_ScrollControl ignores its drags, and ending one sets it back to
 * None. IDragEnd picks the target index and MoveValue tweens the scrollbar there. When the tween
 * completes, the tab's click runs and the centre row's dragging is unlocked.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;
using DG.Tweening;
using CommonCode;

namespace Game
{
    public class UI_Comp_ScrollRect : ScrollRect
    {
        Tweener _tweener;

        float _startPosX;

        float _endPosX;

        bool isCanDrag = true;

        public override void StopMovement()
        {
            base.StopMovement();
        }

        protected override void Awake()
        {
            InitTopScrollSize();
        }

        public override void OnDrag(PointerEventData eventData)
        {
            if(Glb<Ui_CandleBook>.Inst._controlState == ControlState.CenterScroll)
            {
                return;
            }
            if (!isCanDrag)
            {
                return;
            }
           
            base.OnDrag(eventData);
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            if (Glb<Ui_CandleBook>.Inst._controlState == ControlState.CenterScroll)
            {
                return;
            }
            if (!isCanDrag)
            {
                return;
            }
            base.OnEndDrag(eventData);
            _endPosX = eventData.position.x;
            if (_tweener!=null)
            {
                _tweener.Kill();
            }
            StartCoroutine(IDragEnd());
            Glb<Ui_CandleBook>.Inst._controlState = ControlState.None; 
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            if (Glb<Ui_CandleBook>.Inst._controlState == ControlState.CenterScroll)
            {
                return;
            }
            if (!isCanDrag)
            {
                return;
            }
            
            base.OnBeginDrag(eventData);
            _startPosX = eventData.position.x;
            StopAllCoroutines();
            if (_tweener != null)
            {
                _tweener.Kill();
            }
            Glb<Ui_CandleBook>.Inst._controlState = ControlState.TopScroll;
        }

        IEnumerator IDragEnd()
        {
            yield return new WaitForSeconds(0.2f);
            StopMovement();
            UI_Comp_ScrollControl _scrollControl = Glb<UI_Comp_ScrollControl>.Inst;
            _scrollControl._isCanDrag = false;
            int num = -2;
            // A short swipe, under half the viewport, steps one tab: a rightward drag goes to the
            // previous index and a leftward one to the next. A longer swipe snaps to the nearest
            // index. With 6 tabs and a value of 0.4, index 2 becomes 1 on a rightward swipe.
            if (Mathf.Abs(_startPosX - _endPosX) < this.viewport.sizeDelta.x / 2)
            {
                
                if (_startPosX - _endPosX < 0)
                {
                    num = System.Convert.ToInt32(this.horizontalScrollbar.value * (content.childCount - 1)) - 1;
                }
                else
                {
                    num = System.Convert.ToInt32(this.horizontalScrollbar.value * (content.childCount - 1)) + 1;
                }
            }
            else
            {
                num = System.Convert.ToInt32(this.horizontalScrollbar.value * (content.childCount - 1));
            }
            // The one-step move can land one past either end; these two checks pull it back into
            // 0..childCount-1.
            if(num == -1)
            {
                num = 0;
            }
            if(num == content.childCount)
            {
                num--;
            }
            
            // Clicks the target tab through its Ui_Comp_Btn, which runs the same handler as a tap.
            // The centre row's drag lock set above is released only once the tween finishes.
            MoveValue(num, 0.4f, () =>
             {
                 content.GetChild(num).GetComponent<Ui_Comp_Btn>().OnPointerClick(null);
                 _scrollControl._isCanDrag = true;
             });
        }

        void InitTopScrollSize()
        {
            // The width is the child count times the first child's width, plus 49, so at least one
            // child must exist when Awake runs.
            content.sizeDelta = new Vector2(content.childCount * content.GetChild(0).GetComponent<RectTransform>().sizeDelta.x + 49, content.sizeDelta.y);
        }

        public void MoveValue(int num, float moveTime, System.Action OnFinished = null)
        {
            if(_tweener!=null)
            {
                _tweener.Kill();
            }
            float value = num;

            // value/childCount × childCount/(childCount-1) equals value/(childCount-1): with 6
            // tabs, index 2 maps to 0.4 and the last index maps to 1.
            float tempScale = content.childCount;
            tempScale /= (content.childCount - 1);
            _tweener = DOTween.To(() => this.horizontalScrollbar.value, r => this.horizontalScrollbar.value = r, value / (content.childCount) * tempScale, moveTime).OnComplete(() => {if(OnFinished!=null){OnFinished();} });
        }

        public void LeaveCandleBook()
        {
            StopAllAni();
        }

        public void StopAllAni()
        {
            StopMovement();
            // Nothing in this class sets isCanDrag back to true, so the row stays undraggable from
            // here on.
            isCanDrag = false;
            
            if (_tweener != null)
            {
                _tweener.Kill();
            }
            StopAllCoroutines();
        }
    }
}
