/*
 * The store scene registers itself as the Glb singleton. It enters over a fixed 0.5 s whatever
 * duration is passed, then opens the store UI; entering and exiting both ignore custom camera
 * paths.
 */
using UnityEngine;
using CommonCode;
using DG.Tweening;

namespace Game
{
	public class Game_Scene_Store : Game_Scene
	{
		[Header("------")]

		public Transform	_backFromPos;
		public Transform	_backToPos;

		protected override void onInit()
		{
			Glb<Game_Scene_Store>.Inst = this;
		}

		public override void enterCam(float duration = 2f, System.Action onEnter = null, Transform[] newCamPos = null)
		{
			base.enterCam(0.5f, onEnter,null);
			Glb.glbInst(Vals.Inst._ui._uiStore.loaded);
		}

		public override void exitCam(float duration = 1f, System.Action onExit = null, Transform[] newCamPos = null)
		{
			base.exitCam(duration, onExit,null);
		}

	}
}
