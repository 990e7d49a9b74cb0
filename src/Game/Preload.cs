/*
 * Loads the Preload prefab from Resources once per run and keeps the instance alive across scene
 * loads. It then prepares each listed Spine skeleton data asset, one per frame. When a loading UI
 * is given, progress is reported to it as values between from and to.
 */
using UnityEngine;
using Spine.Unity;
using System.Collections;
using System;
using CommonCode;

namespace Game
{
    public class Preload : MonoBehaviour
    {
        [SerializeField] SkeletonDataAsset[] _skdArray;
        [SerializeField] UnityEngine.Object[] _baseResArray = new UnityEngine.Object[0];

        /// <summary>
        /// Static, so it lasts for the whole run and makes every later init call yield one frame
        /// and return.
        /// </summary>
        static bool _isLoaded = false;


        public static IEnumerator init(Ui_Generic uiLoading, float from = .0f, float to = 1.0f)
        {
            if (!_isLoaded)
            {
                // Set before the load so a second init started meanwhile does not instantiate
                // another copy.
                _isLoaded = true;
                if (uiLoading != null) uiLoading.onMsg("msgProgress", from);
                ResourceRequest request = Resources.LoadAsync<Preload>("Preload");
                yield return request;

                // coLoad runs on this clone, so it reads the clone's serialized asset arrays and
                // not the loaded asset's.
                Preload p = Instantiate(request.asset as Preload);
                DontDestroyOnLoad(p.gameObject);

                yield return p.coLoad(uiLoading, from, to);
            }
            else yield return null;
        }

        IEnumerator coLoad(Ui_Generic uiLoading, float from, float to)
        {
            int total = _skdArray.Length;
            int loaded = 0;
            float dis = to - from;


            for (int i = 0; i < _skdArray.Length; i++)
            {
                SkeletonDataAsset skd = _skdArray[i];

                // Builds each asset's skeleton data now instead of at first use, then yields so
                // the assets are spread over separate frames.
                skd.GetSkeletonData(false);
                yield return null;


                ++loaded;
                // Progress maps linearly onto from..to: with from 0.2, to 0.6 and 4 assets, the
                // second asset reports 0.2 + 2/4 * 0.4 = 0.4.
                if (uiLoading != null) uiLoading.onMsg("msgProgress", from + (float)loaded / (float)total * dis);
                GC.Collect();
            }
        }
    }
}
