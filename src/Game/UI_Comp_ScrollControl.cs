/*
 * Drives a horizontal row of 3D items, the children of _candleObjRoot, from a UI ScrollRect. Drags
 * are forwarded to the ScrollRect, and each scrollbar change moves the row and enlarges and raises
 * the items nearest the centre. Releasing a drag starts IEMove, which snaps to the nearest whole
 * index with DOTween tweens. Init must run first: it sizes the content to one viewport width per
 * item and picks the starting item, and dragging stays locked until IInit unlocks it. The instance
 * registers itself in Glb and shares Ui_CandleBook's _controlState with UI_Comp_ScrollRect, so
 * whichever row is being dragged blocks the other, and that class also toggles _isCanDrag here.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using System.Collections;
using UnityEngine.EventSystems;
using CommonCode;

namespace Game
{
    public class UI_Comp_ScrollControl : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField]
        ScrollRect _scrollRect;

        [SerializeField]
        RectTransform _content;

        [SerializeField]
        RectTransform _viewPort;

        public GameObject _candleObjRoot;

        [SerializeField]
        Scrollbar _scrollbar;

        /// <summary>
        /// Half the width by which the content exceeds the viewport, set in Init: a 1000-wide
        /// viewport with 5 items makes the content 5000 wide, and this 2000.
        /// </summary>
        float _startPos;

        public int _choiceNum;

        [HideInInspector]
        public GameObject _choiceCandle;

        /// <summary>
        /// Length of the current snap; IEMove sets it to the distance in items still to travel.
        /// </summary>
        float _tweenerTime = 1.0f;

        Tweener _tweener;

        Tweener _tweenerValue;

        Tweener _tweener_Big;

        Tweener _tweener_Small;

        Tweener _tweener_Front;

        Tweener _tweener_Back;

        /// <summary>
        /// The snap coroutine last started by OnEndDrag, kept so that a new drag can stop it.
        /// </summary>
        IEnumerator _enumerator;

        /// <summary>
        /// True only while the user is moving the row. OnScrollValueChange acts only then, so the
        /// scrollbar tweens from Init and IEMove do not drive the row through it.
        /// </summary>
        bool _isCanMove;

        void Awake()
        {
            Glb<UI_Comp_ScrollControl>.Inst = this;
            _scrollRect.onValueChanged.AddListener(OnScrollValueChange);
        }

        /// <summary>
        /// Halts ScrollRect inertia, every coroutine on this component (IInit and IEMove) and each
        /// tween that has been created.
        /// </summary>
        void StopAllAni()
        {
            _scrollRect.StopMovement();
            StopAllCoroutines();

            if (_tweener != null)
            {
                _tweener.Kill();
            }
            if (_tweenerValue != null)
            {
                _tweenerValue.Kill();
            }
            if (_tweener_Big != null)
            {
                _tweener_Big.Kill();
            }
            if (_tweener_Small != null)
            {
                _tweener_Small.Kill();
            }
            if (_tweener_Front != null)
            {
                _tweener_Front.Kill();
            }
            if (_tweener_Back != null)
            {
                _tweener_Back.Kill();
            }
        }

        #region 初始化滑动
        //滑动数目偏离屏幕中心点的距离
        public float _candleRootMoveDis;
        //镜头偏离原始位置最大距离Y与Z
        public float _candleChangePosY;

        public float _candleChangePosZ;

        //镜头偏离原始放大倍数
        public float _candleChangeScale;

        /// <summary>
        /// Resets the row. num -1 starts at the first item instantly. Otherwise the scrollbar
        /// tweens to num/(childCount-1) and the root follows when the tween ends. Dragging stays locked
        /// until choiceTime has passed.
        /// </summary>
        public void Init(float choiceTime, int num = -1)
        {
            // Stopping coroutines here also cancels an earlier IInit, which could otherwise unlock
            // dragging before this call's wait ends.
            StopAllAni();

            _isCanMove = false;
            _isCanDrag = false;

            _viewPort.localPosition = Vector2.zero;

            if (num == -1)
            {
                _scrollRect.horizontalScrollbar.value = 0;
                _candleObjRoot.transform.localPosition = new Vector3(0, _candleObjRoot.transform.localPosition.y, _candleObjRoot.transform.localPosition.z);
            }
            else
            {
                float value = num;
                // Divides by childCount-1, as IEMove does, so the row opens where a snap to num ends.
                _tweener = DOTween.To(() => _scrollRect.horizontalScrollbar.value, r => _scrollRect.horizontalScrollbar.value = r, value / (_candleObjRoot.transform.childCount - 1), 0.04f).OnComplete(() =>
                {
                    // Places the row at minus the chosen index times _candleRootMoveDis: 5 items
                    // and num 2 give a scrollbar value of 0.5 and a row x of -2 ×
                    // _candleRootMoveDis, the same spot IEMove snaps to.
                    _candleObjRoot.transform.localPosition = new Vector3(-_scrollRect.horizontalScrollbar.value * (_candleObjRoot.transform.childCount - 1) * _candleRootMoveDis, _candleObjRoot.transform.localPosition.y, _candleObjRoot.transform.localPosition.z);
                });
            }
            // Gives each item one viewport width of content, so scrolling by one item equals
            // scrolling by one viewport width.
            _content.sizeDelta = new Vector2(_viewPort.sizeDelta.x * _candleObjRoot.transform.childCount, 0);
            _startPos = (_content.sizeDelta.x - _viewPort.sizeDelta.x) / 2;
            StartCoroutine(IInit(choiceTime, num));
        }

        /// <summary>
        /// Public so UI_Comp_ScrollRect can lock this row while its own snap runs; Init also clears
        /// it until IInit finishes.
        /// </summary>
        public bool _isCanDrag = false;

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (!_isCanDrag)
            {
                return;
            }

            // While the top row owns the gesture, this row ignores the drag entirely.
            if (Glb<Ui_CandleBook>.Inst._controlState == ControlState.TopScroll)
            {
                return;
            }
            _scrollRect.OnBeginDrag(eventData);
            // A new drag interrupts a snap still in progress, so the tweens do not pull against
            // the finger.
            if (_enumerator != null)
            {
                _tweener.Kill();
                _tweenerValue.Kill();
                _tweener_Big.Kill();
                _tweener_Small.Kill();
                _tweener_Front.Kill();
                _tweener_Back.Kill();
                StopCoroutine(_enumerator);
            }
            _isCanMove = true;
        }

        IEnumerator IInit(float choiceTime, int num = -1)
        {
            // After choiceTime, a num of -1 sets the first item to the full enlarged scale and
            // raised position, the state a snap to index 0 leaves; dragging unlocks whatever num
            // is.
            yield return new WaitForSeconds(choiceTime);
            if (num == -1)
            {
                _scrollRect.horizontalScrollbar.value = 0;
                _candleObjRoot.transform.GetChild(0).gameObject.transform.localScale = new Vector3(1 + _candleChangeScale, 1 + _candleChangeScale, 1 + _candleChangeScale);
                _candleObjRoot.transform.GetChild(0).gameObject.transform.localPosition = new Vector3(0, _candleChangePosY, _candleChangePosZ);
            }

            _isCanDrag = true;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!_isCanDrag)
            {
                return;
            }

            if (Glb<Ui_CandleBook>.Inst._controlState == ControlState.TopScroll)
            {
                return;
            }
            _scrollRect.OnDrag(eventData);
            // Marks the gesture as real movement, so OnScrollValueChange drives the row and
            // OnEndDrag starts a snap.
            _isCanMove = true;
        }

        //松手
        public void OnEndDrag(PointerEventData eventData)
        {
            if (!_isCanDrag)
            {
                return;
            }

            if (Glb<Ui_CandleBook>.Inst._controlState == ControlState.TopScroll)
            {
                return;
            }
            _scrollRect.OnEndDrag(eventData);

            if (_isCanMove)
            {
                _enumerator = IEMove();
                StartCoroutine(_enumerator);
            }
        }
        void OnScrollValueChange(Vector2 T)
        {
            if (!_isCanDrag)
            {
                return;
            }
            if (_isCanMove)
            {
                // Claims the shared state, so UI_Comp_ScrollRect ignores drags until IEMove sets
                // it back to None.
                Glb<Ui_CandleBook>.Inst._controlState = ControlState.CenterScroll;
                if (_scrollbar.value <= 1 / _candleObjRoot.transform.childCount || _scrollbar.value >= (1 / _candleObjRoot.transform.childCount) * (_candleObjRoot.transform.childCount - 1))
                {
                    // Turns the content offset into a count of viewport widths (one per item) and
                    // scales it by _candleRootMoveDis, so the 3D row follows the UI content.
                    _candleObjRoot.transform.localPosition = new Vector3((_content.transform.localPosition.x - _viewPort.sizeDelta.x / 2 - _startPos) / _viewPort.sizeDelta.x * _candleRootMoveDis, _candleObjRoot.transform.localPosition.y, _candleObjRoot.transform.localPosition.z);
                }
                else
                {
                    _candleObjRoot.transform.localPosition = new Vector3(-_scrollbar.value * _candleObjRoot.transform.childCount * _candleRootMoveDis, _candleObjRoot.transform.localPosition.y, _candleObjRoot.transform.localPosition.z);
                }
                UpdateChoice(_scrollbar.value, _candleObjRoot);
            }
        }

        IEnumerator IEMove()
        {
            // Waits 0.1 s after release before stopping inertia and reading the scrollbar, so the
            // snap starts from wherever the release momentum carried the content.
            yield return new WaitForSeconds(0.1f);

            _scrollRect.StopMovement();
            _isCanMove = false;
            // Hands the shared state back, so the top row can be dragged again.
            Glb<Ui_CandleBook>.Inst._controlState = ControlState.None;

            int num;

            if (_candleObjRoot.transform.childCount != 1)
            {
                // num is the negated nearest index. With 5 items and a scrollbar of 0.6 the
                // fractional index is 2.4, Convert.ToInt32 rounds it to 2 (exact halves go to the
                // even number), and num is -2.
                num = -(System.Convert.ToInt32(_scrollbar.value * (_candleObjRoot.transform.childCount - 1)));
            }
            else
            {
                num = 0;
            }
           
            float value = -num;
            //动画时间
            float moveTime = Mathf.Abs(value - _scrollbar.value * (_candleObjRoot.transform.childCount - 1));
            // The snap lasts as many seconds as there are items still to travel: from 2.4 to 2 it
            // takes 0.4 s, and a stop exactly on an item gives 0.
            _tweenerTime = moveTime;
            
            // One item has nowhere to go, so the target is 0 rather than 0/0.
            value = _candleObjRoot.transform.childCount != 1 ? value / (_candleObjRoot.transform.childCount - 1) : 0f;

            // The target is index/(count-1), which is 2/4 = 0.5 in the example.
            _tweenerValue = DOTween.To(() => _scrollbar.value, r => _scrollbar.value = r, value, _tweenerTime);

            if (num == -_candleObjRoot.transform.childCount)
            {
                num++;
            }

            // The item the snap ends on is the child at index -num.
            _choiceCandle = _candleObjRoot.transform.GetChild(-num).gameObject;

            for (int i = 0; i < _candleObjRoot.transform.childCount; i++)
            {
                if (i == -num)
                {
                    // The chosen item plays the dance animation only when Game_SaveLoad.hasCandle
                    // is true for its name; every other item idles.
                    if (Game_SaveLoad.hasCandle(_candleObjRoot.transform.GetChild(i).name))
                    {
                        _candleObjRoot.transform.GetChild(i).GetComponent<Game_CandleSample>().playAni(Const._ani_candle_dance);
                    }
                    else
                    {
                        _candleObjRoot.transform.GetChild(i).GetComponent<Game_CandleSample>().playAni(Const._ani_candle_idle);
                    }
                }
                else
                {
                    _candleObjRoot.transform.GetChild(i).GetComponent<Game_CandleSample>().playAni(Const._ani_candle_idle);
                }
            }

            // The chosen item grows to 1 + _candleChangeScale and rises to the raised Y and Z over
            // the same duration, keeping its x.
            _tweener_Big = DOTween.To(() => _candleObjRoot.transform.GetChild(-num).transform.localScale, r => _candleObjRoot.transform.GetChild(-num).transform.localScale = r, new Vector3(1 + _candleChangeScale, 1 + _candleChangeScale, 1 + _candleChangeScale), _tweenerTime);

            _tweener_Front = DOTween.To(() => _candleObjRoot.transform.GetChild(-num).transform.localPosition, r => _candleObjRoot.transform.GetChild(-num).transform.localPosition = r, new Vector3(_candleObjRoot.transform.GetChild(-num).transform.localPosition.x, _candleChangePosY, _candleChangePosZ), _tweenerTime);

            int numSmall = -1;
            bool isHaveToSmall = false;
            // Finds the highest-index other item whose scale is not one; only that one is shrunk
            // back below.
            for (int i = 0; i < _candleObjRoot.transform.childCount; i++)
            {
                if (i != -num)
                {
                    if (_candleObjRoot.transform.GetChild(i).transform.localScale != Vector3.one)
                    {
                        numSmall = i;
                        isHaveToSmall = true;
                    }
                }
            }
           
            if (num < 0)
            {
                if (isHaveToSmall == true)
                {
                    _tweener_Small = DOTween.To(() => _candleObjRoot.transform.GetChild(numSmall).transform.localScale, r => _candleObjRoot.transform.GetChild(numSmall).transform.localScale = r, new Vector3(1, 1, 1), _tweenerTime);

                    _tweener_Back = DOTween.To(() => _candleObjRoot.transform.GetChild(numSmall).transform.localPosition, r => _candleObjRoot.transform.GetChild(numSmall).transform.localPosition = r, new Vector3(_candleObjRoot.transform.GetChild(numSmall).transform.localPosition.x, 0, 0), _tweenerTime);
                }
            }
            else if (num == 0)
            {
                // At index 0 the item at index 1 is reset instead, whatever the search found.
                if (_candleObjRoot.transform.childCount > 1)
                {
                    _tweener_Small = DOTween.To(() => _candleObjRoot.transform.GetChild(1).transform.localScale, r => _candleObjRoot.transform.GetChild(1).transform.localScale = r, new Vector3(1, 1, 1), _tweenerTime);

                    _tweener_Back = DOTween.To(() => _candleObjRoot.transform.GetChild(1).transform.localPosition, r => _candleObjRoot.transform.GetChild(1).transform.localPosition = r, new Vector3(_candleObjRoot.transform.GetChild(1).transform.localPosition.x, 0, 0), _tweenerTime);
                }
            }
            // The row moves to num × _candleRootMoveDis, which is -2 × _candleRootMoveDis in the
            // example, matching the position Init gives for that index.
            _tweener = DOTween.To(() => _candleObjRoot.transform.localPosition, r => _candleObjRoot.transform.localPosition = r, new Vector3(num * _candleRootMoveDis, _candleObjRoot.transform.localPosition.y, _candleObjRoot.transform.localPosition.z), _tweenerTime);
        }

        /// <summary>
        /// Runs on each drag-driven scroll change. It blends scale and raised position between the
        /// nearest item and its neighbour on the side the fractional index lies, resets the rest,
        /// and records the nearest item as _choiceCandle.
        /// </summary>
        void UpdateChoice(float x, GameObject parent)
        {
            float choiceNum;

            if (parent.transform.childCount != 1)
            {
                // Fractional index under the centre: with 5 items and x at 0.55 this is 2.2.
                choiceNum = x * (parent.transform.childCount - 1);
            }
            else
            {
                choiceNum = 0;
            }
            int num1 = System.Convert.ToInt32(choiceNum);

            int temp = ((choiceNum - num1) >= 0 ? 1 : -1);

            // num1 is the rounded index and num2 is num1 + temp in either branch, the neighbour on
            // the side of the remainder: 2.2 gives 2 and 3.
            int num2 = Mathf.Abs(choiceNum - num1) > 1 / parent.transform.childCount / 2 ? num1 + temp : num1 + temp;

            // Each weight is 1 minus the distance from choiceNum. For 2.2, item 2 gets 1 + 0.8 ×
            // _candleChangeScale and item 3 gets 1 + 0.2 ×, so the pair shares one full
            // enlargement; Y and Z use the same weights.
            float candleScale1 = 1 + _candleChangeScale * (1 - System.Math.Abs(num1 - choiceNum));
            float candleScale2 = 1 + _candleChangeScale * (1 - System.Math.Abs(num2 - choiceNum));

            float candlePosY1 = _candleChangePosY * (1 - System.Math.Abs(num1 - choiceNum));
            float candlePosZ1 = _candleChangePosZ * (1 - System.Math.Abs(num1 - choiceNum));
            float candlePosY2 = _candleChangePosY * (1 - System.Math.Abs(num2 - choiceNum));
            float candlePosZ2 = _candleChangePosZ * (1 - System.Math.Abs(num2 - choiceNum));
            if(num1 == parent.transform.childCount)
            {
                num1--;
            }
            if(num2 == parent.transform.childCount)
            {
                // Past the last index the neighbour is taken on the other side, so the last item
                // is still updated.
                num2 = num1 - 1;
            }
            for (int i = 0; i < parent.transform.childCount; i++)
            {
                // When num2 equals num1 nothing is updated; this happens only after num1 is
                // clamped at the last index.
                if (num2 != num1)
                {
                    if (i == num1)
                    {
                        parent.transform.GetChild(i).localScale = new Vector3(candleScale1, candleScale1, candleScale1);
                        parent.transform.GetChild(i).localPosition = new Vector3(parent.transform.GetChild(i).localPosition.x, candlePosY1, candlePosZ1);
                        _choiceCandle = parent.transform.GetChild(i).gameObject;
                    }
                    else if (i == num2)
                    {
                        parent.transform.GetChild(i).localScale = new Vector3(candleScale2, candleScale2, candleScale2);
                        parent.transform.GetChild(i).localPosition = new Vector3(parent.transform.GetChild(i).localPosition.x, candlePosY2, candlePosZ2);
                    }
                    else
                    {
                        // Items outside the pair go back to scale one, with Y and Z at zero.
                        parent.transform.GetChild(i).localScale = new Vector3(1, 1, 1);
                        parent.transform.GetChild(i).localPosition = new Vector3(parent.transform.GetChild(i).localPosition.x, 0, 0);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Locks both flags, removes the scroll listener added in Awake and stops all animation.
        /// Awake does not run again, so scroll changes no longer drive the row after this.
        /// </summary>
        public void LeaveCandleBook()
        {
            _isCanMove = false;
            _isCanDrag = false;
            _scrollRect.onValueChanged.RemoveAllListeners();
            StopAllAni();
        }
    }
}
