/*
 * Extension helpers for the game: they play clips through SndMgr and turn layer enums into indices
 * and masks. They also fly reward coins along curved paths that credit gold on arrival, move a
 * transform onto a target pose, and scale screen pixels to a UI rect's size.
 */
using System;
using CommonCode;
using DG.Tweening;
using UnityEngine;

namespace Game
{
    public static class Ex
    {
        #region AudioClip

        /// <summary> 播放音效 </summary>
        public static void play(this AudioClip clip, float delay = -1f, float vol = 1f)
        {
            // delay and vol pass straight to SndMgr.Inst.playSnd, which decides what the default
            // -1 delay means.
            SndMgr.Inst.playSnd(clip, delay, vol);
        }

        #endregion

        public static int toInt(this eLayer e)
        {
            return (int) e;
        }

        public static int toBit(this eLayer e)
        {
            // Gives the mask bit for the layer: layer 8 becomes 1 << 8 = 256.
            return 1 << (int) e;
        }
        
        public static void flyCherry(this Vector3 startPos, Vector3 targetPos, Quaternion rot, int num, int addGold)
        {
            // Gold is split evenly and the remainder goes to the last coin: 10 gold over 3 coins
            // gives 3, 3 and 4.
            int setGold = addGold / num;
            int otherGold = addGold % num;
                            
            var flyCherryPfb = Vals.Inst._fx._flyCherry.loaded;
            for (int i = 0; i < num; i++)
            {
                // Coins launch 0.02 seconds apart, so a tenth coin starts 0.18 seconds after the
                // first.
                float sec = 0.02f * i;
                var flyObj = MonoBehaviour.Instantiate(flyCherryPfb, startPos, Quaternion.identity);

                var tran = flyObj.transform;
                tran.rotation = rot;
                var v = targetPos - startPos;
                // The path bends through the midpoint of the straight line, swung around the start
                // by rotateZ with a random angle between -60 and 60, so the coins fan out.
                var p = startPos + (v * 0.5f).rotateZ(UnityEngine.Random.Range(-60f, 60f));
                var path = new[] {startPos, p, targetPos};
                if (i == num - 1)
                {
                    setGold += otherGold;
                }
                // The per-coin copy is needed because setGold is declared outside the loop; a
                // callback capturing it directly would read the last coin's value when it runs.
                int coinGold = setGold;
                
                // Each arrival destroys the coin, adds its share to the saved gold, refreshes the
                // UI and plays the pickup sound, so gold rises coin by coin.
                tran.DOPath(path, 0.6f, PathType.CatmullRom, PathMode.Full3D).SetDelay(sec).SetEase(Ease.InQuad).OnComplete(() =>
                {
                    flyObj.safeDestroy();
                    Game_SaveLoad.sGold += coinGold;
                    Ui_Misc.Inst.refresh(false);
                    Vals.Inst._snd._snd_get_cherry.loaded.play();
                });
                
                // Shrinking to half size ends 0.05 seconds before the path does.
                tran.DOScale(0.5f, 0.55f).SetDelay(sec).SetEase(Ease.InQuad);
            }

        }
        
        public static void transTo(this Transform trans, Transform targetTrans, float duration = -1f, Action onEnd = null, Ease ease = Ease.InOutSine)
        {
            // Killing existing tweens on the transform first keeps an earlier transTo from
            // fighting this one.
            trans.DOKill();
            // Durations at or below 0.01, including the default -1, snap at once and call onEnd
            // right away.
            if (duration > 0.01f)
            {
                trans.DOMove(targetTrans.position, duration).SetEase(ease);
                // onEnd is attached only to the rotation tween; it finishes with the move because
                // both share the same duration and ease.
                trans.DORotateQuaternion(targetTrans.rotation, duration).SetEase(ease).OnComplete(() =>
                {
                    if (onEnd != null) onEnd();
                });
            }
            else
            {
                trans.position = targetTrans.position;
                trans.rotation = targetTrans.rotation;
                if (onEnd != null) onEnd();
            }
        }
        /// <summary>
        /// Works like the overload above, but takes an explicit position and rotation.
        /// </summary>
        public static void transTo(this Transform trans, Vector3 pos, Quaternion qua, float duration = -1f, Action onEnd = null, Ease ease = Ease.InOutSine)
        {
            trans.DOKill();
            if (duration > 0.01f)
            {
                trans.DOMove(pos, duration).SetEase(ease);
                trans.DORotateQuaternion(qua, duration).SetEase(ease).OnComplete(() =>
                {
                    if (onEnd != null) onEnd();
                });
            }
            else
            {
                trans.position = pos;
                trans.rotation = qua;
                if (onEnd != null) onEnd();
            }
        }

        public static Vector2 screenToUi(this Vector2 pos, Camera cam, RectTransform uiTrans)
        {
            var camPixelW = cam.pixelWidth;
            var camPixelH = cam.pixelHeight;

            // Example: a 1920x1080 camera, pos (960, 270) and a rect of size (800, 600) give (400,
            // 150).
            var camPercX = pos.x / camPixelW;
            var camPercY = pos.y / camPixelH;

            var uiSize = uiTrans.sizeDelta;
            var uiW = uiSize.x * camPercX;
            var uiH = uiSize.y * camPercY;

            return new Vector2(uiW, uiH);
        }
    }

}
