/*
 * Describes environment lighting as serializable state classes: ambient light, fog, skybox tint
 * and exposure, background glow color, and a list of per-light settings. Game_Env holds named
 * packs and applies one to RenderSettings, the scene Lights and the _bgLight material, either at
 * once or by a DOTween blend that starts from the current values. It also pulses the _bgLight
 * alpha in an endless loop and swaps skybox materials by tag. changeCakeLight maps a cake name to
 * a light tag through Vals.
 */
namespace Game {
    using System;
    using UnityEngine;
    using CommonCode;
    using DG.Tweening;

    /// <summary>
    /// Used both for ambient light and, in packs, for the skybox, where _color is the "_Tint" and
    /// _bright the "_Exposure".
    /// </summary>
    [Serializable] public class Game_Env_AmbLightState {
        public Color _color;
        public float _bright;
        public Game_Env_AmbLightState() { }
        /// <summary>
        /// Color is a struct, so the copy shares nothing with the source.
        /// </summary>
        public Game_Env_AmbLightState clone() {
            return new Game_Env_AmbLightState() { _color = _color, _bright = _bright };
        }
    }

    [Serializable] public class Game_Env_FogState {
        public Color _color;
        /// <summary>
        /// Written to RenderSettings.fogStartDistance and, for _end, to fogEndDistance.
        /// </summary>
        public float _start;
        public float _end;
        public Game_Env_FogState() {}
        public Game_Env_FogState clone() {
            return new Game_Env_FogState() { _color = _color, _start = _start, _end = _end };
        }
    }

    [Serializable] public class Game_Env_LightState {
        public Color _color;
        public float _bright;
        public float _range;
        /// <summary>
        /// Applied as a world position through transform.position.
        /// </summary>
        public Vector3 _pos;
        public Game_Env_LightState() {}
        public Game_Env_LightState clone() {
            return new Game_Env_LightState() { _color = _color, _bright = _bright, _range = _range, _pos = _pos };
        }
    }

    [Serializable] public class Game_Env_LightPack {
        public string _tag;
        public Game_Env_AmbLightState _ambLight = new Game_Env_AmbLightState();
        public Game_Env_FogState _fog = new Game_Env_FogState();
        public Game_Env_AmbLightState _skybox = new Game_Env_AmbLightState();
        public Color _bgLightColor = new Color(1f, 1f, 1f);
        /// <summary>
        /// Matched by index to Game_Env._lightList. It needs at least as many entries as that list,
        /// or applying the pack throws, and any extra entries are ignored.
        /// </summary>
        public Game_Env_LightState[] _lightList = new Game_Env_LightState[0];
        public Game_Env_LightPack() {}
        public Game_Env_LightPack clone() {
            Game_Env_LightPack ret = new Game_Env_LightPack();
            ret._tag = _tag;
            ret._ambLight = _ambLight.clone();
            ret._fog = _fog.clone();
            ret._skybox = _skybox.clone();
            ret._bgLightColor = _bgLightColor;
            // An empty list keeps the zero-length array from the field initializer instead of
            // allocating a new one.
            if (_lightList.Length > 0) {
                ret._lightList = new Game_Env_LightState[_lightList.Length];
                for (int i = 0, imax = _lightList.Length; i < imax; i++) {
                    ret._lightList[i] = _lightList[i].clone();
                }
            }
            return ret;
        } 
    }

    [Serializable] public class Game_Env_SkyBoxPack {
        public string _tag;
        public Material _mat;
        public Game_Env_SkyBoxPack() {}
    }

    public class Game_Env : MonoBehaviour {
        [SerializeField] Renderer _bgLight;
        [SerializeField] AnimationCurve _bgLightCurve;
        /// <summary>
        /// Each light is paired with the pack entry at the same index.
        /// </summary>
        [SerializeField] Light[] _lightList;
        [Header("---skybox---")]
        [SerializeField] Game_Env_SkyBoxPack[] _skyboxPacks;
        [Header("---light---")]
        [SerializeField] Game_Env_LightPack[] _definePacks;

