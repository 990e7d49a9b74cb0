/*
 * Shows a defeat screen that offers only a restart. Start zero-pads the current and best level
 * counters, plays the fail sound, turns on mist, and shows an interstitial or bumps the lock
 * counter, then turns showAdSelf on. Restart closes this screen and replays the current level from
 * reset level data. OnDestroy restores the music filter, turns showAdSelf off and releases the
 * level show lock, each only when its singleton still exists.
 */
using UnityEngine;
using UnityEngine.UI;
using CommonCode;

namespace Game
{
    public class Ui_Lose_SoonRestart : Ui_Generic
    {
        [SerializeField] Text _bestText;
        [SerializeField] Text _currentText;

        Data_Level _failLevel;     

        protected override void onInit() {
        }
        public override void init(params object[] data) {
            _failLevel = data.getVal(0, (Data_Level)null);
        }

        void Start() {
            //变化音频
            SndMgr.Inst.changeBgm(null, false, true);

            // Same three-digit padding as the other lose screen: 5 gives "005", 64 gives "064".
            if (Ui_Misc.Inst._currentOverLevels < 10) {
                _currentText.text = "00" + Ui_Misc.Inst._currentOverLevels.ToString();
            } else if (Ui_Misc.Inst._currentOverLevels >= 10 && Ui_Misc.Inst._currentOverLevels < 100) {
                _currentText.text = "0" + Ui_Misc.Inst._currentOverLevels.ToString();
            } else {
                _currentText.text = Ui_Misc.Inst._currentOverLevels.ToString();
            }

            if (Game_SaveLoad.sHighLevel < 10) {
                _bestText.text = "00" + Game_SaveLoad.sHighLevel.ToString();
            } else if (Game_SaveLoad.sHighLevel >= 10 && Game_SaveLoad.sHighLevel < 100) {
                _bestText.text = "0" + Game_SaveLoad.sHighLevel.ToString();
            } else {
                _bestText.text = Game_SaveLoad.sHighLevel.ToString();
            }
            Ui_Misc.Inst.show(true,false,false,true,true);
            Ex.play(Vals.Inst._snd._snd_game_fail.loaded,-1);
            Game_CamFx.Inst.show(eCamFxType.mist,true);
            SndMgr.Inst.changeBgm(null, false, true);

            if (UnityAndroid.Inst.canAdInter()) {
                UnityAndroid.Inst.showAdInter();
            } else {
                UnityAndroid._rtAdInterLock++;
            }
            // Paired with showAdSelf(false) in OnDestroy, so the ad goes off once this screen is
            // destroyed.
            UnityAndroid.Inst.showAdSelf(true);
        }
        /// <summary>
        /// Audio is restored here rather than in restart. The hasInst guards cover teardown when
        /// the singletons may already be gone.
        /// </summary>
        private void OnDestroy() {
            if (Glb<SndMgr>.hasInst) {
                Ex_SndMgr_Filter.setFilterEnable(SndMgr.Inst, false);
                SndMgr.Inst.changeBgm(string.Empty, true, false, false);
            }

            if (Glb<UnityAndroid>.hasInst) {
                UnityAndroid.Inst.showAdSelf(false);
            }

            if (Glb<Ui_Misc>.hasInst) {
                Ui_Misc.Inst.setLevelShowLock(false);
            }
        }

        public void ui_btnRestart() {
            restart();
        }

        void restart() {
            this.gameObject.safeDestroy();
            Glb<Game_Scene_Lose>.Inst.gameObject.to(false);

            // Level data is reset before the scene reloads, so change() receives the freshly reset
            // _currentLevelData.
            Ui_Misc.Inst.InitLevelData();
            Glb<Game_Scene_Lose>.Inst.gameObject.to(false);
            Glb<Game_Scene_Battle>.Inst.show();
            Game_Level._nextTwoLevelData = null;
            Game_Level.loadObjsAndScene();
            Game_Level.change(Game_Level._currentLevelData,false);

            Game_CamFx.Inst.show(eCamFxType.mist, false);
        }
    }
}
