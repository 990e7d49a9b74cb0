/*
 * Abstract base for a staged scene the camera moves into and out of. Awake caches the transform
 * and then calls the subclass's onInit. enterCam moves the camera through a from and to pose and
 * switches the skybox and, if a tag is set, the light. exitCam moves the camera to an end pose.
 * show and hide place the scene root at the origin or far above it. getScenePos finds positions by
 * object name; the constants are the names that subclasses can match.
 */
using UnityEngine;
using DG.Tweening;
using CommonCode;

namespace Game
{
	public abstract class Game_Scene : MonoBehaviour
	{
		public const string _pos_fromCam				= "_pos_fromCam";
		public const string _pos_toCam					= "_pos_toCam";
		public const string _pos_endCam					= "_pos_endCam";
		public const string _pos_startCam				= "_pos_startCam";
		public const string _pos_curLevelObj			= "_pos_curLevelObj";
		public const string _pos_nextLevelObj			= "_pos_nextLevelObj";
		public const string _pos_preloadLevelObjPos		= "_pos_preloadLevelObjPos";
		public const string _pos_levelObjOut			= "_pos_levelObjOut";
		public const string _pos_candleStart			= "_pos_candleStart";
		public const string _pos_candleShoot			= "_pos_candleShoot";
		public const string _pos_winCam					= "_pos_winCam";
		public const string _pos_randAward				= "_pos_randAward";
		public const string _candleRoot					= "candleRoot";
		public const string _pos_candleLose				= "candle_";

		[SerializeField] protected string		_tagSkybox;
		[SerializeField] protected string		_tagLight;

		[SerializeField] protected Transform	_fromCamPos;
		[SerializeField] protected Transform	_toCamPos;
		[SerializeField] protected Transform	_endCamPos;

		protected Transform _trans;

		/// <summary>
		/// Awake is not virtual, so subclasses do their setup in onInit.
		/// </summary>
		protected void Awake()
		{
			_trans = transform;
			onInit();
		}

		protected abstract void onInit();

		public Transform rTrans
		{
			get
			{
				return _trans;
			}
		}

		public string rTagLight
		{
			get
			{
				return _tagLight;
			}
		}

		public virtual Transform getScenePos(string objName)
		{
			// GameObject.Find searches active objects by name; the result is null if none matches.
			GameObject obj = GameObject.Find(objName);
			if (obj != null)
			{
				return obj.transform;
			}
			return null;
		}

		public virtual void enterCam(float duration = 1f, System.Action onEnter = null, Transform[] newCamPos = null)
		{
			Transform camTrans = Camera.main.transform;
			if(newCamPos == null) 
			{
				// The first move uses duration -1 and no callback; only the second carries the
				// duration and onEnter.
				camTrans.transTo(_fromCamPos, -1f,null, Ease.OutQuint);
				camTrans.transTo(_toCamPos, duration, onEnter, Ease.OutQuint);
			}
			else 
			{
				// A custom path needs at least two entries: [0] for the from pose and [1] for the
				// to pose.
				camTrans.transTo(newCamPos[0], -1f,null, Ease.OutQuint);
				camTrans.transTo(newCamPos[1], duration, onEnter, Ease.OutQuint);
			}
			
			Game_Env.Inst.changeSkyBox(_tagSkybox);
			// The light changes only when Ex.isNotNull accepts _tagLight.
			if (CommonCode.Ex.isNotNull(_tagLight))
			{
				Game_Env.Inst.changeLight(_tagLight, -1f);
			}
		}

		public virtual void exitCam(float duration = 1f, System.Action onExit = null, Transform[] newCamPos = null)
		{
			Transform camTrans = Camera.main.transform;
			if(newCamPos == null)
				camTrans.transTo(_endCamPos, duration, onExit, Ease.OutQuint);
			else
				camTrans.transTo(newCamPos[0], duration, onExit, Ease.OutQuint);
		}

		public virtual void show()
		{
			_trans.position = Vector3.zero;
		}

		public virtual void hide()
		{
			// Moves the root 10000 units up instead of deactivating it, so its components keep
			// running.
			_trans.position = new Vector3(0f, 10000f, 0f);
		}

	}
}
