/*
 * The high score scene registers itself as the Glb singleton and uses the base camera moves,
 * ignoring any custom camera path; entering defaults to 2 s.
 */
using UnityEngine;
using CommonCode;
using DG.Tweening;

namespace Game
{
	public class Game_Scene_HighScore : Game_Scene
	{
		protected override void onInit()
		{
			Glb<Game_Scene_HighScore>.Inst = this;
		}

		public override void enterCam(float duration = 2f, System.Action onEnter = null, Transform[] newCamPos = null)
		{
			base.enterCam(duration, onEnter,null);
		}

		public override void exitCam(float duration = 1f, System.Action onExit = null, Transform[] newCamPos = null)
		{
			base.exitCam(duration, onExit, null);
		}

	}
}