        /// <summary>
        /// Set before any blend finishes, so rCurPackTag already reports the target during a blend.
        /// It is compared by reference, so a clone of the current pack still counts as a change.
        /// </summary>
        Game_Env_LightPack _curPack;
        Tweener _bgLightTween;
        /// <summary>
        /// The running light blend; OnComplete sets it to null.
        /// </summary>
        Tweener _tween;

        public static Game_Env Inst { get { return Glb<Game_Env>.Inst; } }

        public string rCurPackTag {
            get { return _curPack != null ? _curPack._tag : null; }
        }

        void Awake() {
            Glb<Game_Env>.Inst = this;
        }

        void Start() {
            // The getter always returns 0.5, so each cycle runs "_Alpha" from 0.5 to 1 over 3
            // seconds, shaped by _bgLightCurve. int.MaxValue loops keep it going until OnDestroy
            // kills it.
            _bgLightTween = DOTween.To(() => 0.5f, delegate (float val) {
                _bgLight.material.SetFloat("_Alpha", val);
            }, 1f, 3f)
            .SetEase(_bgLightCurve)
            .SetLoops(int.MaxValue);

            //avoid rotation reset when gamescene reenter
            var go = Vals.Inst._sceneBattle.loaded.glbInst();
            _bgLight.transform.SetParent(go.transform);
        }

        void OnDestroy() {
            if (_bgLightTween != null) {
                // Kill(false) stops the tweens without jumping them to their end values.
                _bgLightTween.Kill(false);
            }
            if (_tween != null) {
                _tween.Kill(false);
            }
        }

        public void changeSkyBox(string tag) {
            // Every pack needs a non-null _tag, because Equals is called on it. A tag with no
            // match leaves the skybox unchanged.
            var pack = _skyboxPacks.find(val => val._tag.Equals(tag));
            if (pack == null) { return; }
            // Only a real material change resets "_Tint" to mid-grey and "_Exposure" to 1. These
            // are written into the assigned material itself, so reapplying the same tag keeps any
            // blended values.
            if (RenderSettings.skybox != pack._mat) {
                RenderSettings.skybox = pack._mat;
                RenderSettings.skybox.SetColor("_Tint", new Color(0.5f, 0.5f, 0.5f, 1f));
                RenderSettings.skybox.SetFloat("_Exposure", 1f);
            }
        }

        public void changeCakeLight(string cakeName, float duration = -1f) {
            // Cakes with no matching entry leave the lighting as it is.
            var cakeEnv = Vals.Inst._cakeEnvList.find(val => val._cake.rResName == cakeName);
            if (cakeEnv != null) {
                changeLight(cakeEnv._lightTag, duration);
            }
        }

        public void changeLight(string tag, float duration = -1f) {
            var pack = _definePacks.find(val => val._tag.Equals(tag));
            if (pack == null) { return; }
            changeLight(pack, duration);
        }

