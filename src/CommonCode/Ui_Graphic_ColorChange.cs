/*
 * Steps every listed Graphic through _colorFrames in order, one color every _changeInv seconds,
 * wrapping back to the first color. It runs for _loopTimes steps, or forever when _loopTimes is
 * negative.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CommonCode
{
    public class Ui_Graphic_ColorChange : MonoBehaviour
    {
        [SerializeField]
        private Graphic[] _targetList;

        [SerializeField]
        private Color[] _colorFrames;

        [SerializeField]
        private float _changeInv = 1f;

        [SerializeField]
        private int _loopTimes = -1;

        void Start()
        {
            if (_targetList.Length < 1 || _colorFrames.Length < 1)
            {
                // There is nothing to animate, so the component removes itself.
                Destroy(this);
                return;
            }

            StartCoroutine(coChange());
        }

        IEnumerator coChange()
        {
            // One wait object is reused, so _changeInv is read only once, when the coroutine
            // starts.
            var wait = new WaitForSeconds(_changeInv);
            var colorIndex = 0;
            while (_loopTimes != 0)
            {
                var color = _colorFrames[colorIndex];
                foreach (var graphic in _targetList)
                {
                    graphic.color = color;
                }

                yield return wait;
                ++colorIndex;
                if (colorIndex >= _colorFrames.Length)
                {
                    colorIndex = 0;
                }

                // Counts down the field itself: with _loopTimes 3 and two colors it shows the
                // first, second and first colors, then ends and the last color stays; a starting
                // value of 0 shows nothing.
                if (_loopTimes > 0)
                {
                    --_loopTimes;
                }
            }
        }
    }
}
