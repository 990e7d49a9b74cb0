/*
 * Shows a frame rate in a Text, averaged over updateInterval seconds and optionally prefixed with
 * the screen resolution.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CommonCode
{
    public class Ui_Fps : MonoBehaviour
    {
        public Text _fps;
        public bool _showRes = false;

        public float updateInterval = 0.5f;
        private float accum = 0;
        private int frames = 0;
        private float timeleft;

        void Start()
        {
            if (!_fps)
            {
                // Turns itself off when no Text is assigned, since every report writes to _fps.
                enabled = false;
                return;
            }

            timeleft = updateInterval;
        }

        void OnRenderObject()
        {
            timeleft -= Time.deltaTime;
            accum += Time.deltaTime;
            ++frames;

            if (timeleft <= 0.0)
            {
                // Averages over the window: 30 frames in 0.5 accumulated seconds gives 60, shown
                // as "60 FPS", or as "<1920x1080>60 FPS" with _showRes.
                var fps = frames / accum;
                var format = _showRes ? string.Format("<{0}x{1}>{2:F0} FPS", Screen.width, Screen.height, fps) : string.Format("{0:F0} FPS", fps);
                _fps.text = format;

                // All three counters reset together, so each report covers only its own window.
                timeleft = updateInterval;
                accum = 0.0F;
                frames = 0;
            }
        }
    }
}