        public void changeLight(Game_Env_LightPack pack, float duration) {
            // Asking again for the pack already current does nothing, even while a blend toward it
            // is still running.
            if (_curPack == pack) { return; }

            if (_tween != null) {
                // Kill() does not complete the old blend, so its OnComplete never runs. The new
                // blend starts from whatever intermediate values are on screen.
                _tween.Kill();
            }

            _curPack = pack;

            // Any duration of 0.01 seconds or less, including the default -1, applies the pack at
            // once.
            if (duration > 0.01f) {
                // These start values are captured once, so every tween step interpolates from the
                // state at the moment of the call.
                var startAmbColor = RenderSettings.ambientLight;
                var startAmbBright = RenderSettings.ambientIntensity;
                var startFogColor = RenderSettings.fogColor;
                var startFogStart = RenderSettings.fogStartDistance;
                var startFogEnd = RenderSettings.fogEndDistance;
                var startSkyBoxColor = RenderSettings.skybox.GetColor("_Tint");
                var startSkyBoxBright = RenderSettings.skybox.GetFloat("_Exposure");
                var startBgLightColor = _bgLight.material.GetColor("_TintColor");
                var startLightStates = new Game_Env_LightState[_lightList.Length];
                for (int i = 0, imax = _lightList.Length; i < imax; i++) {
                    var light = _lightList[i];
                    var state = new Game_Env_LightState();
                    state._color = light.color;
                    state._bright = light.intensity;
                    state._range = light.range;
                    state._pos = light.transform.position;
                    startLightStates[i] = state;
                }

                // Drives val from 0 to 1 over the duration with InOutSine easing. For example,
                // with duration 2, at 1 second val is 0.5, so ambient intensity going from 1 to
                // 0.2 reads 0.6.
                _tween = DOTween.To(() => 0f, delegate (float val) {
                    RenderSettings.ambientLight = Color.Lerp(startAmbColor, pack._ambLight._color, val);
                    RenderSettings.ambientIntensity = Mathf.Lerp(startAmbBright, pack._ambLight._bright, val);
                    RenderSettings.fogColor = Color.Lerp(startFogColor, pack._fog._color, val);
                    RenderSettings.fogStartDistance = Mathf.Lerp(startFogStart, pack._fog._start, val);
                    RenderSettings.fogEndDistance = Mathf.Lerp(startFogEnd, pack._fog._end, val);
                    RenderSettings.skybox.SetColor("_Tint", Color.Lerp(startSkyBoxColor, pack._skybox._color, val));
                    RenderSettings.skybox.SetFloat("_Exposure", Mathf.Lerp(startSkyBoxBright, pack._skybox._bright, val));
                    _bgLight.material.SetColor("_TintColor", Color.Lerp(startBgLightColor, pack._bgLightColor, val));
                    for (int i = 0, imax = _lightList.Length; i < imax; i++) {
                        var light = _lightList[i];
                        var fromState = startLightStates[i];
                        var toState = pack._lightList[i];
                        light.color = Color.Lerp(fromState._color, toState._color, val);
                        light.intensity = Mathf.Lerp(fromState._bright, toState._bright, val);
                        light.range = Mathf.Lerp(fromState._range, toState._range, val);
                        // The same as an unclamped lerp between the two positions.
                        light.transform.position = fromState._pos + (toState._pos - fromState._pos) * val;
                    }
                }, 1f, duration)
                .SetEase(Ease.InOutSine)
                .OnComplete(delegate () {
                    // Snaps the ambient light and every light to their exact targets. Fog, skybox
                    // and _bgLight keep the values from the final update, which has val 1.
                    RenderSettings.ambientLight = pack._ambLight._color;
                    RenderSettings.ambientIntensity = pack._ambLight._bright;
                    for (int i = 0, imax = _lightList.Length; i < imax; i++) {
                        var light = _lightList[i];
                        var val = pack._lightList[i];
                        light.color = val._color;
                        light.intensity = val._bright;
                        light.range = val._range;
                        light.transform.position = val._pos;
                    }
                    // Clearing this means the next changeLight has no finished tweener to kill.
                    _tween = null;
                });
            }
            else {
                // The instant path writes the same targets the blend ends on, with no tween
                // involved.
                RenderSettings.ambientLight = pack._ambLight._color;
                RenderSettings.ambientIntensity = pack._ambLight._bright;
                RenderSettings.fogColor = pack._fog._color;
                RenderSettings.fogStartDistance = pack._fog._start;
                RenderSettings.fogEndDistance = pack._fog._end;
                RenderSettings.skybox.SetColor("_Tint", pack._skybox._color);
                RenderSettings.skybox.SetFloat("_Exposure", pack._skybox._bright);
                _bgLight.material.SetColor("_TintColor", pack._bgLightColor);
                for (int i = 0, imax = _lightList.Length; i < imax; i++) {
                    var light = _lightList[i];
                    var val = pack._lightList[i];
                    light.color = val._color;
                    light.intensity = val._bright;
                    light.range = val._range;
                    light.transform.position = val._pos;
                }
            }
        }
    }
}
