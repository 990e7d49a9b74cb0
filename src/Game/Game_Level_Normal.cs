/*
 * Base level where the player fires candles one at a time into a moving cake. start turns the cake
 * into place, then shows the battle UI and loads the first candle. onTouchDown fires the loaded
 * candle, lowers _hp, and reloads while shots remain. onObjHit sticks candles into the cake and
 * counts them toward a win, hides cherries, and ends the level as lost on any other hit.
 * continuePlay rewinds to just before the failing candle. All state sits in protected fields so
 * Game_Level_Award can reuse it.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using CommonCode;

namespace Game {
	public class Game_Level_Normal : IGame_Level {
		/// <summary>
		/// Shots left, as shown by the battle UI.
		/// </summary>
		protected int _hp=0;
		/// <summary>
		/// Candles stuck in the cake; the level is won when this equals _levelData._hp.
		/// </summary>
		protected int _hitCount=0;
		protected Game_ObjAni _cakeAni = null;
		/// <summary>
		/// Candle loaded for the next shot; it is null between firing and reload, and after the
		/// last shot.
		/// </summary>
		protected Game_ObjFly _fly = null;
		/// <summary>
		/// Every spawned candle in spawn order, including the loaded one; continuePlay and the
		/// near-miss check depend on this order.
		/// </summary>
		protected List<Game_ObjFly> _flyList = new List<Game_ObjFly>(32);
		/// <summary>
		/// True while a new candle moves into firing position; it blocks firing.
		/// </summary>
		protected bool _inReloading = false;
		protected Ui_Generic _uiBattle = null;
        protected eLevelStatus _status;
		/// <summary>
		/// Running rotation of the cake, restored after every hit shake.
		/// </summary>
		protected static Quaternion _cakeRunQua = Quaternion.Euler (-60, 0, 0);
		/// <summary>
		/// Candle that hit a block; continuePlay cuts _flyList from here.
		/// </summary>
		protected Game_ObjFly _flyHitBlock = null;

		static new IGame_Level create( params object[] msg ){
			return new Game_Level_Normal ();
		}

		override public void start(){
			//初始化
			_hp = _levelData._hp;
            // Offsets the cake animation's start by _startOffset before the animation is set up
            // and started.
            _cakeAni = _cakeObj.GetComponentInChildren<Game_ObjAni>();
			_cakeAni.transform.position += _levelData._startOffset;
			_cakeAni.init(_levelData._objTransFrames, _levelData._objOffsetFrames);
			_cakeAni.start();

			// The UI and first candle appear only after the 0.8 s turn, then a further 0.2 s
			// delay.
			_cakeObj.transform.DORotateQuaternion(_cakeRunQua, 0.8f).OnComplete(()=>{
				//顯示UI
				_uiBattle = Glb.glbInst(Vals.Inst._ui._uiBattle.loaded).GetComponent<Ui_Generic>();
				_uiBattle.onMsg(Msg.ui_level_init, _hp);
				_uiBattle.gameObject.to(true);

				//延遲0.2秒 顯示蠟燭
				CommonCode.Ex.delayCall(0.2f, delegate() {
					reloadCandle();
				});
				Ui_Misc.Inst.show(true, true, true, true, true);
			});
		}

		override public eLevelStatus isEnd(){
			return _status;
		}

		override public void endCandlesFall(bool dirFront){
			foreach (Game_ObjFly fo in _flyList) {
				fo.throwToSky(dirFront);
			}
		}

		/// <summary>
		/// Destroys the failing candle and all later ones, including the loaded one, and sets shots
		/// and hits from what is left. For example, with level hp 10, four candles stuck, a fifth
		/// on a block and a sixth loaded: startIdx is 4, two are removed, _hp becomes 6 and
		/// _hitCount stays 4.
		/// </summary>
		override public void continuePlay(){
			_uiBattle.gameObject.to(true);
			int startIdx=_flyList.IndexOf(_flyHitBlock);
			for (int ii=startIdx;ii<_flyList.Count;++ii)
				_flyList[ii].gameObject.safeDestroy();
			_flyList.RemoveRange(startIdx, _flyList.Count-startIdx);
			_hp = _levelData._hp-_flyList.Count;
			_hitCount = _flyList.Count;
			_status=eLevelStatus.run;
			_cakeAni.pause(false);
			_uiBattle.onMsg(Msg.ui_level_onHpChange, _hp);
			reloadCandle();
		}

		override public void stop(){
			_status = eLevelStatus.stop;
			// Keeps a loaded candle attached to the cake.
			if (_fly!=null)
				_fly.rTrans.parent = _cakeObj.transform;
			foreach (Game_ObjFly fo in _flyList) {
				fo.stop();
			}
            _uiBattle.gameObject.to(false);
		}

		override public void onTouchDown(bool isDown){
			// isDown is not used; a shot needs a running level and a loaded candle that has
			// finished reloading.
			if (_status!=eLevelStatus.run)
				return;
			if (_fly==null || _inReloading){
				//沒有飛 或是正在重bufull 就掰
				return;
			}
			Game_Scene_Battle scene = Glb<Game_Scene_Battle>.Inst;
			// Kills the idle shake tweens and snaps the candle to the shoot point so it fires from
			// a fixed spot.
			_fly.rTrans.DOKill(false);
			Vector3 flyPos = scene.getScenePos(Game_Scene._pos_candleShoot).position;
			_fly.rTrans.position = flyPos;
			_fly.fire(Vector3.forward);
			--_hp;
			_uiBattle.onMsg(Msg.ui_level_onHpChange, _hp);
			_fly = null;
			// After the last shot no candle is reloaded, so _fly stays null.
			if (_hp>0){
				reloadCandle();
			}
			Ex.play( Vals.Inst._snd._snd_launch_candle.loaded );
		}

		protected void reloadCandle(){
			_inReloading = true;
			string candleName = Game_SaveLoad.sSelectCandle;
			// The selected candle name with "_sample" removed gives the prefab path under
			// Resources prefab/objs/.
			candleName = candleName.Replace("_sample", "");
			GameObject candlePfb = Resources.Load("prefab/objs/"+candleName) as GameObject;
			if (candlePfb==null)
				CommonCode.Ex.log("no candle pfb", Color.red);
			Game_Scene_Battle scene = Glb<Game_Scene_Battle>.Inst;
			Vector3 flyStartPos = scene.getScenePos(Game_Scene._pos_candleStart).position;
			Vector3 flyTargetPos = scene.getScenePos(Game_Scene._pos_candleShoot).position;
			GameObject flyObj = GameObject.Instantiate(candlePfb, flyStartPos, Quaternion.identity);
			_fly = flyObj.GetComponent<Game_ObjFly>();
			// The candle slides from the start point to the shoot point in 0.05 s. When it
			// arrives, reloading ends and the aim effect and idle shake start.
			_fly.rTrans.DOMove(flyTargetPos, 0.05f, false).OnComplete(()=>{
				_inReloading = false;

				//蠟燭準星
				GameObject candleReadyFx = Vals.Inst._fx._readyFire.loaded;
				GameObject fxPt = GameObject.Instantiate(candleReadyFx, _fly.rTrans);
				fxPt.transform.localPosition = new Vector3(0,0,0.8f);
				// The effect sits 0.8 along the candle's z, nudged 0.1 toward the camera.
				fxPt.transform.position += (Camera.main.transform.position-fxPt.transform.position).normalized*0.1f;
				_fly.setReadyFx(fxPt);
				//震動
				_fly.rTrans.DOShakePosition(60, new Vector3(0,0.02f,0.02f), 1, 90, false, false);
				_fly.rTrans.DOShakeRotation(60, 3, 1, 90, false);
			});
			_fly.rTrans.rotation = scene.getScenePos(Game_Scene._pos_candleShoot).rotation;

			_fly.rwRootObj = _cakeObj;
			// Added at once, so the list order matches the firing order.
			_flyList.Add(_fly);
		}

		override public void onObjHit(GameObject hitObj, Game_ObjFly flyObj, Vector3 hitPos){
			if (hitObj.layer==Ex.toInt(eLayer.cake)){ //打中蛋糕
				flyObj.playAni(Const._ani_candle_hit);

				//跟著蛋糕轉
				hitPos-=flyObj.rTrans.position;
				// Keeps only the local z part of the hit offset. With w = 0 this part is direction
				// only, so the candle sticks along its flight line.
				Vector4 localHitPos = flyObj.rTrans.worldToLocalMatrix*hitPos;
				localHitPos.x=0; localHitPos.y=0;
				Vector3 worldHitPos = flyObj.rTrans.localToWorldMatrix*localHitPos;
				worldHitPos+=flyObj.rTrans.position;

				flyObj.rTrans.parent = hitObj.transform;
				flyObj.rTrans.position = worldHitPos;
				// The block layer makes later candles touching this one lose.
				flyObj.gameObject.layer = Ex.toInt(eLayer.block);
				// A small random tilt of up to 2 degrees around y.
				flyObj.rTrans.localEulerAngles += new Vector3(0, Random.Range(-2f,2f), 0);

				++_hitCount;

				if (_levelData._hp==_hitCount){
					_status = eLevelStatus.win;
					_cakeAni.stop();
					Game.Ui_Misc.Inst.setLevelShowLock(true);
				}else{
					_cakeObj.transform.
					DOShakeRotation(0.4f, Vector3.one*2, 24, 90, true).
					OnComplete(()=>{
						_cakeObj.transform.rotation = _cakeRunQua;
					});
					if (_levelData._candleInCakeNum<=_hitCount){
						_cakeAni.playAni(Const._ani_cake_onhit);
					}
				}

				Ex.play( Vals.Inst._snd._snd_hit_candle_success.loaded );


				//檢查附近蠟燭
				List<Transform> blocks = _cakeObj.getUserdata<List<Transform>>(0);
				// Earlier stuck candles are the first _hitCount-1 list entries.
				int hitObjNum = _hitCount-1;
				if (hitObjNum>0 || (blocks!=null && blocks.Count>0)){
					Vector3 flyPtNow = flyObj.rTrans.position;
					float minDis = 1000000;
					for (int ii=0; ii<hitObjNum; ++ii){
						Game_ObjFly fo = _flyList[ii];
						Vector3 fromFlyPt = fo.rTrans.position - flyPtNow;
						// Casting to Vector2 drops local z, so the distance is measured sideways
						// from the flight axis.
						Vector2 localFromFlyPt = flyObj.rTrans.worldToLocalMatrix*fromFlyPt;
						float localDis = localFromFlyPt.magnitude;
						if (localDis<minDis){
							minDis = localDis;
						}
					}

					if (blocks!=null){
						foreach (Transform block in blocks) {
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

					// A nearest neighbour within 0.6 earns a random praise text.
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
						// Shows a combo when hits come within _cdHitCakeTime of each other.
						Glb<Ui_Battle>.Inst.ShowCombo();
				}
				Glb<Ui_Battle>.Inst._hitCakeTime = 0.0f;
				Glb<Ui_Battle>.Inst._isStartHit = true;

				RefGameObject refGo = Vals.Inst._fx._hitCake;
				GameObject hitCakePt = GameObject.Instantiate( refGo.loaded, hitObj.transform );
				hitCakePt.transform.position = worldHitPos;


			}else if (hitObj.layer==Ex.toInt(eLayer.cherry)){
				Transform tran = hitObj.transform;
				RefGameObject refGo = Vals.Inst._fx._hitCherry;
				GameObject hitCherryPt = GameObject.Instantiate( refGo.loaded, hitObj.transform.parent );
				hitCherryPt.transform.position = tran.position;
				hitObj.to(false);

				Ex.play( Vals.Inst._snd._snd_hit_cherry.loaded );

				Vector3 goldPos = Ui_Misc.Inst.rGoldPos;

				// Sends a cherry effect from the hidden cherry toward the gold counter.
				Ex.flyCherry(hitObj.transform.position, goldPos,hitObj.transform.rotation, 1, 3);

			}else{ //打中blcok
				// Any non-cake, non-cherry layer, including stuck candles, loses the level.
				Ex.play( Vals.Inst._snd._snd_hit_candle_fail.loaded );
				Game_CamFx.Inst.show(eCamFxType.lose_hint, true);

				if (_fly!=null){
					_fly.rTrans.parent = _cakeObj.transform;
					_fly.gameObject.to( false );
				}
				_flyHitBlock = flyObj;
				_status = eLevelStatus.lose;
				_cakeAni.pause(true);
				Game.Ui_Misc.Inst.setLevelShowLock(true);
				int startIdx=_flyList.IndexOf(_flyHitBlock);
				// Each delayed call captures its own copied index.
				for (int ii=startIdx;ii<_flyList.Count;++ii){
					int index= ii;
					CommonCode.Ex.delayCall( 0.01f, delegate() {
						_flyList[index].endAni();
					});
				}

				_uiBattle.gameObject.to(false);
			}
		}
	}
}
