/*
 * Drives the candle book screen, where the player browses candle types, picks an owned candle to
 * play with, and spends gold on a random unlock. onInit registers the screen globally, slides the
 * bars in, builds the model row for the saved candle's type, and reads the list of still-locked
 * candles. UpdateCandle rebuilds the row of 3D candle models under the scene's candle root and
 * hands them to the scroll control, which owns the current choice. The random unlock runs as a
 * coroutine that flickers placeholder models, unlocks one locked candle and shows it. Each exit
 * path tears down the models, hides the book scene and hands control to the battle scene.
 */
using CommonCode;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class Ui_CandleBook : Ui_Generic
    {
        /// <summary>
        /// Horizontal spacing between neighbouring candle models; candle i sits at local x = i *
        /// _candleDis.
        /// </summary>
        [SerializeField]
        private float _candleDis = 2.0f;
        /// <summary>
        /// Local y given to the selected candle so it stands out from the row, which sits at y = 0.
        /// </summary>
        [SerializeField]
        private float _candleChangePosY = 4.0f;
        /// <summary>
        /// Local z given to the selected candle; the rest of the row sits at z = 0.
        /// </summary>
        [SerializeField]
        private float _candleChangePosZ = -4.0f;
        /// <summary>
        /// Extra scale for the selected candle: it is scaled to 1 + this value, so the default 0.5
        /// gives 1.5 while the others stay at 1.
        /// </summary>
        [SerializeField]
        private float _candleChangeScale = 0.5f;

        /// <summary>
        /// Indexed in step with Vals.Inst.getCandleBookTypes(): entry i shows the name of type i.
        /// </summary>
        [SerializeField]
        private Text[] _candleTypeNames;
        /// <summary>
        /// Indexed in step with the candle book types; entry i shows "unlocked/total" for type i.
        /// </summary>
        [SerializeField]
        private Text[] _candleUnLockNums;
        /// <summary>
        /// One button per candle book type, in the same order; used to show or hide each type's new
        /// marker.
        /// </summary>
        [SerializeField]
        private Ui_Comp_Btn[] _candleTopBtns;
        [SerializeField]
        private RectTransform _candleScroll;
        /// <summary>
        /// Root transform in the book scene that the candle models are parented to; taken from the
        /// scene in InitEnterAni and UpdateCandle, not serialized.
        /// </summary>
        private Transform _candleScrollRoot;

        [SerializeField]
        private UI_Comp_ScrollRect _topBtnScroll;

        [SerializeField]
        private Ui_Comp_Btn _randomUnlockBtn;
        [SerializeField]
        private Text _randomUnlockGoldText;

        /// <summary>
        /// Top bar; the enter animation and every exit park it at local y = 500 and slide it back
        /// to 0.
        /// </summary>
        [SerializeField]
        private RectTransform _topAni;
        /// <summary>
        /// Bottom bar, mirrored at local y = -500; the end of its slide-in lowers the global input
        /// mask.
        /// </summary>
        [SerializeField]
        private RectTransform _bottomAni;
        /// <summary>
        /// Center piece taken from the book scene; slides in on first entry and is hidden while a
        /// won candle is shown.
        /// </summary>
        private Transform _centerAni;

        /// <summary>
        /// Panel shown after a random unlock, hidden again on init and when returning from it.
        /// </summary>
        [SerializeField]
        private RectTransform _randomEndRect;
        /// <summary>
        /// Scene transform that holds the random unlock display: the flickering placeholders and,
        /// later, the won candle.
        /// </summary>
        private Transform _randomCandle;
        /// <summary>
        /// Models of the type currently shown, in the same order as their config list and as their
        /// children under _candleScrollRoot.
        /// </summary>
        private List<Game_CandleSample> _candleModels = new List<Game_CandleSample>();
        /// <summary>
        /// Every candle the save does not own yet, across all types; filled by
        /// UpdateCandlesUnlockStateList and shrunk by one on each random unlock.
        /// </summary>
        private List<CandleState> _candleStateList;

        /// <summary>
        /// Type tag of the page now shown; a top button press for the same tag does nothing.
        /// </summary>
        private string _currentTag;
        /// <summary>
        /// Every handler that checks this returns at once unless it is None.
        /// </summary>
        public ControlState _controlState = ControlState.None;
        private float _enterAniTime = 0.3f;
        private UI_Comp_ScrollControl _candlesScrollControl;

        /// <summary>
        /// Last shake tween of the unlock button, kept so a new press can stop it before starting
        /// another.
        /// </summary>
        Tweener _shakeAni;

        [SerializeField]
        private GameObject _btnAdObj;
        [SerializeField]
        private GameObject _btnAdCherryObj;

        /// <summary>
        /// Order matters: InitEnterAni fetches the candle root used by the later steps, and
        /// UpdateCandlesUnlockStateList must run before InitUnlockBtnState, which reads the locked
        /// list's count.
        /// </summary>
        protected override void onInit()
        {
            base.onInit();
            _candlesScrollControl = _candleScroll.GetComponent<UI_Comp_ScrollControl>();

            // Publishes this screen through Glb so other code can reach it.
            Glb<Ui_CandleBook>.Inst = this;
            // Blocks input until the bottom bar finishes sliding in, where InitEnterAni lowers the
            // mask again.
            Ui_GlbMask.to(true);
            InitEnterAni();
            InitSelectCandle();
            InitCandleScroll();
            InitRandomCandle();
            UpdateCandlesUnlockStateList();
            InitUnlockBtnState();

            // Fills the "unlocked/total" labels and clears every new marker on the type buttons.
            UpdateTopBtnText();
            UpdateTopBtnNewShow();
        }

        private void Start()
        {
            // Turns on the sound manager's filter for as long as the book is open; OnDestroy turns
            // it off.
            Ex_SndMgr_Filter.setFilterEnable(SndMgr.Inst, true);

            // The ad button is shown only when canAdStore reports that an ad reward is available.
            if (UnityAndroid.Inst.canAdStore())
            {
                Ex_GameObject.to(_btnAdObj, true);
            }
            else
            {
                Ex_GameObject.to(_btnAdObj, false);
            }
        }

        private void OnDestroy()
        {
            // Checks hasInst first, so the filter call is skipped when no sound manager instance
            // is registered.
            if(Glb<SndMgr>.hasInst)
            Ex_SndMgr_Filter.setFilterEnable(SndMgr.Inst, false);
        }
        /// <summary>
        /// Places the center piece and candle root and slides the top and bottom bars in. On first
        /// entry the center piece starts at x = -5 and moves to x = 0 over twice _enterAniTime (0.6
        /// s with the default); when returning from a random unlock it is placed at x = 0 directly
        /// and the candle root is pushed to local x = 10000.
        /// </summary>
        private void InitEnterAni(bool isReturnBack = false)
        {
            var s = Glb<Game_Scene_CandleBook>.Inst;
            _centerAni = s._centerAni;
            _centerAni.gameObject.SetActive(true);
            _candleScrollRoot = s.getScenePos(Game_Scene._candleRoot);
            if (isReturnBack)
            {
                _centerAni.position = new Vector3(0, _centerAni.position.y, _centerAni.position.z);
                _candleScrollRoot.localPosition = new Vector3(10000.0f,_candleScrollRoot.position.y, _candleScrollRoot.position.z);
            }
            else
            {
                _centerAni.position = new Vector3(-5, _centerAni.position.y, _centerAni.position.z);
                _candleScrollRoot.localPosition = new Vector3(0, _candleScrollRoot.position.y, _candleScrollRoot.position.z);
                // The getter and setter tween the center piece's position straight to x = 0,
                // keeping its y and z.
                DOTween.To(() =>
                {
                    return _centerAni.position;
                }, r =>
                {
                    _centerAni.position = r;
                }, new Vector3(0, _centerAni.position.y, _centerAni.position.z), _enterAniTime*2).SetEase(Ease.OutBack);
            }
                
            
            // Bars start 500 units above and below their resting place, then both slide to y = 0
            // over _enterAniTime (0.3 s).
            _topAni.localPosition = new Vector3(0, 500, 0);
            _bottomAni.localPosition = new Vector3(0, -500, 0);
            {
                _topAni.DOLocalMoveY(0, _enterAniTime).SetEase(Ease.OutBack);
                _bottomAni.DOLocalMoveY(0, _enterAniTime).SetEase(Ease.OutBack).OnComplete(
                    ()=>{
                        // Lowers the input mask raised in onInit, ui_btnRandomBack or the unlock
                        // press once the slide-in ends.
                        Ui_GlbMask.to(false);
                    }
                    );
            }
                
        }

        /// <summary>
        /// Recolours the random unlock button: one colour pair when the player has under 250 gold
        /// or nothing is left to unlock, another otherwise. The button stays clickable in both
        /// cases, so ui_btnUnlock does its own checks. Each channel is given on a 0–255 scale and
        /// divided by 255 for Unity's 0–1 Color range.
        /// </summary>
        private void InitUnlockBtnState()
        {
            if (Game_SaveLoad.sGold < 250 || _candleStateList.Count == 0)
            {
                var col1 = new float[] { 91, 87, 86 };
                var col2 = new float[] { 126, 122, 121 };

                _randomUnlockBtn.SetCanClick(true, new Color(col1[0] / 255, col1[1] / 255, col1[2] / 255),
                                            new Color(col2[0] / 255, col2[1] / 255, col2[2] / 255));
            }
            else
            {
                var col1 = new float[] { 172, 7, 96 };
                var col2 = new float[] { 225, 31, 114 };

                _randomUnlockBtn.SetCanClick(true, new Color(col1[0] / 255, col1[1] / 255, col1[2] / 255),
                                            new Color(col2[0] / 255, col2[1] / 255, col2[2] / 255));
            }

        }

        /// <summary>
        /// Builds the page for the saved candle. An empty or null selection falls back to the first
        /// candle of the first type; then each type's config is searched for the saved name, and on
        /// a match that type's row is built with the match selected and the top button strip is
        /// scrolled to the type's index.
        /// </summary>
        private void InitSelectCandle()
        {
            var types = Vals.Inst.getCandleBookTypes();
            if (Game_SaveLoad.sSelectCandle == string.Empty || Game_SaveLoad.sSelectCandle == null)
            {
                Game_SaveLoad.sSelectCandle = Vals.Inst.getCandles(types[0])[0]._candle.rResName;
            }
            for (int i = 0; i < types.Length; i++)
            {
                for (int j = 0; j < Vals.Inst.getCandles(types[i]).Count; j++)
                {
                    if (Vals.Inst.getCandles(types[i])[j]._candle.rResName == Game_SaveLoad.sSelectCandle)
                    {
                        UpdateCandle(types[i], j);
                        _topBtnScroll.MoveValue(i, 0.04f);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the inspector layout values to the scroll control so its dragging uses the same
        /// spacing and selected-candle offsets as UpdateCandle.
        /// </summary>
        private void InitCandleScroll()
        {
            _candlesScrollControl._candleObjRoot = _candleScrollRoot.gameObject;
            _candlesScrollControl._candleRootMoveDis = _candleDis;
            _candlesScrollControl._candleChangePosY = _candleChangePosY;
            _candlesScrollControl._candleChangePosZ = _candleChangePosZ;
            _candlesScrollControl._candleChangeScale = _candleChangeScale;
        }

        /// <summary>
        /// Placeholder models of the random unlock display, one slot per entry in
        /// Vals.Inst._game._randomCandle.
        /// </summary>
        Transform[] _randomCandleList;
        /// <summary>
        /// Brightness given to locked candles and to the placeholders; owned candles use 1.0.
        /// </summary>
        private const float _candleDisableBright = 0.3f;
        private string _randomCandleName;

        /// <summary>
        /// Prepares the random unlock display hidden. Existing children of the display are reused
        /// as placeholders; when it has none, one model per config entry is instantiated at its
        /// origin. Every placeholder is then dimmed, loses its particles and is hidden, so the
        /// flicker in IRandomCandle starts from nothing shown.
        /// </summary>
        private void InitRandomCandle()
        {
            Ex_GameObject.to(_randomEndRect.gameObject, false);
            _randomCandle = Glb<Game_Scene_CandleBook>.Inst._randomCandlePos;
            _randomCandle.gameObject.SetActive(false);

            _randomCandleList = new Transform[Vals.Inst._game._randomCandle.Length];
            if(_randomCandle.childCount>0)
            {
                for (int i = 0; i < _randomCandle.childCount; i++)
                {
                    _randomCandleList[i] = _randomCandle.GetChild(i);
                }
            }
            else
            {
                for (int i = 0; i < Vals.Inst._game._randomCandle.Length; i++)
                {
                    var _candle = Vals.Inst._game._randomCandle[i].loaded;
                   var candle = GameObject.Instantiate(_candle, Vector3.zero, Quaternion.identity);
                    candle.name = _candle.name;
                    candle.transform.SetParent(_randomCandle);
                    candle.transform.localPosition = Vector3.zero;
                    _randomCandleList[i] = candle.transform;
                }
            }
            
            foreach(var c in _randomCandleList)
            {
                c.GetComponent<Game_CandleSample>().setBright(_candleDisableBright);
                c.GetComponent<Game_CandleSample>().setParShow(false);
                Ex_GameObject.to(c.gameObject, false);
            }
                
        }

        /// <summary>
        /// Destroys this UI first; the camera callback only reaches scene objects through Glb, then
        /// hides the book scene, shows the battle scene, loads its objects and starts the battle
        /// camera.
        /// </summary>
        public void ui_btnBattle()
        {
            Ex_GameObject.safeDestroy(this.gameObject);
            Glb<Game_Scene_CandleBook>.Inst.exitCam(1.0f, () =>
           {
                Ex_GameObject.to(Glb<Game_Scene_CandleBook>.Inst.gameObject, false);
               Glb<Game_Scene_Battle>.Inst.show();
                Game_Level.loadObjsAndScene();
                Glb<Game_Scene_Battle>.Inst.enterCam(2);
               }, null);
          
        }

        /// <summary>
        /// Leaves the book for the title screen. Dragging and the leave animations stop and the
        /// bars are parked off screen at once; after the 0.2 s camera exit the models are
        /// destroyed, the battle scene is shown and loaded, and a title UI is created with
        /// init(false). This UI destroys itself and lowers the mask only when the battle camera has
        /// moved from _backFromPos to _backToPos.
        /// </summary>
        public void ui_btnBack()
        {
            if (_controlState != Game.ControlState.None)
            {
                return;
            }
            // Locks the "btn lock" key for 1 second.
            CommonCode.Ex.isLocked("btn lock", 1);
            _candlesScrollControl._isCanDrag = false;
            _candlesScrollControl.LeaveCandleBook();
            _topBtnScroll.LeaveCandleBook();
            _topAni.localPosition = new Vector3(0, 500, 0);
            _bottomAni.localPosition = new Vector3(0, -500, 0);
            Ui_GlbMask.to(true);
            Glb<Game_Scene_CandleBook>.Inst.exitCam(0.2f, () =>
            {
                foreach (var c in _candleModels)
                {
                    GameObject.Destroy(c.gameObject);
                }
                _candleModels.Clear();

                _candleScrollRoot.position = new Vector3(0, _candleScrollRoot.position.y, _candleScrollRoot.position.z);
                Ex_GameObject.to(Glb<Game_Scene_CandleBook>.Inst.gameObject, false);
                Glb<Game_Scene_Battle>.Inst.show();
                Game_Level.loadObjsAndScene();
                Transform[] _poses = new Transform[2];
                _poses[0] = Glb<Game_Scene_CandleBook>.Inst._backFromPos;
                _poses[1] = Glb<Game_Scene_CandleBook>.Inst._backToPos;

                var titleUi = CommonCode.Glb.glbInst(Vals.Inst._ui._uiTitle.loaded).GetComponent<Ui_Generic>();
                titleUi.init(new object[] { false });

                Glb<Game_Scene_Battle>.Inst.enterCam(0.1f, () =>
            {
                Ex_GameObject.safeDestroy(this.gameObject);
                Ui_GlbMask.to(false);
                    
            },
                _poses
                );
            }, null);
          
        }

        /// <summary>
        /// The tag comes as "&lt;type&gt;_&lt;index&gt;": "Foo_2" splits into tag "Foo" and index
        /// 2, which scrolls the top strip to button 2. Pressing the type already shown does
        /// nothing; another type rebuilds the row with its first candle selected.
        /// </summary>
        public void ui_btnTopScroll(string tag)
        {
            if (_controlState != Game.ControlState.None)
            {
                return;
            }
            var _tags = tag.Split('_');
            string _tag = _tags[0];
            int _index = int.Parse(_tags[1]);
            if (_currentTag==_tag)
            {
                return;
            }
           
            _topBtnScroll.MoveValue(_index,_candleDisableBright);
            _currentTag = _tag;
            UpdateCandle(_tag);
            _candlesScrollControl.Init(0.1f);
        }

        /// <summary>
        /// Random unlock press. Nothing happens while another action runs or when no candle is left
        /// locked. With under 250 gold the pressed rect shakes and a gold warning shows; otherwise
        /// 250 gold is taken, saved, the money display refreshed and IRandomCandle started.
        /// </summary>
        public void ui_btnUnlock(RectTransform shakeRect)
        {
            if (_controlState != Game.ControlState.None)
            {
                return;
            }

            if(_candleStateList.Count==0)
            {
                CommonCode.Ex.log("no candle is lock");
                return;
            }
            var _gold = Game_SaveLoad.sGold;

            if(_gold<250)
            {
                // Stops a shake still running and puts the rect back to its origin, so repeated
                // presses do not leave it offset.
                if(_shakeAni!=null)
                {
                    _shakeAni.Kill();
                    shakeRect.localPosition = new Vector3(0,0,0);
                }
                 // A 0.1 s shake of up to 30 units along x with vibrato 1, randomness 90 and fade
                 // out, repeated 4 times.
                 _shakeAni = shakeRect.DOShakePosition(0.1f, new Vector3(-30, 0, 0), 1, 90, false, true).SetLoops(4);
                Ui_Misc.Inst.GoldWarn();
                return;
            }
            // The mask raised here stays up until IRandomCandle's one-second flicker ends.
            Ui_GlbMask.to(true);
            _gold -= 250;
            Game_SaveLoad.sGold =_gold;
            Ui_Misc.Inst.refresh(false);
            StartCoroutine(IRandomCandle());
        }

        /// <summary>
        /// Plays the random unlock. The bars hide, the row is destroyed and replaced by the random
        /// display, and the main camera moves to _toRandomCamPos. Placeholders flicker for one
        /// second; then one locked candle is picked at random, unlocked in the save, instantiated
        /// bright and dancing with an unlock effect, made the selected candle, and removed from
        /// _candleStateList. ui_btnUnlock has already checked that the list is not empty.
        /// </summary>
        IEnumerator IRandomCandle()
        {
            _topAni.localPosition = new Vector3(0, 500, 0);
            _bottomAni.localPosition = new Vector3(0, -500, 0);

            _randomCandle.gameObject.SetActive(true);
            _candleScrollRoot.gameObject.SetActive(false);
            _candlesScrollControl._isCanDrag = false;
            foreach (var c in _candleModels)
            {
                GameObject.Destroy(c.gameObject);
            }
            _candleModels.Clear();
            var mainCamTrans = Camera.main.transform;
            var mainCamTransTween = mainCamTrans.DOLocalMove(Glb<Game_Scene_CandleBook>.Inst._toRandomCamPos.position, 0.5f).SetEase(Ease.InCubic);


            _randomCandle.gameObject.SetActive(true);
            int cfgIndex = 0;
            int frameCount = 0;
            // The tween's value is ignored: with a 36000 s duration its setter acts as a
            // per-update callback until it is killed. frameCount makes a switch every fourth
            // update: the current placeholder is hidden, the next shown, wrapping after the last,
            // with a sound on every second switch.
            var randAwardTween = DOTween.To(() => { return 0; }, (val) => {
                if (frameCount > 0)
                {
                    frameCount--;
                }
                else
                {
                    Ex_GameObject.to(_randomCandleList[cfgIndex].gameObject, false);
                    frameCount = 3;
                    cfgIndex++;
                    if (cfgIndex%2==0)
                    {
                        Ex.play(Vals.Inst._snd._snd_gift_switch.loaded);
                    }
                    if (cfgIndex> _randomCandleList.Length-1)
                    {
                        cfgIndex = 0;
                    }
                    Ex_GameObject.to(_randomCandleList[cfgIndex].gameObject, true);
                }

            }, 1f, 36000).SetEase(Ease.InCubic);
            // Flicker length. Both tweens are killed after it and the last placeholder shown is
            // hidden.
            yield return new WaitForSeconds(1.0f);
            Ui_GlbMask.to(false);
            Ex_GameObject.to(_randomCandleList[cfgIndex].gameObject, false);
            randAwardTween.Kill();
            mainCamTransTween.Kill();
            // Range on ints excludes the upper bound, so _ran is a valid index: with 5 locked
            // candles it is 0 to 4.
            var _ran = UnityEngine.Random.Range(0, _candleStateList.Count);
            Game_SaveLoad.unlockCandle(_candleStateList[_ran]._name);
            Ex_GameObject.to(_randomEndRect.gameObject, true);
            
            var scene = Glb<Game_Scene_CandleBook>.Inst;
            _centerAni = scene._centerAni;
            _centerAni.gameObject.SetActive(false);
            var candleTypes = Vals.Inst.getCandleBookTypes();
            // The config is searched by name for the won candle; _isBreak ends the outer loop once
            // it is found.
            bool _isBreak = false;
            for (int i = 0; i < candleTypes.Length; i++)
            {
                if(_isBreak)
                {
                    break;
                }
                for (int j = 0; j < Vals.Inst.getCandles(candleTypes[i]).Count; j++)
                {
                    if (Vals.Inst.getCandles(candleTypes[i])[j]._candle.rResName == _candleStateList[_ran]._name)
                    {
                        var candleCfg = Vals.Inst.getCandles(candleTypes[i]);
                        var _candle = candleCfg[j]._candle.loaded;
                        var candle = GameObject.Instantiate(_candle, Vector3.zero, Quaternion.identity);
                        candle.name = _candle.name;
                        _randomCandleName = candle.name;

                        // Parented under the random display, so ReturnBackStart and
                        // ui_btnRandomPlay remove it along with the placeholders.
                        candle.transform.SetParent(_randomCandle.transform);
                        candle.GetComponent<Game_CandleSample>().setBright(1.0f);
                        candle.GetComponent<Game_CandleSample>().setParShow(true);
                        candle.transform.localPosition = Vector3.zero;
                        candle.GetComponent<Game_CandleSample>().playAni(Const._ani_candle_dance);
                        var _fx = Vals.Inst._fx._candleUnlock;
                        var _fxObj = GameObject.Instantiate(_fx.loaded, candle.transform);

                        Ex.play(Vals.Inst._snd._snd_gift_open.loaded);
                        // Lifts the unlock effect 0.5 units above the candle's origin.
                        _fxObj.transform.localPosition = new Vector3(0,0.5f,0);
                        // The won candle becomes the saved selection, so InitSelectCandle reopens
                        // the row on its type with it selected.
                        Game_SaveLoad.sSelectCandle = _randomCandleName;

                        // Removing it keeps the list in step with the save, so InitUnlockBtnState
                        // and the next draw only see candles still locked.
                        _candleStateList.RemoveAt(_ran);
                        _isBreak = true;
                        break;
                    }
                }
            }

        }

        /// <summary>
        /// Leaves the won candle view back to the book: locks "btn lock" for 1 second, raises the
        /// mask and hides the display and end panel before ReturnBackStart rebuilds the page.
        /// </summary>
        public void ui_btnRandomBack()
        {
            CommonCode.Ex.isLocked("btn lock", 1);
            Ui_GlbMask.to(true);
            _randomCandle.gameObject.SetActive(false);
            Ex_GameObject.to(_randomEndRect.gameObject, false);
            ReturnBackStart();
        }

        /// <summary>
        /// Clears the random display, which holds the placeholders and the won candle, going from
        /// the last child down so indices stay valid while removing, and turns the row and dragging
        /// back on. After the camera's 0.5 s move to _randomBackCamPos the page is rebuilt with the
        /// return variant of the enter animation, whose bar slide-in lowers the mask.
        /// </summary>
        private void ReturnBackStart()
        {
            for(int i = _randomCandle.childCount-1;i>=0;i--)
            {
                Ex_GameObject.safeDestroy(_randomCandle.GetChild(i).gameObject);
            }
            _randomCandle.gameObject.SetActive(false);
            _candleScrollRoot.gameObject.SetActive(true);
            _candlesScrollControl._isCanDrag = true;
             var mainCamTrans = Camera.main.transform;
            mainCamTrans.DOLocalMove(Glb<Game_Scene_CandleBook>.Inst._randomBackCamPos.position, 0.5f).SetEase(Ease.InCubic).
                OnComplete(()=>
                {
                    InitEnterAni(true);
                    InitSelectCandle();
                    InitUnlockBtnState();
                    InitRandomCandle();
                    UpdateTopBtnText();
                });
        }

        /// <summary>
        /// Plays the current level straight from the won candle view, which already saved the won
        /// candle as the selection. Nothing happens without current level data; otherwise the
        /// display is cleared, the leave animations run, the book scene is hidden, this UI
        /// destroyed and the level started.
        /// </summary>
        public void ui_btnRandomPlay()
        {
            var _levelData = Game_Level._currentLevelData;
            if (_levelData == null)
            {
                return;
            }

            for (int i = _randomCandle.childCount - 1; i >= 0; i--)
            {
                Ex_GameObject.safeDestroy(_randomCandle.GetChild(i).gameObject);
            }
            _candlesScrollControl.LeaveCandleBook();
            _topBtnScroll.LeaveCandleBook();
            _randomCandle.gameObject.SetActive(false);
            _candleScrollRoot.gameObject.SetActive(true);

            _randomCandle.localPosition = Vector3.zero ;
            _topAni.localPosition = new Vector3(0, 500, 0);
            _bottomAni.localPosition = new Vector3(0, -500, 0);

            _candleScrollRoot.position = new Vector3(0, _candleScrollRoot.position.y, _candleScrollRoot.position.z);
            Ex_GameObject.to(Glb<Game_Scene_CandleBook>.Inst.gameObject, false);
            Ex_GameObject.safeDestroy(this.gameObject);
            Glb<Game_Scene_Battle>.Inst.show();
            Game_Level.loadObjsAndScene();
            Game_Level.change(Game_Level._currentLevelData) ;
        }

        /// <summary>
        /// Ad reward button, ignored while another action runs or while the "click" lock reports
        /// locked.
        /// </summary>
        public void ui_btnAd()
        {
            if (_controlState != ControlState.None) return;
            if (CommonCode.Ex.isLocked("click", 0.2f))return;

            if (UnityAndroid.Inst.canAdStore())
            {
                // sAdStore counts down per use; when it drops below 1, the current time in ticks
                // is saved and the count goes back to 3. The button is then shown only if
                // canAdStore still allows it.
                Game_SaveLoad.sAdStore--;

                if (Game_SaveLoad.sAdStore < 1)
                {
                    Game_SaveLoad.sLastAdStoreTime = DateTime.Now.Ticks.ToString();
                    Game_SaveLoad.sAdStore = 3;
                }
                Ex_GameObject.to(_btnAdObj, UnityAndroid.Inst.canAdStore());
                
                UnityAndroid.Inst.showAdReward(() =>
                {
                    // On the first callback the reward runs through Ui_Misc with cherry 50,
                    // starting from the ad button's cherry object; InitUnlockBtnState is passed to
                    // it so the unlock button colours can follow the new gold. The button is
                    // hidden on either callback.
                    Ui_Misc.Inst.StartIE(new getCherryData { cherry = 50, startObj = _btnAdCherryObj ,bright=2.0f },
                        InitUnlockBtnState);
                    Ex_GameObject.to(_btnAdObj, false);
                },
                ()=> {
                    Ex_GameObject.to(_btnAdObj, false);
                });
            }
        }
        /// <summary>
        /// Starts the current level with the chosen candle, but only if the save owns it; a locked
        /// choice is just logged. Requires current level data. The choice is saved, the row
        /// destroyed, the book hidden and this UI destroyed before the battle scene loads the
        /// level.
        /// </summary>
        public void ui_btnPlay()
        {
            if (_controlState != Game.ControlState.None)
            {
                return;
            }
            var _levelData = Game_Level._currentLevelData;
            if(_levelData == null)
            {
                return;
            }
            if (Game_SaveLoad.hasCandle(_candlesScrollControl._choiceCandle.name))
            {
                Game_SaveLoad.sSelectCandle = _candlesScrollControl._choiceCandle.name;
                _candlesScrollControl._isCanDrag = false;
                _candlesScrollControl.LeaveCandleBook();
                _topBtnScroll.LeaveCandleBook();
                _topAni.localPosition = new Vector3(0, 500, 0);
                _bottomAni.localPosition = new Vector3(0, -500, 0);
                foreach (var c in _candleModels)
                {
                    GameObject.Destroy(c.gameObject);
                }
                _candleModels.Clear();
                _candleScrollRoot.position = new Vector3(0, _candleScrollRoot.position.y, _candleScrollRoot.position.z);
                Ex_GameObject.to(Glb<Game_Scene_CandleBook>.Inst.gameObject, false);
                Ex_GameObject.safeDestroy(this.gameObject);
                Glb<Game_Scene_Battle>.Inst.show();
                Game_Level.loadObjsAndScene();
                Game_Level.change(Game_Level._currentLevelData);
                
            }
            else
            {
                CommonCode.Ex.log("candle islock");
            }
        
        }


        /// <summary>
        /// Rebuilds the model row for one type. num is the index to select; -1 selects the first
        /// candle. Example with the defaults and num = 2: candle 2 sits at (4, 4, -4) with scale
        /// 1.5, candles 0 and 1 at (0, 0, 0) and (2, 0, 0) with scale 1. Owned candles are bright
        /// with particles, locked ones dimmed to 0.3 without. The selected candle dances if owned
        /// and idles if not.
        /// </summary>
        private void UpdateCandle(string tag, int num = -1)
        {
            _currentTag = tag;
            int _len = Vals.Inst.getCandles(tag).Count;
            var scene = Glb<Game_Scene_CandleBook>.Inst;
            _candleScrollRoot = scene.getScenePos(Game_Scene._candleRoot);
            

            if(_candleModels.Count>0)
            {
                for(int i = _candleModels.Count-1;i>=0;i--)
                {
                    // DestroyImmediate removes the old models now; a deferred destroy would leave
                    // them under the root, and the GetChild(0) and GetChild(num) calls below would
                    // pick an old model.
                    GameObject.DestroyImmediate(_candleModels[i].gameObject);
                    _candleModels.RemoveAt(i);
                }
            }

           

            for (int i = 0; i < _len; i++)
            {
                var candleCfg = Vals.Inst.getCandles(tag);
                var _candle = candleCfg[i]._candle.loaded;
                var candle = GameObject.Instantiate(_candle, Vector3.zero, Quaternion.identity);
                candle.name = _candle.name;
                candle.transform.parent = _candleScrollRoot;
                if (num == -1)
                {
                    if (i==0)
                    {
                        candle.transform.localScale = new Vector3((1 + _candleChangeScale), (1 + _candleChangeScale), (1 + _candleChangeScale));
                        candle.transform.localPosition = new Vector3(i* _candleDis,_candleChangePosY,_candleChangePosZ);
                        _candlesScrollControl._choiceCandle = _candleScrollRoot.transform.GetChild(0).gameObject;
                        if (Game_SaveLoad.hasCandle(_candlesScrollControl._choiceCandle.name))
                        {
                            _candlesScrollControl._choiceCandle.GetComponent<Game_CandleSample>().playAni(Const._ani_candle_dance);
                        }
                        else
                        {
                            _candlesScrollControl._choiceCandle.GetComponent<Game_CandleSample>().playAni(Const._ani_candle_idle);
                        }
                    }
                    else
                    {
                        candle.transform.localScale = Vector3.one;
                        candle.transform.localPosition = new Vector3(i * _candleDis, 0, 0);
                    }
                   

                }
                else
                {
                    if (i == num)
                    {
                        candle.transform.localScale = new Vector3((1 + _candleChangeScale), (1 + _candleChangeScale), (1 + _candleChangeScale));
                        candle.transform.localPosition = new Vector3(i * _candleDis, _candleChangePosY, _candleChangePosZ);
                        _candlesScrollControl._choiceCandle = _candleScrollRoot.transform.GetChild(num).gameObject;
                        if (Game_SaveLoad.hasCandle(_candlesScrollControl._choiceCandle.name))
                        {
                            _candlesScrollControl._choiceCandle.GetComponent<Game_CandleSample>().playAni(Const._ani_candle_dance);
                        }
                        else
                        {
                            _candlesScrollControl._choiceCandle.GetComponent<Game_CandleSample>().playAni(Const._ani_candle_idle);
                        }
                    }
                    else
                    {
                        candle.transform.localScale = Vector3.one;
                        candle.transform.localPosition = new Vector3(i * _candleDis,0,0);
                    }
                  
                }
                // Every model gets the same tilt of -15° about x and 8° about z.
                candle.transform.localRotation =Quaternion.Euler(-15,0,8);
                if (Game_SaveLoad.hasCandle(candle.name))
                {
                    candle.GetComponent<Game_CandleSample>().setBright(1.0f);
                    candle.GetComponent<Game_CandleSample>().setParShow(true);
                }
                else
                {
                    candle.GetComponent<Game_CandleSample>().setBright(_candleDisableBright);
                    candle.GetComponent<Game_CandleSample>().setParShow(false);
                }
                _candleModels.Add(candle.GetComponent<Game_CandleSample>());
            }

            // Hands the new root to the scroll control and has it set up with num as the starting
            // selection.
            _candlesScrollControl._candleObjRoot = _candleScrollRoot.gameObject;
            _candlesScrollControl.Init(0.1f, num);
        }

        /// <summary>
        /// Builds _candleStateList from scratch: one entry per candle of every type the save does
        /// not own, keeping its resource name and type tag. The random unlock draws from it, and an
        /// empty list means everything is unlocked.
        /// </summary>
        private void UpdateCandlesUnlockStateList()
        {
            _candleStateList = new List<CandleState>();
            var candleTypes = Vals.Inst.getCandleBookTypes();
            for (int i = 0; i < candleTypes.Length; i++)
            {
                for (int j = 0; j < Vals.Inst.getCandles(candleTypes[i]).Count; j++)
                {
                    if (!Game_SaveLoad.hasCandle(Vals.Inst.getCandles(candleTypes[i])[j]._candle.rResName))
                    {
                        var _state = new CandleState();
                        _state._name = Vals.Inst.getCandles(candleTypes[i])[j]._candle.rResName;
                        _state._tag = candleTypes[i];
                        _candleStateList.Add(_state);
                    }
                }
            }
        }

        /// <summary>
        /// Writes each type's name and unlocked count, so a type with 3 of 8 candles owned shows
        /// "3/8". Expects the label arrays to hold at least one entry per type.
        /// </summary>
        private void UpdateTopBtnText()
        {
            var types = Vals.Inst.getCandleBookTypes();
            for(int i = 0; i < types.Length;i++)
            {
                var _type = types[i];
                var cCount = Vals.Inst.getCandles(types[i]).Count;
                var cCountUnlock = 0;
                for (int j = 0; j < Vals.Inst.getCandles(types[i]).Count; j++)
                {
                    if (Game_SaveLoad.hasCandle(Vals.Inst.getCandles(types[i])[j]._candle.rResName))
                    {
                        cCountUnlock++;
                    }
                }
                _candleTypeNames[i].text = _type;
                _candleUnLockNums[i].text = cCountUnlock + "/"+ cCount;
            }
        }

        /// <summary>
        /// Without a name every type button's new marker is hidden; with a name the marker is shown
        /// on each type whose config holds that candle.
        /// </summary>
        private void UpdateTopBtnNewShow(string candleName = null)
        {
            if(candleName == null)
            {
                for (int i = 0; i < _candleTopBtns.Length; i++)
                {
                    _candleTopBtns[i].SetNewShow(false);
                }
            }
            else
            {
                for (int i = 0; i < Vals.Inst.getCandleBookTypes().Length; i++)
                {
                    for (int j = 0; j < Vals.Inst.getCandles(Vals.Inst.getCandleBookTypes()[i]).Count; j++)
                    {
                        if (Vals.Inst.getCandles(Vals.Inst.getCandleBookTypes()[i])[j]._candle.rResName == candleName)
                        {
                            _candleTopBtns[i].SetNewShow(true);
                        }
                    }
                }
            }
        }
       

        /// <summary>
        /// Refreshes brightness and particles for the model named candleName, according to its
        /// current ownership.
        /// </summary>
        private void UpdateCandleLockState(string candleName)
        {
            for (int i = 0; i < _candleModels.Count; i++)
            {
                if (_candleModels[i].gameObject.name == candleName)
                {
                    if (Game_SaveLoad.hasCandle(candleName))
                    {
                        _candleModels[i].gameObject.GetComponent<Game_CandleSample>().setBright(1.0f);
                        _candleModels[i].gameObject.GetComponent<Game_CandleSample>().setParShow(true);
                    }
                    else
                    {
                        _candleModels[i].gameObject.GetComponent<Game_CandleSample>().setBright(_candleDisableBright);
                        _candleModels[i].gameObject.GetComponent<Game_CandleSample>().setParShow(false);
                    }
                }
            }
        }
    }
}
