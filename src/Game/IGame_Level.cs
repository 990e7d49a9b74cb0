/*
 * Abstract contract for one level: factory-created, it must get init with level data and cake
 * object before start, because subclasses read both fields. The default coEnd waits only one
 * frame.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

namespace Game {
	public abstract class IGame_Level : CommonCode.IProduct {
		//----------------------------------------------------
		protected Data_Level _levelData = null;
		protected GameObject _cakeObj = null;
		//----------------------------------------------------
		abstract public void start();
		abstract public eLevelStatus isEnd();
		abstract public void endCandlesFall(bool dirFront = true);
		abstract public void	continuePlay();
		abstract public void stop();
		abstract public void onTouchDown(bool isDown);
		abstract public void onObjHit(GameObject hitObj, Game_ObjFly flyObj, Vector3 hitPos);

		public Data_Level rLevelData{ get{ return _levelData; }}
		public void init( Data_Level levelData, GameObject cakeObj ){
			_levelData = levelData;
			_cakeObj = cakeObj;
		}
		virtual public IEnumerator coEnd(){
			yield return null;
		}
	}
}
