/*
 * Drives a horizontal store carousel. Drag events on this component are passed to a ScrollRect,
 * and the scroll value becomes a horizontal offset of a separate root object whose children are
 * the goods. While a drag is live, OnScrollValueChange moves that root, and UpdateChoice blends
 * the two children nearest the scroll position between their normal and selected poses. When a
 * drag ends, IEMove waits briefly, rounds to the nearest child and tweens the scrollbar, the root
 * and the affected children into place with DOTween. Child i of the root and entry i of the button
 * array describe the same item.
 */
using CommonCode;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// 用于商店的拖动操作
namespace Game
{
    /// <summary>
    /// Implements the drag interfaces itself so that each event can be checked against _isCanDrag
    /// and the store flag before it reaches the ScrollRect.
    /// </summary>
    public class UI_Comp_StoreScrollControl : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Header("用于商店没有定义的物体变换")]
        public GameObject _storeObjRoot;

        [Header("选中的等效")]
        [HideInInspector] public GameObject _choiceCandle = default;

        [Header("两个候选人的距离")]
        [SerializeField] private float _candleRootMoveDis;

        [Header("选中的候选人的位置")]
        [SerializeField] private float _candleChangePosY = 0f;
        /// <summary>
        /// Used only for a full selection (IInit, IEMove); UpdateChoice sets z to 0 instead.
        /// </summary>
        [SerializeField] private float _candleChangePosZ;

        [Header("选中的候选人的缩放")]
        [SerializeField] private float _candleChangeScaleX;
        [SerializeField] private float _candleChangeScaleY;

        [Header("选定商品的状态")]
        [SerializeField] private float _storeTopChangeScale = 0f;
        [SerializeField] private float _storeTopChangePosY;
        [SerializeField] private float _storeShadowChangePosY = 0f;
        /// <summary>
        /// Shadow alpha given to an item that IEMove returns to normal; the End value is the
        /// selected item's shadow alpha.
        /// </summary>
        [SerializeField] private float _storeShadowChangeAlphaStart;
        [SerializeField] private float _storeShadowChangeAlphaEnd;


        [Header("组件")]
        [SerializeField] private ScrollRect _scrollRect = null;
        /// <summary>
        /// Init sizes this to one viewport width per child.
        /// </summary>
        [SerializeField] private RectTransform _content = null;
        [SerializeField] private RectTransform _viewPort = null;
        /// <summary>
        /// IEMove and OnScrollValueChange read and tween this, while Init goes through the
        /// ScrollRect's horizontalScrollbar.
        /// </summary>
        [SerializeField] private Scrollbar _scrollbar = null;

        // 控制位置
        private float _startPos;

        // tweener
        private Tweener _tweener_EnterScene;
        private Tweener _tweener_OutScene;

        // 位置移动
        private Tweener _tweener;
        /// <summary>
        /// Tweens the scrollbar to the snapped value; _tweener is shared by Init's jump and
        /// IEMove's root move, so it holds whichever of them started last.
        /// </summary>
        private Tweener _tweenerValue;
        /// <summary>
        /// Duration in seconds of every snap tween in IEMove.
        /// </summary>
        private float _tweenerTime = 1f;

        // 变大的动画
        private Tweener _tweener_Big;
        /// <summary>
        /// Each field holds the latest tween of its kind so StopAllAni can kill it; starting a new
        /// one overwrites the reference.
        /// </summary>
        private Tweener _tweener_Small;
        private Tweener _tweener_Front;
        private Tweener _tweener_Back;

        // 更改其他的动画
        private Tweener _tweener_TopBig;
        private Tweener _tweener_TopSmall;
        private Tweener _tweener_TopHigh;
        private Tweener _tweener_TopLow;
        private Tweener _tweener_ShadowAlphaStart;
        private Tweener _tweener_ShadowAlphaEnd;
        private Tweener _tweener_ShadowLow;
        private Tweener _tweener_ShadowHigh;

        // enumerator
        private IEnumerator _enumerator;
        /// <summary>
        /// True only while a drag is active, so the scrollbar tweens in IEMove and Init do not also
        /// drive the root through OnScrollValueChange.
        /// </summary>
        private bool _isCanMove;
        /// <summary>
        /// IInit sets this to true again after its wait.
        /// </summary>
        private bool _isCanDrag = true;

        // 获取孩子的组件
        private Ui_Comp_GoodBtn[] ui_Comp_GoodBtns = default;

        /// <summary>
        /// Init runs before the button array is filled. This works because IInit waits choiceTime
        /// before it touches the array, and Awake finishes within that wait.
        /// </summary>
        private void Awake()
        {
            // The three drag handlers check this flag.
            Glb<UI_Store>.Inst.isInStore = true;
            Init(0.01f);

            _scrollRect.onValueChanged.AddListener(OnScrollValueChange);

            // Indexed like the root's children; a child without a Ui_Comp_GoodBtn leaves a null
            // entry.
            ui_Comp_GoodBtns = new Ui_Comp_GoodBtn[_storeObjRoot.transform.childCount];
            for (int i = 0; i < _storeObjRoot.transform.childCount; i++)
            {
                ui_Comp_GoodBtns[i] = _storeObjRoot.transform.GetChild(i).GetComponent<Ui_Comp_GoodBtn>();
            }
        }

        // 停止所有动画
        private void StopAllAni()
        {
            // Does nothing until OnEndDrag has stored a snap coroutine.
            if (_enumerator != default(IEnumerator))
            {
                _tweener.Kill();
                _tweenerValue.Kill();
                _tweener_Big.Kill();
                _tweener_Small.Kill();
                _tweener_Front.Kill();
                _tweener_Back.Kill();
                _tweener_TopBig.Kill();
                _tweener_TopSmall.Kill();
                _tweener_TopHigh.Kill();
                _tweener_TopLow.Kill();
                _tweener_ShadowAlphaStart.Kill();
                _tweener_ShadowAlphaEnd.Kill();
                _tweener_ShadowLow.Kill();
                _tweener_ShadowHigh.Kill();

                // Stops the snap coroutine if it is still in its 0.2 s wait, so that no new snap
                // tweens start after the cancel.
                StopCoroutine(_enumerator);
            }
        }

        //在你设定好初始化后，调用这个方法就可以让商店自动回归默认位置
        public void Init(float choiceTime, int num = -1)
        {
            // 停止所有动画
            StopAllAni();

            //参数初始化
            _isCanMove = false;

            //初始化内容的位置
            _viewPort.localPosition = Vector2.zero;

            // 如果不指定参数，则直接初始化
            if (num == -1)
            {
                //原点初始化成0，0
                _scrollRect.horizontalScrollbar.value = 0;

                //初始化物体的根位置
                _storeObjRoot.transform.localPosition = new Vector3(0, _storeObjRoot.transform.localPosition.y, _storeObjRoot.transform.localPosition.z);
            }

            // 如果指定参数
            if (num != -1)
            {
                // Held as a float so that num / (childCount - 1) divides in floating point; e.g.
                // num 2 of 5 items gives 0.5.
                float numc = num;

                // 直接动画移动  
                this._tweener = DOTween.To(() => _scrollRect.horizontalScrollbar.value, (r) =>
                {
                    // The jump lasts 0.04 s. _isCanMove was just cleared, so OnScrollValueChange
                    // ignores these changes, and the root is placed only when the tween completes.
                    _scrollRect.horizontalScrollbar.value = r;
                }, numc / (_storeObjRoot.transform.childCount - 1), 0.04f).OnComplete(() =>
                {
                    // Puts the root where the scroll ends up, as a snap to num does. For example,
                    // value 0.5 with 5 items and a distance of 300 gives an x of -600.
                    _storeObjRoot.transform.localPosition = new Vector3(-_scrollRect.horizontalScrollbar.value * (_storeObjRoot.transform.childCount - 1) * _candleRootMoveDis, _storeObjRoot.transform.localPosition.y, _storeObjRoot.transform.localPosition.z);
                });
            }

            // 获取容器的大小
            _content.sizeDelta = new Vector2(_viewPort.sizeDelta.x * _storeObjRoot.transform.childCount, 0);

            // 设置变量
            _startPos = (_content.sizeDelta.x - _viewPort.sizeDelta.x) /2;

            // 初始化角色状态
            StartCoroutine(IInit(choiceTime, num));
        }

        /// <summary>
        /// Runs after choiceTime seconds. With num -1 it sets child 0 straight to its selected
        /// pose; with a given num it only re-enables dragging.
        /// </summary>
        private IEnumerator IInit(float choiceTime, int num = -1)
        {
            yield return new WaitForSeconds(choiceTime);

            if (num == -1)
            {
                //原点初始化成0，0
                _scrollRect.horizontalScrollbar.value = 0;

                // 初始化物体状态
                _storeObjRoot.transform.GetChild(0).gameObject.transform.localScale = new Vector3(1f + _candleChangeScaleX, 1f + _candleChangeScaleY, 1);
                _storeObjRoot.transform.GetChild(0).gameObject.transform.localPosition = new Vector3(0, _candleChangePosY, _candleChangePosZ);
                ui_Comp_GoodBtns[0]._topRect.transform.localScale = new Vector3(_storeTopChangeScale + 1, 1 + _storeTopChangeScale, 1);
                ui_Comp_GoodBtns[0]._topRect.transform.localPosition = new Vector3(ui_Comp_GoodBtns[0]._topRect.transform.localPosition.x, _storeTopChangePosY, ui_Comp_GoodBtns[0]._topRect.transform.localPosition.z);
                ui_Comp_GoodBtns[0]._shadowRect.transform.localPosition = new Vector3(ui_Comp_GoodBtns[0]._shadowRect.transform.localPosition.x, _storeShadowChangePosY, ui_Comp_GoodBtns[0]._shadowRect.transform.localPosition.z);
                // The shadow alpha is set here and in IEMove; UpdateChoice never changes it.
                ui_Comp_GoodBtns[0]._shadowRect.color = new Color(1f, 1f, 1f, _storeShadowChangeAlphaEnd);
            }

            _isCanDrag = true;
        }

        #region 拖拽接口
        /// <summary>
        /// Stops any running snap before the ScrollRect starts tracking, so the tweens don't fight
        /// the drag, and lets scroll changes move the root.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            // 如果不能被拖拽则返回
            if (!_isCanDrag)
            {
                return;
            }

            // While this flag is false, all three handlers drop the event, so the ScrollRect sees
            // no drag.
            if (!Glb<UI_Store>.Inst.isInStore)
            {
                return;
            }

            // 拖拽开始
            _scrollRect.OnBeginDrag(eventData);

            // 停止所有动画
            StopAllAni();

            // 允许移动
            _isCanMove = true;
        }

        /// <summary>
        /// Sets _isCanMove again on each drag step.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            // 如果不能被拖拽则返回
            if (!_isCanDrag)
            {
                return;
            }

            if (!Glb<UI_Store>.Inst.isInStore)
            {
                return;
            }

            //拖拽过程
            _scrollRect.OnDrag(eventData);

            // 允许移动
            _isCanMove = true;
        }

        /// <summary>
        /// Leaves _isCanMove set, so the root keeps following any inertia until IEMove clears the
        /// flag after its wait.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            // 如果不能被拖拽则返回
            if (!_isCanDrag)
            {
                return;
            }

            if (!Glb<UI_Store>.Inst.isInStore)
            {
                return;
            }

            //拖拽结束
            _scrollRect.OnEndDrag(eventData);

            // 开启协程动画
            _enumerator = IEMove();
            // Stored so that StopAllAni can stop it and so that StopAllAni's kills become active.
            StartCoroutine(_enumerator);
        }

        // 下面是动画实现
        // 以让角色层的中心与商店外淡入物体的中心重合
        private IEnumerator IEMove()
        {
            // 等待
            yield return new WaitForSeconds(0.2f);

            // 等左右两边修正
            _scrollRect.StopMovement();

            // 不允许移动
            _isCanMove = false;

            // 用于实现截断
            int x;

            // 商店的中心大致在哪里
            if (_storeObjRoot.transform.childCount != 1)
            {
                // 计算在数轴0-3上的赋值
                x = -Convert.ToInt32(_scrollbar.value * (_storeObjRoot.transform.childCount - 1));
            }
            else
            {
                // A single child has no range to divide, so the selection is index 0.
                x = 0;
            }

            // 计算在数轴0-1上的赋值

            //直接动画移动
            this._tweenerValue = DOTween.To(() => _scrollbar.value, (r) =>
            {
                // x is the negated nearest index. Convert.ToInt32 rounds half to even: value 0.6
                // of 5 items gives 2.4 → 2 and x = -2, and 0.625 gives 2.5 → 2. The scrollbar then
                // tweens to 2/4 = 0.5.
                _scrollbar.value = r;
            }, _storeObjRoot.transform.childCount != 1 ? (float)-x / (_storeObjRoot.transform.childCount - 1) : 0f, this._tweenerTime);

            // 修改选中的候选人
            if (x == -_storeObjRoot.transform.childCount)
            {
                // Keeps -x inside the child range if x reached -childCount.
                x++;
            }
            // Set at once, before any of the tweens has run.
            _choiceCandle = _storeObjRoot.transform.GetChild(-x).gameObject;

            // 选中的角色变大
            _tweener_Big = DOTween.To(() => _storeObjRoot.transform.GetChild(-x).transform.localScale, (r) =>
            {
                // The getters and setters look up the child by -x on every frame; x does not
                // change after this point.
                _storeObjRoot.transform.GetChild(-x).transform.localScale = r;
            }, new Vector3(1f + _candleChangeScaleX, 1f + _candleChangeScaleY, 1) , this._tweenerTime);

            _tweener_Front = DOTween.To(() => _storeObjRoot.transform.GetChild(-x).transform.localPosition, (r) =>
            {
                _storeObjRoot.transform.GetChild(-x).transform.localPosition = r;
            }, new Vector3(_storeObjRoot.transform.GetChild(-x).transform.localPosition.x, _candleChangePosY, _candleChangePosZ), this._tweenerTime);

            _tweener_TopBig = DOTween.To(() => ui_Comp_GoodBtns[-x]._topRect.transform.localScale, (r) =>
            {
                ui_Comp_GoodBtns[-x]._topRect.transform.localScale = r;
            }, new Vector3(1+_storeTopChangeScale, 1 + _storeTopChangeScale, 1), this._tweenerTime);
            _tweener_TopHigh = DOTween.To(() => ui_Comp_GoodBtns[-x]._topRect.transform.localPosition, (r) =>
            {
                ui_Comp_GoodBtns[-x]._topRect.transform.localPosition = r;
            }, new Vector3(ui_Comp_GoodBtns[-x]._topRect.transform.localPosition.x, _storeTopChangePosY, ui_Comp_GoodBtns[-x]._topRect.transform.localPosition.z), this._tweenerTime);
            _tweener_ShadowLow = DOTween.To(() => ui_Comp_GoodBtns[-x]._shadowRect.transform.localPosition, (r) =>
            {
                ui_Comp_GoodBtns[-x]._shadowRect.transform.localPosition = r;
            }, new Vector3(ui_Comp_GoodBtns[-x]._shadowRect.transform.localPosition.x, _storeShadowChangePosY, ui_Comp_GoodBtns[-x]._shadowRect.transform.localPosition.z), this._tweenerTime);
            _tweener_ShadowAlphaEnd = DOTween.To(() => ui_Comp_GoodBtns[-x]._shadowRect.color, (r) =>
            {
                ui_Comp_GoodBtns[-x]._shadowRect.color = r;
            }, new Color(1f, 1f, 1f, _storeShadowChangeAlphaEnd), this._tweenerTime);

            // 获取没有变小的那个
            int numSmall = -1;
            // Looks for a child other than the chosen one that is not at unit scale; if several
            // are, the highest index wins.
            for (int i = 0; i < _storeObjRoot.transform.childCount; i++)
            {
                if (i != -x)
                {
                    if (_storeObjRoot.transform.GetChild(i).transform.localScale != Vector3.one)
                    {
                        numSmall = i;
                    }
                }
            }

            // 其余角色变小
            if (x < 0 && numSmall != -1)
            {
                // Only that one child is tweened back to normal and given the start shadow alpha.
                // Requiring x below 0 leaves the snap to child 0 to the branch below.
                _tweener_Small = DOTween.To(() => _storeObjRoot.transform.GetChild(numSmall).transform.localScale, (r) =>
                {
                    _storeObjRoot.transform.GetChild(numSmall).transform.localScale = r;
                }, new Vector3(1, 1, 1), this._tweenerTime);

                _tweener_Back = DOTween.To(() => _storeObjRoot.transform.GetChild(numSmall).transform.localPosition, (r) =>
                {
                    _storeObjRoot.transform.GetChild(numSmall).transform.localPosition = r;
                }, new Vector3(_storeObjRoot.transform.GetChild(numSmall).transform.localPosition.x, 0f, 0f), this._tweenerTime);

                _tweener_TopSmall = DOTween.To(() => ui_Comp_GoodBtns[numSmall]._topRect.transform.localScale, (r) =>
                {
                    ui_Comp_GoodBtns[numSmall]._topRect.transform.localScale = r;
                }, new Vector3(1, 1, 1), this._tweenerTime);
                _tweener_TopLow = DOTween.To(() => ui_Comp_GoodBtns[numSmall]._topRect.transform.localPosition, (r) =>
                {
                    ui_Comp_GoodBtns[numSmall]._topRect.transform.localPosition = r;
                }, new Vector3(ui_Comp_GoodBtns[numSmall]._topRect.transform.localPosition.x, 0, ui_Comp_GoodBtns[numSmall]._topRect.transform.localPosition.z), this._tweenerTime);
                _tweener_ShadowHigh = DOTween.To(() => ui_Comp_GoodBtns[numSmall]._shadowRect.transform.localPosition, (r) =>
                {
                    ui_Comp_GoodBtns[numSmall]._shadowRect.transform.localPosition = r;
                }, new Vector3(ui_Comp_GoodBtns[numSmall]._shadowRect.transform.localPosition.x, 0, ui_Comp_GoodBtns[numSmall]._shadowRect.transform.localPosition.z), this._tweenerTime);
                _tweener_ShadowAlphaStart = DOTween.To(() => ui_Comp_GoodBtns[numSmall]._shadowRect.color, (r) =>
                {
                    ui_Comp_GoodBtns[numSmall]._shadowRect.color = r;
                }, new Color(1f, 1f, 1f, _storeShadowChangeAlphaStart), this._tweenerTime);
            }

            // 如果回到第一个，处理特殊性
            if (x == 0 && _storeObjRoot.transform.childCount > 1)
            {
                // A snap to child 0 resets child 1, whether it was enlarged or not, and ignores
                // numSmall.
                _tweener_Small = DOTween.To(() => _storeObjRoot.transform.GetChild(1).transform.localScale, (r) =>
                {
                    _storeObjRoot.transform.GetChild(1).transform.localScale = r;
                }, new Vector3(1, 1, 1), this._tweenerTime);
                _tweener_TopSmall = DOTween.To(() => ui_Comp_GoodBtns[1]._topRect.transform.localScale, (r) =>
                {
                    ui_Comp_GoodBtns[1]._topRect.transform.localScale = r;
                }, new Vector3(1, 1, 1), this._tweenerTime);
                _tweener_TopLow = DOTween.To(() => ui_Comp_GoodBtns[1]._topRect.transform.localPosition, (r) =>
                {
                    ui_Comp_GoodBtns[1]._topRect.transform.localPosition = r;
                }, new Vector3(ui_Comp_GoodBtns[1]._topRect.transform.localPosition.x, 0, ui_Comp_GoodBtns[1]._topRect.transform.localPosition.z), this._tweenerTime);

                _tweener_Back = DOTween.To(() => _storeObjRoot.transform.GetChild(1).transform.localPosition, (r) =>
                {
                    _storeObjRoot.transform.GetChild(1).transform.localPosition = r;
                }, new Vector3(_storeObjRoot.transform.GetChild(1).transform.localPosition.x, 0, 0), this._tweenerTime);

                _tweener_ShadowHigh = DOTween.To(() => ui_Comp_GoodBtns[1]._shadowRect.transform.localPosition, (r) =>
                {
                    ui_Comp_GoodBtns[1]._shadowRect.transform.localPosition = r;
                }, new Vector3(ui_Comp_GoodBtns[1]._shadowRect.transform.localPosition.x, 0, ui_Comp_GoodBtns[1]._shadowRect.transform.localPosition.z), this._tweenerTime);
                _tweener_ShadowAlphaStart = DOTween.To(() => ui_Comp_GoodBtns[1]._shadowRect.color, (r) =>
                {
                    ui_Comp_GoodBtns[1]._shadowRect.color = r;
                }, new Color(1f, 1f, 1f, _storeShadowChangeAlphaStart), this._tweenerTime);
            }

            // 移动整个角色
            this._tweener = DOTween.To(() => _storeObjRoot.transform.localPosition, (r) =>
            {
                // The root's x is x times the step, e.g. x -2 with 300 gives -600. This matches
                // OnScrollValueChange's middle branch at the rounded value.
                _storeObjRoot.transform.localPosition = r;
            }, new Vector3(x * _candleRootMoveDis, _storeObjRoot.transform.localPosition.y, _storeObjRoot.transform.localPosition.z), this._tweenerTime);
        }

        // 滑动改变的方法
        private void OnScrollValueChange(Vector2 T)
        {
            // Outside drags, the snap and the Init tweens move the root instead.
            if (_isCanMove)
            { 
                // Near either end, e.g. with 5 items when the value is at most 0.2 or at least
                // 0.8, the root follows the content's local x instead of the scrollbar. With one
                // child, value*1 <= 1 holds for any value up to 1, so || skips the division by
                // childCount - 1.
                if (_scrollbar.value * _storeObjRoot.transform.childCount <= 1 || _scrollbar.value * _storeObjRoot.transform.childCount / (_storeObjRoot.transform.childCount - 1) >= 1)
                {
                    // Takes the content x minus half a viewport and minus _startPos (half of how
                    // much wider the content is than the viewport). This is counted in viewport
                    // widths and scaled by the step. E.g. width 800, 5 items, _startPos 1600 and
                    // content x 800 give (800-400-1600)/800 = -1.5, and with a step of 300 an x of
                    // -450.
                    _storeObjRoot.transform.localPosition = new Vector3(((_content.transform.localPosition.x - _viewPort.sizeDelta.x / 2 - _startPos) / _viewPort.sizeDelta.x) * _candleRootMoveDis, _storeObjRoot.transform.localPosition.y, _storeObjRoot.transform.localPosition.z);
                }
                else // 原来的
                {
                    // Linear mapping: value 0.25 with 5 items and a step of 300 gives -300.
                    _storeObjRoot.transform.localPosition = new Vector3(-_scrollbar.value * (_storeObjRoot.transform.childCount - 1) * _candleRootMoveDis, _storeObjRoot.transform.localPosition.y, _storeObjRoot.transform.localPosition.z);
                }


                // 更新背景
                UpdateChoice(_scrollbar.value, _storeObjRoot);
            }
        }

        // 这样重写
        private void UpdateChoice(float x, GameObject parent)
        {
            // Finds the nearest index num and the neighbour numc on the side where the scroll
            // position lies. Each of the two gets a pose weighted by 1 - |index - numf|, so the
            // two weights add up to 1.
            int numc;
            float numf;
            if (parent.transform.childCount != 1)
            {
                numf = x * (parent.transform.childCount - 1);
            }
            else
            {
                numf = 0;
            }
            int num = Convert.ToInt32(numf);
            // +1 when the position is at or past num, -1 when it is before num: numf 2.3 gives num
            // 2 and neighbour 3, and numf 2.7 gives num 3 and neighbour 2.
            int nums = (numf - num >= 0) ? 1 : -1;
            if (Mathf.Abs(numf - num) > 1 / parent.transform.childCount / 2)
            {
                numc = num + nums;
            }
            else
            {
                numc = num + nums;
            }

            //在选中物体两侧的物体动画
            float scaleX = 1f + _candleChangeScaleX * (1 - Math.Abs(num - numf));
            // For numf 2.3, num has weight 0.7 and numc has 0.3, so with _candleChangeScaleX 0.2
            // the scales are 1.14 and 1.06.
            float scaleX_ = 1f + _candleChangeScaleX * (1 - Math.Abs(numc - numf));
            float scaleY = 1f + _candleChangeScaleY * (1 - Math.Abs(num - numf));
            float scaleY_ = 1f + _candleChangeScaleY * (1 - Math.Abs(numc - numf));
            float posY =_candleChangePosY * (1 - Math.Abs(num - numf));
            float topScale = 1f + _storeTopChangeScale * (1 - Math.Abs(num - numf));
            float topPosY = _storeTopChangePosY * (1 - Math.Abs(num - numf));
            float shadowPosY = _storeShadowChangePosY * (1 - Math.Abs(num - numf));
            float posY_ = _candleChangePosY * (1 - Math.Abs(numc - numf));
            float topScale_ = 1f + _storeTopChangeScale * (1 - Math.Abs(numc - numf));
            float topPosY_ = _storeTopChangePosY * (1 - Math.Abs(numc - numf));
            float shadowPosY_ = _storeShadowChangePosY * (1 - Math.Abs(numc - numf));

            // Keeps num a valid child index.
            if (num == parent.transform.childCount)
            {
                num--;
            }

            // Past the last item the neighbour is taken on the other side, so the last item is
            // still updated.
            if (numc == parent.transform.childCount)
            {
                // E.g. with 5 items at value 1: numf is 4, num is 4 and numc 5 becomes 3. Its
                // weight was computed as 1 - |5 - 4| = 0, so child 3 gets scale 1 and height 0.
                numc = num - 1;
            }

            // Every child is written on each call: the two weighted ones, and all others reset to
            // scale 1 and height 0. This clears poses left by earlier frames.
            for (int i = 0; i < parent.transform.childCount; i++)
            {
                // When num itself was clamped back onto the last item, the neighbour can equal
                // it. In that case no child is updated on this call.
                if (numc != num)
                {
                    if (i == num)
                    {
                        // The child's z is set to 0 here, not to _candleChangePosZ.
                        parent.transform.GetChild(i).localScale = new Vector3(scaleX, scaleY, 1);
                        parent.transform.GetChild(i).localPosition = new Vector3(parent.transform.GetChild(i).localPosition.x, posY, 0);

                        ui_Comp_GoodBtns[i]._topRect.transform.localScale = new Vector3(topScale, topScale, 1);
                        ui_Comp_GoodBtns[i]._topRect.transform.localPosition = new Vector3(ui_Comp_GoodBtns[i]._topRect.transform.localPosition.x, topPosY, 0);

                        ui_Comp_GoodBtns[i]._shadowRect.transform.localPosition = new Vector3(ui_Comp_GoodBtns[i]._shadowRect.transform.localPosition.x, shadowPosY, 0);
                        // While dragging, the nearest item becomes the choice.
                        this._choiceCandle = parent.transform.GetChild(i).gameObject;
                    }
                    else if (i == numc)
                    {
                        parent.transform.GetChild(i).localScale = new Vector3(scaleX_, scaleY_, 1);
                        parent.transform.GetChild(i).localPosition = new Vector3(parent.transform.GetChild(i).localPosition.x, posY_, 0);

                        ui_Comp_GoodBtns[i]._topRect.transform.localScale = new Vector3(topScale_, topScale_, 1);
                        ui_Comp_GoodBtns[i]._topRect.transform.localPosition = new Vector3(ui_Comp_GoodBtns[i]._topRect.transform.localPosition.x, topPosY_, 0);

                        ui_Comp_GoodBtns[i]._shadowRect.transform.localPosition = new Vector3(ui_Comp_GoodBtns[i]._shadowRect.transform.localPosition.x, shadowPosY_, 0);
                    }
                    else
                    {
                        parent.transform.GetChild(i).localScale = new Vector3(1, 1, 1);
                        parent.transform.GetChild(i).localPosition = new Vector3(parent.transform.GetChild(i).localPosition.x, 0, 0);

                        ui_Comp_GoodBtns[i]._topRect.transform.localScale = new Vector3(1, 1, 1);
                        ui_Comp_GoodBtns[i]._topRect.transform.localPosition = new Vector3(ui_Comp_GoodBtns[i]._topRect.transform.localPosition.x, 0, 0);

                        ui_Comp_GoodBtns[i]._shadowRect.transform.localPosition = new Vector3(ui_Comp_GoodBtns[i]._shadowRect.transform.localPosition.x, 0, 0);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 离开蜡烛图鉴
        /// </summary>
        /// <param name="OnFinished"></param>
        public void LeaveCandleBook(System.Action OnFinished = null)
        {
            // Afterwards, scroll changes no longer move the root; Awake is the only place here
            // that adds the listener.
            _scrollRect.onValueChanged.RemoveAllListeners();
            StopAllAni();
            if (_tweener_EnterScene != null)
            {
                _tweener_EnterScene.Kill();
            }
            if (OnFinished != null)
            {
                // The callback runs at once, without waiting for any animation.
                OnFinished();
            }
        }
    }
}
