/*
 * Win screen: a tap plays the button sound, shows the frame and starts the random award, and the
 * next button destroys the screen and ends award collection.
 */
using CommonCode;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game
{
    public class Ui_Win : Ui_Generic, IPointerDownHandler
    {
        [SerializeField] RectTransform _frameTrans;

        protected override void onInit ()
        {

        }

        void OnDestroy ()
        {

        }

        public void OnPointerDown (PointerEventData eventData)
        {
            // Once the frame is showing, further taps are ignored, so the award starts only once.
            if (_frameTrans.gameObject.activeSelf) {
                return;
            }

            Ex.play (Vals.Inst._snd._snd_ui_button_pressed.loaded);
            Ex_GameObject.to (_frameTrans.gameObject, true);
            Game_Level.endRandAward ();
        }

        public void ui_btnNext ()
        {
            Ex_GameObject.safeDestroy (gameObject);
            Game_Level.endGetAward ();
        }
    }
}
