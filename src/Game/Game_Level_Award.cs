/*
 * Award level built on the normal candle-shooting level; it changes only what a hit does and how a
 * won level ends. Each candle stuck in the cake adds gold according to the sector of the cake face
 * it landed in, measured as an angle around the cake part's centre. Cherries hit during play are
 * only hidden. On a win, coEnd tosses the cake, flies every cherry of the cake part to the gold
 * counter, and raises the saved gold in steps until it reaches the old gold plus the collected
 * sum. onObjHit fills _cakePart and _getGold, and coEnd reads them afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using CommonCode;
using DG.Tweening;

namespace Game {
	public class Game_Level_Award : Game_Level_Normal {
		/// <summary>
		/// Looked up on the first hit and read later by coEnd for its cherry list.
		/// </summary>
		Game_ObjCakePart _cakePart;
		/// <summary>
		/// Sum of the per-hit sector rewards; it is added to the saved gold only in coEnd on a win.
		/// </summary>
		int _getGold;

		/// <summary>
		/// Hides the base factory with new; msg is ignored.
		/// </summary>
		static new IGame_Level create( params object[] msg ){
			return new Game_Level_Award ();
		}

		override public void onObjHit(GameObject hitObj, Game_ObjFly flyObj, Vector3 hitPos){
			if (_cakePart==null){
				_cakePart = _cakeObj.GetComponentInChildren<Game_ObjCakePart>();
			}
			if (hitObj.layer==Ex.toInt(eLayer.cake)){
				flyObj.playAni(Const._ani_candle_hit);
				
				// Projects the hit point onto the candle's own local z axis. A Vector3 converts to
				// a Vector4 with w = 0, so the matrices rotate and scale but do not translate;
				// that is why the position is subtracted first and added back after x and y are
				// zeroed.
				hitPos-=flyObj.rTrans.position;
				Vector4 localHitPos = flyObj.rTrans.worldToLocalMatrix*hitPos;
				localHitPos.x=0; localHitPos.y=0;
				Vector3 worldHitPos = flyObj.rTrans.localToWorldMatrix*localHitPos;
				worldHitPos+=flyObj.rTrans.position;
				
				// Parenting makes the candle turn with the cake. The block layer sends any later
				// candle that touches it into the fail branch.
				flyObj.rTrans.parent = hitObj.transform;
				flyObj.rTrans.position = worldHitPos;
				flyObj.gameObject.layer = Ex.toInt(eLayer.block);
				
				// Direction from the cake part's centre, flattened to its local XY plane and
				// normalized before the angle test.
				Vector3 fromCenterDir = worldHitPos - _cakePart.transform.position;
				Vector3 localFromCenterDir = _cakePart.transform.worldToLocalMatrix*fromCenterDir;
				localFromCenterDir.z = 0;
				localFromCenterDir.Normalize();
				// Reference direction is Vector3.up passed through rotateZ with -23.
				Vector3 face = CommonCode.Ex.rotateZ(Vector3.up, -23);
				// Vector3.Angle gives 0 to 180. Up to 45 gives +10; 45 to 135 gives +20 on the
				// negative local x side and +50 otherwise; above 135 gives +40. For example, a hit
				// exactly along face scores 10 and one opposite it scores 40.
				float angle = Vector3.Angle (face, localFromCenterDir);
				if (angle<=45){
					_getGold+=10;
					CommonCode.Ex.log("x10");
				}else if (angle<=135){
					if (localFromCenterDir.x<0){
						_getGold+=20;
						CommonCode.Ex.log("x20");
					}else{
						_getGold+=50;
						CommonCode.Ex.log("x50");
					}
				}else{
					_getGold+=40;
					CommonCode.Ex.log("x40");
				}

				++_hitCount;

				// A win needs as many stuck candles as the level's hp value.
				if (_levelData._hp==_hitCount){
					_status = eLevelStatus.win;
					_cakeAni.stop();
					Game.Ui_Misc.Inst.setLevelShowLock(true);
				}else{
					// Shakes the cake and then snaps it back to the running rotation so repeated
					// shakes don't drift.
					_cakeObj.transform.
					DOShakeRotation(0.4f, Vector3.one*2, 24, 90, true).
					OnComplete(()=>{
						_cakeObj.transform.rotation = _cakeRunQua;
					});
					// The hit animation starts only once the count reaches _candleInCakeNum.
					if (_levelData._candleInCakeNum<=_hitCount){
						_cakeAni.playAni(Const._ani_cake_onhit);
					}
				}

				Ex.play( Vals.Inst._snd._snd_hit_candle_success.loaded );

				//檢查附近蠟燭
				List<Transform> blocks = _cakeObj.getUserdata<List<Transform>>(0);
				// The first _hitCount-1 entries of _flyList are treated as the candles already
				// stuck, which excludes this one.
				int hitObjNum = _hitCount-1;
				if (hitObjNum>0 || (blocks!=null && blocks.Count>0)){
					Vector3 flyPtNow = flyObj.rTrans.position;
					float minDis = 1000000;
					for (int ii=0; ii<hitObjNum; ++ii){
						Game_ObjFly fo = _flyList[ii];
						Vector3 fromFlyPt = fo.rTrans.position - flyPtNow;
						// Casting to Vector2 drops local z, so the distance is measured sideways
						// from this candle's flight axis.
						Vector2 localFromFlyPt = flyObj.rTrans.worldToLocalMatrix*fromFlyPt;
						float localDis = localFromFlyPt.magnitude;
						if (localDis<minDis){
							minDis = localDis;
						}
					}

					if (blocks!=null){
						foreach (Transform block in blocks) {
							// Hidden blocks and cherries don't count as near misses.
							if (!block.gameObject.activeSelf)
								continue;
							if (block.gameObject.layer==Ex.toInt(eLayer.cherry))
								continue;
							Vector3 fromFlyPt = block.position - flyPtNow;
							Vector2 localFromFlyPt = flyObj.rTrans.worldToLocalMatrix*fromFlyPt;
							float localDis = localFromFlyPt.magnitude;
							if (localDis<minDis){
								minDis = localDis;
							}
						}
					}

					// Any candle or block within 0.6 local units earns one of three praise texts,
					// picked at random.
					if (minDis<0.6f){
						int random = Random.Range(0, 3);
						if (random==0)
							Game_CamFx.Inst.show(eCamFxType.laud, true, "perfect", flyObj.rTrans );
						else if (random==1)
							Game_CamFx.Inst.show(eCamFxType.laud, true, "great", flyObj.rTrans );
						else
							Game_CamFx.Inst.show(eCamFxType.laud, true, "good", flyObj.rTrans );
					}
				}

				//撞到什麼東西
				if (Glb<Ui_Battle>.Inst._hitCakeTime < Glb<Ui_Battle>.Inst._cdHitCakeTime 
					&& Glb<Ui_Battle>.Inst._isStartHit == true){
					// A combo shows when this hit follows an earlier one within _cdHitCakeTime.
					Glb<Ui_Battle>.Inst.ShowCombo();
				}
				// Restarts the combo timer for the next hit.
				Glb<Ui_Battle>.Inst._hitCakeTime = 0.0f;
				Glb<Ui_Battle>.Inst._isStartHit = true;

				RefGameObject refGo = Vals.Inst._fx._hitCake;
				GameObject hitCakePt = GameObject.Instantiate( refGo.loaded, hitObj.transform );
				hitCakePt.transform.position = worldHitPos;

			}else if (hitObj.layer==Ex.toInt(eLayer.cherry)){
				// The effect goes under the cherry's parent because the cherry itself is hidden
				// next.
				Transform tran = hitObj.transform;
				RefGameObject refGo = Vals.Inst._fx._hitCherry;
				GameObject hitCherryPt = GameObject.Instantiate( refGo.loaded, hitObj.transform.parent );
				hitCherryPt.transform.position = tran.position;
				hitObj.to(false);

				Ex.play( Vals.Inst._snd._snd_hit_cherry.loaded );
			}else{
				// Any other layer, including candles already turned into blocks, loses the level.
				Ex.play( Vals.Inst._snd._snd_hit_candle_fail.loaded );
				Game_CamFx.Inst.show(eCamFxType.lose_hint, true);

				// The candle already reloaded is parked on the cake and hidden.
				if (_fly!=null){
					_fly.rTrans.parent = _cakeObj.transform;
					_fly.gameObject.to( false );
				}
				_flyHitBlock = flyObj;
				_status = eLevelStatus.lose;
				_cakeAni.pause(true);
				Game.Ui_Misc.Inst.setLevelShowLock(true);
				// Plays the end animation on the failing candle and every later one; index is
				// copied so each delayed closure keeps its own value.
				int startIdx=_flyList.IndexOf(_flyHitBlock);
				for (int ii=startIdx;ii<_flyList.Count;++ii){
					int index= ii;
					CommonCode.Ex.delayCall( 0.01f, delegate() {
						_flyList[index].endAni();
					});
				}

				// Hidden here; continuePlay shows it again.
				_uiBattle.gameObject.to(false);
			}
		}

		/// <summary>
		/// Only a won level plays the reward; any other status waits one frame.
		/// </summary>
		override public IEnumerator coEnd(){
			if (_status == eLevelStatus.win){
				int curGold = Game_SaveLoad.sGold;
				int resGold = curGold + _getGold;
				Transform[] cherryTransList = _cakePart.rCherryList;
				Vector3 targetPos = Ui_Misc.Inst.rGoldPos;
				CommonCode.Tween goldTween = Ui_Misc.Inst.rGoldTrans.GetComponent<CommonCode.Tween>();

				Transform mainCamTrans = Camera.main.transform;
				// Stops the running shake tween before the rotation is overwritten.
				Transform cakeTrans = _cakeObj.transform; cakeTrans.DOKill(); 
				Vector3 startAngles = new Vector3(295,0,0);
				Vector3 endAngles = new Vector3(235,0,0);
				cakeTrans.eulerAngles = startAngles;
				// A 0.1 s tilt from 295 to 235 degrees, then a 1.2 s tween of a 0 to 1 value that
				// lerps back to the start angle.
				cakeTrans.DOLocalRotate(endAngles, 0.1f).SetEase(Vals.Inst._game._awardCakeCurve).OnComplete(()=>{
					DOTween.To (delegate(){return 0;}, delegate(float val) {
						cakeTrans.eulerAngles = Vector3.LerpUnclamped(endAngles, startAngles, val);
					}, 1, 1.2f).SetEase(Ease.InQuad);
				});
				Game_Scene_Battle scene = Glb<Game_Scene_Battle>.Inst;
				Transform curObjPos = scene.getScenePos(Game_Scene._pos_curLevelObj);
				// Pulls the cake 5 units toward the camera, then returns it to the level object
				// position over 1.2 s.
				cakeTrans.DOMove(curObjPos.position-mainCamTrans.forward*5, 0.1f, false).SetEase(Vals.Inst._game._awardCakeCurve).OnComplete(()=>{
					cakeTrans.DOMove(curObjPos.position, 1.2f, false).SetEase(Ease.InQuad);
				});

				// Shared by all landing callbacks. If the cake part has no cherries, no callback
				// runs and the saved gold stays unchanged.
				int landedNum = 0;
				for (int ii=0;ii<cherryTransList.Length;++ii){
					// Picks a mid-path point 0 to 8 units ahead of the camera.
					Vector3 throwPoint = mainCamTrans.position + mainCamTrans.forward*Random.Range(0.0f,8.0f);
					int orderI = ii;
					Transform cherryTrans = cherryTransList[ii];
					// Unparented so the cake's tweens no longer move it.
					cherryTrans.parent = null;
					Vector3 startPos = cherryTrans.position;
					Vector3 delTargetPos = targetPos - startPos;

					Vector3 randomDir = throwPoint;
					// Offsets the mid point by 0.6 in a random direction from rotateZ.
					randomDir += CommonCode.Ex.rotateZ(Vector3.up, Random.Range (-180.0f, 180.0f))*0.6f;

					Vector3[] paths = new Vector3[]{startPos, randomDir, targetPos};
					float delayTime = Random.Range(0.0f, 0.2f);
					// The flight lasts between 0.2 and 1.0 s.
					float randomDuration = Random.Range (-0.4f, 0.4f);
					cherryTrans.DOPath(paths, 0.6f+randomDuration, PathType.CatmullRom).SetEase(Vals.Inst._game._awardCherryCurve).OnComplete(()=>{
						goldTween.replay();
						cherryTrans.DOKill();
						cherryTrans.gameObject.safeDestroy();
						// Cherries land in random order, so the step counts landings, not orderI;
						// the last one shows resGold.
						float percent = ++landedNum/(float)cherryTransList.Length;
						// For example, 100 gold, 60 collected and 3 cherries set the saved gold to
						// 120, 140 and 160 as they land.
						float resLerpGold = Mathf.Lerp(curGold, resGold, percent);
						Game_SaveLoad.sGold = (int)resLerpGold;
						Ui_Misc.Inst.refresh(false);

						Ex.play( Vals.Inst._snd._snd_get_cherry.loaded );
					}).SetDelay(delayTime);
					cherryTrans.DOScale(0.4f, 0.6f+randomDuration).SetEase(Ease.OutExpo).SetDelay(delayTime);
				}

				// The slowest cherry ends by 0.2 + 1.0 s and the cake by 1.3 s, so all tweens
				// finish inside this wait.
				yield return new WaitForSeconds (1.35f);
			}else{
				yield return null;
			}
		}

	}
}
