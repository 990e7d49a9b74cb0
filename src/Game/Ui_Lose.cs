/*
 * Runs the defeat screen. Start fills the current and best level counters as three-digit text,
 * turns on the sound filter and mist effect, and picks one of four button layouts from the ad
 * checks. When a continue ad is on offer, a coroutine spawns seven candles at the lose scene's
 * markers and dims them one per second. After that it swaps in the title, the gold button and the
 * fail sound, then shrinks the candles away. The buttons either resume the failed run or grant
 * cherries through a rewarded ad, or restart, which goes to the high-score scene when
 * _isGetHighLevel is set.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using CommonCode;

namespace Game
{
	public class Ui_Lose : Ui_Generic
	{
        [Header("------")]
        [SerializeField] int _showBtnOnTimeLeft = 5;
        [SerializeField] RectTransform _titleFrame;
        [SerializeField] GameObject _btnAdContinue;
        [SerializeField] GameObject _btnAdGold;
        [SerializeField] GameObject _btnRestart;
        [SerializeField] Text _bestText;
        [SerializeField] Text _currentText;
        [SerializeField] GameObject _adCherryObj;


        Data_Level _failLevel;

        /// <summary>
        /// Both arrays are filled by index in coCountinue_Gold, and their length sets how many
        /// candle markers are read (_pos_candleLose + 0 to 6).
        /// </summary>
        Game_CandleSample[] _objLoseList = new Game_CandleSample[7];
        Tweener[] _colorTweenList = new Tweener[7];

        /// <summary>
        /// Everything starts hidden, and Start then turns on only what the ad state allows.
        /// </summary>
        protected override void onInit() {
            _titleFrame.gameObject.to(false);
            _btnAdContinue.to(false);
            _btnAdGold.to(false);
            _btnRestart.to(false);
        }

        public override void init(params object[] data) {
            _failLevel = data.getVal(0,(Data_Level)null);
        }

		void Start() {
            SndMgr.Inst.setFilterEnable(true);
            //变化音频
            SndMgr.Inst.changeBgm(null, false, true);

            // Zero-pads to three digits: 7 gives "007", 42 gives "042", 123 gives "123".
            if (Ui_Misc.Inst._currentOverLevels < 10) {
                _currentText.text = "00" + Ui_Misc.Inst._currentOverLevels.ToString();
            }else if (Ui_Misc.Inst._currentOverLevels >= 10 && Ui_Misc.Inst._currentOverLevels <100) {
                _currentText.text = "0" + Ui_Misc.Inst._currentOverLevels.ToString();
            } else {
                _currentText.text = Ui_Misc.Inst._currentOverLevels.ToString();
            }
            
            if (Game_SaveLoad.sHighLevel < 10) {
                _bestText.text = "00" + Game_SaveLoad.sHighLevel.ToString();
            }else if (Game_SaveLoad.sHighLevel >= 10 && Game_SaveLoad.sHighLevel < 100) {
                _bestText.text = "0" + Game_SaveLoad.sHighLevel.ToString();
            } else {
                _bestText.text = Game_SaveLoad.sHighLevel.ToString();
            }

            Ui_Misc.Inst.show(true,false,false,true,true);

            // Continue with gold needs only the two ad checks, while continue without gold also
            // needs _isCanContinue. In the other two branches the title and restart appear at once
            // and the fail sound plays here, not at the end of the coroutine.
            if (UnityAndroid.Inst.canAdContinue()&& UnityAndroid.Inst.canAdGold()) {
                StartCoroutine(coContinue_Gold(true));             
            } else if (UnityAndroid.Inst.canAdContinue() && Ui_Misc.Inst._isCanContinue) {
                StartCoroutine(coContinue_Gold(false));
            } else if (UnityAndroid.Inst.canAdGold()) {
                _titleFrame.gameObject.to(true);
                _btnAdGold.to(true);
                _btnRestart.to(true);

                Ex.play(Vals.Inst._snd._snd_game_fail.loaded, -1);
                SndMgr.Inst.changeBgm(null, false, true);
            } else {
                _titleFrame.gameObject.to(true);               
                _btnRestart.to(true);

                Ex.play(Vals.Inst._snd._snd_game_fail.loaded, -1);
                SndMgr.Inst.changeBgm(null,false,true);
            }

            Game_CamFx.Inst.show(eCamFxType.mist, true);

            // When no interstitial is allowed, the static _rtAdInterLock counter is bumped
            // instead.
            if (UnityAndroid.Inst.canAdInter()) {
                UnityAndroid.Inst.showAdInter();
            } else {
                UnityAndroid._rtAdInterLock++;
            }
        }
        /// <summary>
        /// Kill(false) stops each tween without snapping it to its end value. The candles were
        /// instantiated with no parent, so they would outlive this screen unless they are destroyed
        /// here. The null checks cover a screen destroyed before the coroutine filled the arrays.
        /// </summary>
        private void OnDestroy() {
            foreach (var item in _colorTweenList) {
                if (item != null) {
                    item.Kill(false);
                }
            }
            foreach (var item in _objLoseList) {
                if (item != null) {
                    item.gameObject.safeDestroy();
                }
            }

            // Ui_Misc may already be gone during teardown, so the lock is released only when it
            // still exists.
            if (Glb<Ui_Misc>.hasInst) {
                Ui_Misc.Inst.setLevelShowLock(false);
            }
        }

        IEnumerator coContinue_Gold(bool withGold = true) {
            _btnAdContinue.to(true);
            _titleFrame.gameObject.to(false);

            // Waits one frame before spawning the candles.
            yield return null;
            //生成对应根节位置数量的蜡烛
            Game_Scene_Lose scene = Glb<Game_Scene_Lose>.Inst;
            string candleId = Game_SaveLoad.sSelectCandle;
            var candlePfb = Resources.Load("prefab/objs/" + candleId) as GameObject;
            for (int i = 0; i < _objLoseList.Length; i++) {
                Transform tsfCandlePos = scene.getScenePos(Game_Scene._pos_candleLose + i);
                var objNew = Instantiate(candlePfb, tsfCandlePos.position, Quaternion.identity);
                objNew.transform.localScale = Vector3.one;
                // This overwrites the world position given to Instantiate with the marker's
                // localPosition.
                objNew.transform.position = tsfCandlePos.localPosition;
                objNew.transform.localEulerAngles = new Vector3(0, Random.Range(0f, 360f), 0);
                _objLoseList[i] = objNew.GetComponent<Game_CandleSample>();
            }

            var wait = new WaitForSeconds(1);
            yield return wait;

            // Counts down from the last candle. Each one is killed and its brightness tweened from
            // 1 to 0 over one second, with a one-second wait between candles and none after index
            // 0, so seven candles take six seconds.
            for (int i = _objLoseList.Length - 1; i > -1; i--) {
                _objLoseList[i].dead();

                // Copies i because the lambda below runs after the loop has moved on, and
                // capturing the shared loop variable would read its final value.
                int id = i;
                // The getter is the constant 1, so the tween always runs 1 to 0 and feeds each
                // step to setBright.
                _colorTweenList[i] = DOTween.To(() => {
                    return 1f;
                }, (float val) => {
                    _objLoseList[id].setBright(val);
                }, 0, 1);

                if (_showBtnOnTimeLeft == i) {
                    _btnRestart.to(true);
                }

                if (i > 0) {
                    yield return wait;
                }
            }
            yield return new WaitForSeconds(1);

            _btnAdContinue.to(false);
            if (withGold) {
                _btnAdGold.to(true);
            }
            _titleFrame.gameObject.to(true);

            Ex.play(Vals.Inst._snd._snd_game_fail.loaded, -1);
            SndMgr.Inst.changeBgm(null , false ,true);


            // Staggers the shrink by 0.1 seconds. i = 6 gives id 0 with no delay and i = 0 gives
            // id 6 after 0.6 seconds, so the candles shrink from first to last. The null check
            // skips candles already destroyed along with the screen.
            for (int i = _objLoseList.Length - 1; i > -1; i--) {
                float time = 0.1f * i;
                int id = _objLoseList.Length - 1 - i;
                CommonCode.Ex.delayCall(time, () => {
                    if (_objLoseList[id] == null) {
                        return;
                    }
                    _objLoseList[id].transform.DOScale(0, 0.3f).SetEase(Ease.InCirc);
                });
            }
        }
		
        public void ui_btnAdContinue() {
            // Returns early while Ex.isLocked reports the "click" key locked for 0.5 seconds, so
            // one tap cannot start two ads.
            if (CommonCode.Ex.isLocked("click", 0.5f)) {
                return;
            }

            // Does nothing without a rewarded ad. Clearing _isCanContinue keeps the no-gold
            // continue branch in Start from being offered again.
            if (UnityAndroid.Inst.hasAdReward()) {
                UnityAndroid._rtAdContinueCd = 3;
                UnityAndroid._rtAdContinueNum--;
                Ui_Misc.Inst._isCanContinue = false;

                SndMgr.Inst.setFilterEnable(false);
                // On reward, it closes the lose screen and scene, shows the battle scene, restores
                // the music, and resumes from rLoseLevelIndex. The second callback only hides the
                // button.
                UnityAndroid.Inst.showAdReward(() => {             
                    this.gameObject.safeDestroy();
                    Glb<Game_Scene_Lose>.Inst.gameObject.to(false);
                    Glb<Game_Scene_Battle>.Inst.show();

                    if (Glb<SndMgr>.hasInst) {
                        Ex_SndMgr_Filter.setFilterEnable(SndMgr.Inst, false);
                        SndMgr.Inst.changeBgm(string.Empty, true, false, false);
                    }
                    Game_SaveLoad.sStayLevelIndexEndless = Game_Level.rLoseLevelIndex;
                    Game_Level.continuePlay();
                    Game_CamFx.Inst.show(eCamFxType.mist,false);
                }, () => {
                    // Unity's == null is also true for a destroyed object, which guards a callback
                    // that arrives after this screen has closed.
                    if (this == null || this.gameObject == null) {
                        return;
                    }
                    _btnAdContinue.to(false);
                });
            }
        }
        /// <summary>
        /// Unlike continue, this has no click lock and does not touch the continue count. The
        /// reward is 50 cherries, sent to Ui_Misc.StartIE with _adCherryObj as startObj.
        /// </summary>
        public void ui_btnAdGold() {
            if (UnityAndroid.Inst.hasAdReward()) {
                UnityAndroid._rtAdContinueCd = 3;

                SndMgr.Inst.setFilterEnable(false);
                UnityAndroid.Inst.showAdReward(() => {
                    Ui_Misc.Inst.StartIE(new getCherryData() { cherry = 50, startObj = _adCherryObj,bright = 1.5f});                  
                    _btnAdGold.to(false);
                }, () => {
                    if (this == null || this.gameObject == null) {
                        return;
                    }
                    _btnAdGold.to(false);
                });
            }
        }

        public void ui_btnRestart() {
            restart();
        }

        void restart() {
            this.gameObject.safeDestroy();
            Glb<Game_Scene_Lose>.Inst.gameObject.to(false);

            // A new best level sends the player to the high-score scene and its UI instead of
            // restarting. Audio and mist are left as they are on this path.
            if (Ui_Misc.Inst._isGetHighLevel) {
                Glb<Ui_Battle>.Inst.gameObject.to(false);
                Glb<Game_Scene_Battle>.Inst.hide();

                var scoreScene = Glb.glbInst(Vals.Inst._sceneHighScore.loaded).GetComponent<Game_Scene>();
                scoreScene.gameObject.to(true);
                scoreScene.enterCam(-1);

                var scoreUi = Glb.glbInst(Vals.Inst._ui._uiHighScore.loaded).GetComponent<Ui_HighScore>();
                scoreUi.init(0);
            } else {
                if (Glb<SndMgr>.hasInst) {
                    Ex_SndMgr_Filter.setFilterEnable(SndMgr.Inst, false);
                    SndMgr.Inst.changeBgm(string.Empty, true, false, false);
                }
                // Resets the run's level data first, then reloads the scene and switches to the
                // current level.
                Ui_Misc.Inst.InitLevelData();
                Glb<Game_Scene_Battle>.Inst.show();
                Game_Level._nextTwoLevelData = null;
                Game_Level.loadObjsAndScene();
                Game_Level.change(Game_Level._currentLevelData,false);

                Game_CamFx.Inst.show(eCamFxType.mist, false);
            }            
        }
    }
    /// <summary>
    /// Plain data passed to Ui_Misc.StartIE, filled here with a cherry amount, a start object and a
    /// brightness value.
    /// </summary>
    public class getCherryData { public int cherry; public GameObject startObj; public float bright; }
}
