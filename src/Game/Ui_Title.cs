/*
 * Runs the title screen. On start it scales the title art to the screen width, lays out a sliding
 * strip of buttons, starts the entry tweens and restores the gift countdown from the saved time. A
 * tap anywhere starts the current level, plays the exit tweens and destroys the screen about a
 * second later. The shop and candle book buttons destroy it at once and switch scenes. The gift
 * timer is shared by InitGiftTime, Update and the take-gift button, which saves the next ready
 * time in seconds so the countdown survives restarts. StopAllAni runs before leaving so no tween,
 * coroutine or banner outlives the screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CommonCode;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game
{
    public class Ui_Title : Ui_Generic, IPointerDownHandler
    {
        /// <summary>
        /// The title slides from _titlePosFrom to _titlePosTo on entry and to _titlePosEnd on exit,
        /// and the hint's three positions work the same way.
        /// </summary>
        [SerializeField] RectTransform _titleRect;
        [SerializeField] Vector3 _titlePosFrom;
        [SerializeField] Vector3 _titlePosTo;
        [SerializeField] Vector3 _titlePosEnd;
        [SerializeField] RectTransform _hintStart;
        [SerializeField] Vector3 _hintPosFrom;
        [SerializeField] Vector3 _hintPosTo;
        [SerializeField] Vector3 _hintPosEnd;

        [Header ("-------")]

        [SerializeField] RectTransform _scrollBtns;
        [SerializeField] RectTransform _soundImgClose;
        [SerializeField] RectTransform _musicImgClose;

        /// <summary>
        /// Shows the remaining gift time as hh:mm:ss and is hidden while the gift is ready.
        /// </summary>
        [SerializeField] Text _cdTimeTxt;
        [SerializeField] Image _fillGiftImg;
        [SerializeField] RectTransform _giftRect;
        [SerializeField] Image _overGiftImg;
        [SerializeField] RectTransform _bottomRect;
        [SerializeField] RectTransform _bottomBtnsRect;
        Transform cherryTransList;
        [SerializeField] RectTransform _titleChildRect;
        [SerializeField] List<RectTransform> _icRectLists;
        [SerializeField] GameObject _finalWords;
        [SerializeField] GameObject _testObj;
        [SerializeField] Text _testText;

        /// <summary>
        /// Kept so StopAllAni and the button handlers can kill a running tween before starting
        /// another on the same target.
        /// </summary>
        Tweener _tweener_ScrollMove, _tweener_TopAni, _tweener_BottomAni, _tweener_GiftShake;
        /// <summary>
        /// True while the button strip sits at x 0. The settings buttons check it, so a second
        /// press in the same direction does nothing.
        /// </summary>
        bool isGoRight = true;
        /// <summary>
        /// True once the countdown has ended. _giftCDTime holds the seconds left, and Update counts
        /// it down while it is above zero.
        /// </summary>
        bool _isCanGetGift;
        float _enterAniTime = 0.2f;
        float _giftCDTime;
        /// <summary>
        /// Gift cooldown in seconds, copied from config in Start.
        /// </summary>
        int _giftRefreshTime;
        /// <summary>
        /// Setting this to true ends the shake coroutine loop.
        /// </summary>
        bool isGetGift;

        bool isTest;
        /// <summary>
        /// Set from init. When false, the title and hint are placed at their resting positions
        /// without tweening.
        /// </summary>
        bool _playTitleAni = true;

        public override void init (params object[] data)
        {
            // Reads the first init argument as a bool, true if it is absent.
            _playTitleAni = CommonCode.Ex.getVal<bool> (data, 0, true);
        }

        void Start ()
        {
            _testObj.SetActive (isTest);
            _giftRefreshTime = Config_Dalvetor.Inst._giftCdTime;

            // Scale factor against a 768-wide layout. A screen rect 1536 wide gives 2, so the
            // title child is scaled by 4 and each icon by 2.
            float ratioWidth = this.GetComponent<RectTransform> ().sizeDelta.x / 768; //16:9
            _titleChildRect.localScale = new Vector3 (2 * ratioWidth, 2 * ratioWidth, 2 * ratioWidth);

            foreach (RectTransform item in _icRectLists) {
                item.localScale = new Vector3 (1 * ratioWidth, 1 * ratioWidth, 1 * ratioWidth);
            }

            InitGiftTime ();
            InitBgmAndSndState ();

            Ui_Misc.Inst.show (
                true,//gold
                false,//level
                false,//menu button
                false,//best
                false//current
            );

            _scrollBtns.localPosition = Vector3.zero;

            // Each child is one fifth of the visible width (1365 times the aspect ratio), except
            // the second- and third-last, which get two fifths. At 1080 by 1920 that is about
            // 153.6 and 307.1 units, and the strip itself about 1535.6.
            for (int i = 0; i < _scrollBtns.childCount; i++) {
                if (i == _scrollBtns.childCount - 2 || i == _scrollBtns.childCount - 3) {
                    _scrollBtns.GetChild (i).GetComponent<RectTransform> ().sizeDelta = new Vector2 (1365f * Screen.width / Screen.height / 5 * 2, 200);
                } else {
                    _scrollBtns.GetChild (i).GetComponent<RectTransform> ().sizeDelta = new Vector2 (1365f * Screen.width / Screen.height / 5, 200);
                }
            }

            // Puts the bottom buttons at half the visible width minus one fifth, measured from the
            // centre.
            _bottomBtnsRect.localPosition = new Vector3 (1365f * Screen.width / Screen.height / 2 - 1365f * Screen.width / Screen.height / 5, -550, 0);
            _scrollBtns.sizeDelta = new Vector3 (1365f * Screen.width / Screen.height / 5 * 10, 200);

            Game_CamFx.Inst.show (eCamFxType.mistSmall, true);
            // Starts the bottom bar's slide up from -500 over _enterAniTime.
            InitEnterAni ();

            if (_playTitleAni) {
                ani_title (true);
            } else {
                _titleRect.anchoredPosition3D = _titlePosTo;
                _hintStart.anchoredPosition3D = _hintPosTo;
            }

            // Shows the banner 20 seconds after start. StopAllAni hides it again when the screen
            // is left.
            CommonCode.Ex.delayCall (this, 20f, () => UnityAndroid.Inst.showAdBanner (true));

            Data_Level level = Game_Level._currentLevelData;
            // With no current level, the start hint gives way to the closing words. A tap then
            // does the same and starts nothing.
            if (level == null) {
                Ex_GameObject.to (_hintStart.gameObject, false);
                Ex_GameObject.to (_finalWords, true);
                return;
            }
        }

        void ani_title (bool isEnter)
        {
            // Entry snaps to the start positions first so the tween always plays the full
            // distance. Exit kills running tweens so two tweens don't fight over the position.
            if (isEnter) {
                _titleRect.anchoredPosition3D = _titlePosFrom;
                _titleRect.DOAnchorPos3D (_titlePosTo, 1, false).SetEase (Ease.OutQuad);

                _hintStart.anchoredPosition3D = _hintPosFrom;
                _hintStart.DOAnchorPos3D (_hintPosTo, 1).SetEase (Ease.OutQuad);
            } else {
                _titleRect.DOKill ();
                _titleRect.DOAnchorPos3D (_titlePosEnd, 1, false).SetEase (Ease.OutQuad);
                _hintStart.DOKill ();
                _hintStart.DOAnchorPos3D (_hintPosEnd, 1).SetEase (Ease.OutQuad);
            }
        }

        /// <summary>
        /// Slides the bottom bar up from 500 below its rest position.
        /// </summary>
        void InitEnterAni ()
        {
            _bottomRect.localPosition = new Vector3 (0, -500, 0);
            _tweener_BottomAni = _bottomRect.DOLocalMoveY (0, _enterAniTime, false).SetEase (Ease.OutBack);
        }

        void InitAniStart ()
        {
            _bottomRect.localPosition = new Vector3 (0, 0, 0);
        }

        public void OnPointerDown (PointerEventData eventData)
        {
            // Ignores taps for two seconds after one is taken, so the level cannot be started
            // twice during the exit.
            if (CommonCode.Ex.isLocked ("click", 2f)) {
                return;
            }

            Data_Level level = Game_Level._currentLevelData;
            if (level == null) {
                Ex_GameObject.to (_hintStart.gameObject, false);
                Ex_GameObject.to (_finalWords, true);
                return;
            }

            // Killing the tweens resets the bottom bar to 0 before it slides down out of view.
            StopAllAni ();

            _tweener_BottomAni = _bottomRect.DOLocalMoveY (-500, 0.1f, false).SetEase (Ease.OutBack);

            // A level reset is requested when a level is already running.
            Game_Level.change (Game_Level._currentLevelData,
                levelReset : Game_Level.rCurLevel != null
            );

            Ex.play (Vals.Inst._snd._snd_boss_zoom_in.loaded);

            ani_title (false);

            // Waits slightly longer than the one-second exit tween before destroying the screen.
            CommonCode.Ex.delayCall (1.1f, () => {
                StopAllAni ();
                Ex_GameObject.safeDestroy (gameObject);
            });
        }

        public void ui_btnShop ()
        {
            // Turns the mist off and destroys this screen at once. The battle camera then exits
            // over 0.3 s toward the store position, after which the store scene is created and its
            // camera brought in.
            Game_CamFx.Inst.show (eCamFxType.mistSmall, false);

            StopAllAni ();
            Ex_GameObject.safeDestroy (gameObject);
            Game_Scene_Battle.Inst.exitCam (0.3f, () => {
                Game_Scene_Battle.Inst.hide ();

                Game_Scene scene = Glb.glbInst (Vals.Inst._sceneStore.loaded).GetComponent<Game_Scene> ();
                Ex_GameObject.to (scene.gameObject);
                scene.enterCam (1, null, null);

            }, new[] { Game_Scene_Battle.Inst._turnToStorePos });
        }

        public void ui_btnCandleBook ()
        {
            Game_CamFx.Inst.show (eCamFxType.mistSmall, false);

            StopAllAni ();
            Ex_GameObject.safeDestroy (gameObject);
            // Same flow as the shop button, but with a 0.2 s exit, no target position and the
            // candle book scene.
            Game_Scene_Battle.Inst.exitCam (0.2f, () => {
                Game_Scene_Battle.Inst.hide ();

                Game_Scene scene = Glb.glbInst (Vals.Inst._sceneCandleBook.loaded).GetComponent<Game_Scene> ();
                Ex_GameObject.to (scene.gameObject);
                scene.enterCam (0.5f, null, null);
            }, null);
        }

        public void ui_btnRank ()
        {
            UnityAndroid.Inst.showLeaderBoard (Game_SaveLoad.sClearLevel);
        }

        public void ui_closeAd ()
        {
            if (CommonCode.Ex.isLocked ("store", 0.2f)) {
                return;
            }

            // The first product in the config list is the no-ads item, and a successful purchase
            // clears the show-ad flag.
            if (Game_SaveLoad.sIsShowAd) {
                UnityAndroid.Inst.buy (Config_Dalvetor.Inst._product_list[0], () => {
                    Game_SaveLoad.sIsShowAd = false;
                }, null);
            } else {
                CommonCode.Ex.log ("you already have the noads");
            }
        }

        public void ui_btnTakeGift (GameObject giftObj)
        {
            // Saves the next ready time as now plus the cooldown. For example, now 1,000,000 with
            // a 3600 s cooldown saves 1,003,600 and restarts the countdown from 3600. It then
            // sends 80 cherries flying from the gift button.
            if (_isCanGetGift) {
                CommonCode.Ex.log ("领取奖励成功");
                long nowTime = DateTimeToLong (DateTime.Now);
                long newTime = nowTime + _giftRefreshTime;
                Game_SaveLoad.sGiftTime = newTime.ToString ();
                _giftCDTime = newTime - nowTime;
                _fillGiftImg.fillAmount = 0;
                _isCanGetGift = false;

                ShowGiftState (_isCanGetGift);
                Ui_Misc.Inst.StartIE (
                    new getCherryData () {
                        cherry = 80, startObj = giftObj, bright = 2
                    });
            } else {
                CommonCode.Ex.log ("领取奖励失败");
            }
        }

        public void ui_btnSettings ()
        {
            // Slides the strip left by one full visible width to show the settings half.
            if (isGoRight) {
                isGoRight = false;
                if (_tweener_ScrollMove != null) {
                    _tweener_ScrollMove.Kill ();
                }
                _tweener_ScrollMove = _scrollBtns.DOLocalMoveX (-1365f * Screen.width / Screen.height, 0.3f).SetEase (Ease.OutBack); ;
            }
        }

        public void ui_btnSettingsBack ()
        {
            // Locked for a second, so repeated back presses within that time are dropped.
            if (CommonCode.Ex.isLocked ("btn click", 1f)) {
                return;
            }

            if (!isGoRight) {
                if (_tweener_ScrollMove != null) {
                    _tweener_ScrollMove.Kill ();
                }
                isGoRight = true;
                _tweener_ScrollMove = _scrollBtns.DOLocalMoveX (0, 0.3f).SetEase (Ease.OutBack); ;
            }
        }

        public void ui_btnSound ()
        {
            // Flips the saved flag, mutes to match it, then refreshes the crossed-out icon.
            Game_SaveLoad.sGameSound = !Game_SaveLoad.sGameSound;
            SndMgr.Inst.SndMute = !Game_SaveLoad.sGameSound;
            InitBgmAndSndState ();
        }

        public void ui_btnMusic ()
        {
            Game_SaveLoad.sGameBgm = !Game_SaveLoad.sGameBgm;
            SndMgr.Inst.BgmMute = !Game_SaveLoad.sGameBgm;
            InitBgmAndSndState ();
        }

        public void ui_btnTest ()
        {
            // Sets the endless level from the test field. int.Parse throws if the text is not a
            // whole number.
            Game_SaveLoad.sStayLevelIndexEndless = int.Parse (_testText.text);
        }

        /// <summary>
        /// 停止Ani
        /// </summary>
        void StopAllAni ()
        {
            // Besides killing the tweens, it puts the bottom bar back at 0, stops the gift shake
            // coroutine and hides the banner.
            if (_tweener_ScrollMove != null) {
                _tweener_ScrollMove.Kill ();
            }
            if (_tweener_TopAni != null) {
                _tweener_TopAni.Kill ();
            }
            if (_tweener_BottomAni != null) {
                _tweener_BottomAni.Kill ();
            }
            if (_tweener_GiftShake != null) {
                _tweener_GiftShake.Kill ();
            }

            _titleRect.DOKill ();
            _hintStart.DOKill ();

            this.InitAniStart ();
            this.StopAllCoroutines ();

            UnityAndroid.Inst.showAdBanner (false);
        }

        //初始化领取奖励时间
        void InitGiftTime ()
        {
            long nowTime = DateTimeToLong (DateTime.Now);
            // With no saved time, the gift is ready at once and the current time is saved.
            if (CommonCode.Ex.isNull (Game_SaveLoad.sGiftTime)) {
                Game_SaveLoad.sGiftTime = nowTime.ToString ();
                _fillGiftImg.fillAmount = 1;
                _isCanGetGift = true;
            } else {
                string getTime = Game_SaveLoad.sGiftTime;
                long oldTime = long.Parse (getTime);
                // A saved time already passed also means the gift is ready. Otherwise the
                // remaining seconds feed the countdown and the fill shows the elapsed part, so 900
                // s left of 3600 gives 0.75.
                if (oldTime <= nowTime) {
                    _fillGiftImg.fillAmount = 1;
                    _isCanGetGift = true;
                } else {
                    _giftCDTime = oldTime - nowTime;
                    _fillGiftImg.fillAmount = (_giftRefreshTime - _giftCDTime) / _giftRefreshTime;
                }
            }
            ShowGiftState (_isCanGetGift);
        }

        //显示礼包的状态
        void ShowGiftState (bool isShow)
        {
            // The countdown text shows only while waiting.
            _cdTimeTxt.gameObject.SetActive (!isShow);
            // Clearing isGetGift lets the shake loop run, and setting it ends the loop at its next
            // check. The scale is reset in case a shake was midway.
            if (isShow) {
                _overGiftImg.gameObject.SetActive (true);
                _fillGiftImg.gameObject.SetActive (false);
                isGetGift = false;
                StartCoroutine (IShakeAni ());
            } else {
                isGetGift = true;
                if (_tweener_GiftShake != null) {
                    _tweener_GiftShake.Kill ();
                }
                _giftRect.localScale = new Vector3 (1, 1, 1);
                _overGiftImg.gameObject.SetActive (false);
                _fillGiftImg.gameObject.SetActive (true);
            }
        }

        IEnumerator IShakeAni ()
        {
            while (!isGetGift) {
                // Shakes the gift for 2 seconds, then waits 3 or 4 seconds, since the integer
                // range excludes its upper bound.
                _tweener_GiftShake = _giftRect.DOShakeScale (2, 0.25f, 10, 90, true);
                int ranTime = UnityEngine.Random.Range (3, 5);
                yield return new WaitForSeconds (ranTime);
            }
        }

        //初始化音效设置的状态
        void InitBgmAndSndState ()
        {
            _soundImgClose.gameObject.SetActive (!Game_SaveLoad.sGameSound);
            _musicImgClose.gameObject.SetActive (!Game_SaveLoad.sGameBgm);
        }

        void Update ()
        {
            if (_giftCDTime > 0) {
                // Splits the remaining seconds into hours, minutes and seconds, each padded to two
                // digits, so 3725 gives 01:02:05.
                int hour = Mathf.Abs (Convert.ToInt32 (_giftCDTime)) / 3600;
                int minute = Mathf.Abs (Convert.ToInt32 (_giftCDTime - 3600 * hour)) / 60;
                int second = Mathf.Abs (Convert.ToInt32 (_giftCDTime)) % 60;
                string h = hour > 9 ? hour.ToString () : "0" + hour;
                string m = minute > 9 ? minute.ToString () : "0" + minute;
                string s = second > 9 ? second.ToString () : "0" + second;
                _cdTimeTxt.text = h + ":" + m + ":" + s;
                _fillGiftImg.fillAmount = (_giftRefreshTime - _giftCDTime) / _giftRefreshTime;

                // Counts down by frame time. On reaching zero the gift becomes ready and the shake
                // starts.
                _giftCDTime -= Time.deltaTime;
                if (_giftCDTime <= 0) {
                    _fillGiftImg.fillAmount = 1;
                    _isCanGetGift = true;
                    ShowGiftState (_isCanGetGift);
                }
            }
        }

        public static long DateTimeToLong (DateTime dateTime)
        {
            // Seconds since 1970-01-01 in the same DateTimeKind as the input, rounded to whole
            // seconds. With DateTime.Now this follows the local clock.
            DateTime date1970 = new DateTime (1970, 1, 1, 0, 0, 0, dateTime.Kind);
            return Convert.ToInt64 ((dateTime - date1970).TotalSeconds); //这个时间配置是总S数,也可以是TotalMilliseconds总毫秒数..
        }
    }
}
