/*
 * Shows the new high score panel and, on Continue, routes to the next screen chosen by init.
 * onInit hides the frame by scaling it to zero, writes sHighLevel padded to three digits, raises
 * the mask and starts coStart. coStart reveals the panel with a scale tween after a 0.2 s burst
 * effect. Start enables the sound filter, plays the new-score sound and stops the music.
 * ui_btnContinue clears the effects, destroys the panel, then acts on uiType. Values 1 and 2 open
 * a lose screen, and 0 restores audio and reloads the current level. Any other value only closes
 * the panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using CommonCode;

namespace Game{

	public class Ui_HighScore : Ui_Generic {
		[SerializeField] private RectTransform _highScoreFrame;
		[SerializeField] private AnimationCurve _aniCur;
		[SerializeField] private float _aniTime;
		[SerializeField] private Text _highScoreText;
		private Tweener _highScoreShowAni;
		private Data_Level _failLevel;
		private int uiType;

		protected override void onInit () {
			_highScoreFrame.localScale = Vector3.zero;

			// Pads to three digits: 7 becomes "007", 42 becomes "042", and 150 stays "150".
			if (Game_SaveLoad.sHighLevel < 10) {
				_highScoreText.text = "00" + Game_SaveLoad.sHighLevel.ToString ();
			} else if (Game_SaveLoad.sHighLevel >= 10&& Game_SaveLoad.sHighLevel < 100) {
				_highScoreText.text = "0" + Game_SaveLoad.sHighLevel.ToString ();
			} else {
				_highScoreText.text = Game_SaveLoad.sHighLevel.ToString ();
			}


			Ui_GlbMask.to (true);
			StartCoroutine (coStart());

			Game_CamFx.Inst.show (eCamFxType.mist, true);
		}
		public override void init (params object[] data)
		{
			if (data != null) {
				// data[0] must be a boxed int, or the cast throws. If init is never called, uiType
				// stays 0.
				uiType = (int)data [0];
			}
		}

		private IEnumerator coStart(){
			Game_CamFx.Inst.show (eCamFxType.award_explode, true);
			yield return new WaitForSeconds (0.2f);
			// The mask covers only the first 0.2 s while the burst effect starts.
			Ui_GlbMask.to (false);
		
			_highScoreShowAni = _highScoreFrame.DOScale (Vector3.one, _aniTime).SetEase (_aniCur);
			yield return null;
		}
		private void Start(){
			Ex_SndMgr_Filter.setFilterEnable(SndMgr.Inst,true);
			Ex.play (Vals.Inst._snd._snd_new_score.loaded);
			SndMgr.Inst.changeBgm ((AudioClip)null, false);

		}
		private void OnDestroy(){
		}
		public void ui_btnContinue(){
			// Returns early while CommonCode.Ex.isLocked reports the "click" key locked.
			if (CommonCode.Ex.isLocked ("click", 0.5f)) {
				return;
			}
			if (_highScoreShowAni != null) {
				_highScoreShowAni.Kill ();
			}
			Game_CamFx.Inst.show (eCamFxType.mist, false);
			Ex_GameObject.to (Glb<Game_Scene_HighScore>.Inst.gameObject, false);
			Game_CamFx.Inst.show (eCamFxType.award_explode, false);
			

			Ex_GameObject.safeDestroy (gameObject);
			if (uiType == 1) {
				Glb.glbInst (Vals.Inst._ui._uiLose.loaded);
			} else if (uiType == 2) {
				Glb.glbInst (Vals.Inst._ui._uiLose_SoonRestart.loaded);
			} else if (uiType == 0) {
				// The audio reset is skipped when no SndMgr instance exists.
				if (Glb<SndMgr>.hasInst) {
					Ex_SndMgr_Filter.setFilterEnable (SndMgr.Inst, false);
					SndMgr.Inst.changeBgm (string.Empty, true, false);
				}
				Ui_Misc.Inst.InitLevelData ();
				Glb<Game_Scene_Battle>.Inst.show ();
				// The cached next-level data is cleared before the scene reload and level change
				// that follow.
				Game_Level._nextTwoLevelData = null;
				Game_Level.loadObjsAndScene ();
				Game_Level.change (Game_Level._currentLevelData, false);
				Game_CamFx.Inst.show (eCamFxType.mist, false);
			}
		}
	}

}
