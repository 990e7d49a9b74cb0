/*
 * Final win screen whose only action, the next button, destroys it and hands control to the
 * level's award-finishing step.
 */
using CommonCode;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game {
    public class Ui_Win_Final : Ui_Generic {
        protected override void onInit () {

        }

        void OnDestroy () {

        }

        public void ui_btnNext () {
            Ex_GameObject.safeDestroy (gameObject);
            Game_Level.endGetAward ();
        }
    }
}
