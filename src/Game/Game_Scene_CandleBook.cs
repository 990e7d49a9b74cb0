/*
 * The candle book scene registers itself as the Glb singleton. Entering uses the base camera move
 * and then opens the candle book UI through Glb.glbInst. The public transforms are set in the
 * inspector.
 */
using UnityEngine;
using CommonCode;
using DG.Tweening;

namespace Game
{
	public class Game_Scene_CandleBook : Game_Scene
	{
		[SerializeField]	Transform	_candlePos;

		[Header("------")]

		public Transform	_backFromPos;
		public Transform	_backToPos;
		public Transform	_centerAni;
		public Transform	_randomCandlePos;

		public Transform	_toRandomCamPos;
		public Transform	_endRandomCamPos;
		public Transform	_randomBackCamPos;

		protected override void onInit()
		{
			Glb<Game_Scene_CandleBook>.Inst = this;
		}

		public override void enterCam(float duration = 2f, System.Action onEnter = null, Transform[] newCamPos = null)
		{
			// Always uses a 0.2 s entry and drops the custom path given.
			base.enterCam(0.2f, onEnter,null);
			Glb.glbInst(Vals.Inst._ui._uiCandleBook.loaded);
		}

		public override void exitCam(float duration = 1f, System.Action onExit = null, Transform[] newCamPos = null)
		{
			// Both branches pass newCamPos to the base unchanged.
			if(newCamPos != null)
				base.exitCam(duration, onExit, newCamPos);
			else
				base.exitCam(duration, onExit, null);
		}

	}
}
