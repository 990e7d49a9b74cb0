/*
 * The battle scene registers itself as the Glb singleton and maps position names to its serialized
 * transforms. enterCam defaults to 2 s and plays the intro sound after the base camera move. show
 * places the camera at the start pose, sets the skybox and picks the cake light from the current
 * level's cake prefab name.
 */
using UnityEngine;
using CommonCode;
using DG.Tweening;

namespace Game
{
	public class Game_Scene_Battle : Game_Scene
	{
		[SerializeField]	Transform	_startCamPos;
		[SerializeField]	Transform	_curLevelObjPos;
		[SerializeField]	Transform	_nextLevelObjPos;
		[SerializeField]	Transform	_preloadLevelObjPos;
		[SerializeField]	Transform	_levelObjOutPos;
		[SerializeField]	Transform	_candleStartPos;
		[SerializeField]	Transform	_candleShootPos;

		[Header("------")]

		public Transform	_turnToStorePos;

		public static Game_Scene_Battle Inst { get { return Glb<Game_Scene_Battle>.Inst; } }

		protected override void onInit()
		{
			Glb<Game_Scene_Battle>.Inst = this;
		}

		public override void enterCam(float duration = 2f, System.Action onEnter = null, Transform[] newCamPos = null)
		{
			// Both branches pass newCamPos through unchanged, so they match a single call to the
			// base method.
			if (newCamPos == null)
				base.enterCam(duration, onEnter,null);
			else
				base.enterCam(duration, onEnter,newCamPos);
			Ex.play(Vals.Inst._snd._snd_game_intro.loaded);
		}

		public override void exitCam(float duration = 1f, System.Action onExit = null, Transform[] newCamPos = null)
		{
			base.exitCam(duration, onExit, newCamPos);
		}

		public override void show()
		{
			base.show();
			Transform camTran = Camera.main.transform;
			camTran.transTo(_startCamPos,-1f,null,Ease.OutQuint);
			Game_Env.Inst.changeSkyBox(_tagSkybox);

			// With no current level, the cake light is left as it was.
			if (Game_Level.rCurLevel == null)
				return;
			string cakeName = Game_Level.rCurLevel.rLevelData._cakePfb.rResName;
			Game_Env.Inst.changeCakeLight(cakeName);
		}

		public override Transform getScenePos(string objName)
		{
			// Only the ten names below resolve. Any other name, including _pos_winCam and
			// _pos_randAward, returns null without the base's GameObject.Find lookup.
			switch (objName)
			{
				case _pos_fromCam: 
					return _fromCamPos;
				case _pos_toCam: 
					return _toCamPos;
				case _pos_endCam: 
					return _endCamPos;
				case _pos_startCam: 
					return _startCamPos;
				case _pos_curLevelObj:
					return _curLevelObjPos;
				case _pos_nextLevelObj:
					return _nextLevelObjPos;
				case _pos_preloadLevelObjPos:
					return _preloadLevelObjPos;
				case _pos_levelObjOut:
					return _levelObjOutPos;
				case _pos_candleStart:
					return _candleStartPos;
				case _pos_candleShoot:
					return _candleShootPos;
			}
			return null;
		}
	}
}
