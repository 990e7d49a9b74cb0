/*
 * Battle HUD that registers itself as the global Ui_Battle and turns level messages into a row of
 * HP icons plus a row of shadow icons. It also forwards pointer presses to the current level and
 * runs a combo counter display. The icon images are cloned from hidden prototypes into lists that
 * only grow, and the ui_level_init message must come before hp changes so the lists exist.
 * ShowCombo counts hits and animates the number, label and image. Update accumulates _hitCakeTime,
 * and once it passes _cdHitCakeTime it zeroes the count and starts any pending fade.
 */
using System;
using System.Collections.Generic;
using CommonCode;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


namespace Game
{
    public class Ui_Battle : Ui_Generic, IPointerDownHandler
    {

        [SerializeField] RectTransform _hpFrame = null;
        [SerializeField] Image _hpImgProto = null;

        [SerializeField] RectTransform _shadowFrame = null;
        [SerializeField] Image _shadowProto = null;

        List<Image> _hpImgList = new List<Image>(8);
        List<Image> _shadowImgList = new List<Image>(8);




        /// <summary>
        /// Hides the prototypes so only their clones are visible.
        /// </summary>
        protected override void onInit()
        {
            Glb<Ui_Battle>.Inst = this;

            _hpImgProto.gameObject.to(false);
            _shadowProto.gameObject.to(false);
        }

        void OnEnable()
        {
            Ui_Misc.Inst.show(true, true, true, true, true);
        }


        void showHp(int hp, bool isInit = false)
        {
            if (isInit)
            {
                // The lists only grow: an init with fewer hp than existing icons keeps the extra
                // images and just hides them.
                if (hp > _hpImgList.Count)
                {
                    int delta = hp - _hpImgList.Count;
                    for (int i = 0; i < delta; ++i)
                    {
                        Image image = Instantiate(_hpImgProto);
                        image.rectTransform.SetParent(_hpFrame);
                        image.rectTransform.localPosition = Vector3.zero;
                        image.rectTransform.localScale = Vector3.one;
                        image.name = image.name + i;
                        _hpImgList.Add(image);
                    }
                }
            }

            foreach (Image i in _hpImgList) i.gameObject.to(false);
            // Shows the last hp icons in the list: with 5 icons and hp 3, indices 4, 3 and 2 are
            // shown, so hp loss hides icons from the front of the row.
            for (int i = _hpImgList.Count - 1; i >= _hpImgList.Count - hp; --i) _hpImgList[i].gameObject.to(true);

            // trigger layout on
            if (isInit)
            {
                // The layout group is enabled just long enough to arrange the new icons and is
                // disabled after 0.01 s, so later visibility changes leave the icons where they
                // were placed.
                var layout = _hpFrame.GetComponent<LayoutGroup>();
                layout.enabled = true;
                CommonCode.Ex.delayCall(.01f, () =>
                {
                    layout.enabled = false;
                });
            }



            if (isInit)
            {
                if (hp > _shadowImgList.Count)
                {
                    int delta = hp - _shadowImgList.Count;
                    for (int i = 0; i < delta; ++i)
                    {
                        Image image = Instantiate(_shadowProto);
                        image.rectTransform.SetParent(_shadowFrame);
                        image.rectTransform.localPosition = Vector3.zero;
                        image.rectTransform.localScale = Vector3.one;
                        _shadowImgList.Add(image);
                    }
                }

                foreach (Image i in _shadowImgList) i.gameObject.to(false);
                // Shadows are shown from the front and only on init, so their count stays at the
                // starting hp while HP icons disappear.
                for (int i = 0; i < hp; ++i) _shadowImgList[i].gameObject.to(true);
            }


            // Init also hides the combo, restores opaque colors and starts the count from zero.
            if (isInit)
            {
                _comboRect.gameObject.to(false);
                _comBoNumOutline.effectColor = new Color(0, 0, 0, 1);
                _comBoNumShadow.effectColor = new Color(0, 0, 0, 1);
                _comBoOutline.effectColor = new Color(0, 0, 0, 1);
                _comBoShadow.effectColor = new Color(0, 0, 0, 1);
                _comboNumText.color = new Color(1, 1, 1, 1);
                _comboText.color = new Color(1, 1, 1, 1);
                _comboImg.color = new Color(1, 1, 1, 1);
                _comboNum = 0;
            }
        }


        public override void onMsg(params object[] rawData)
        {
            // The message name is element 0 and hp is element 1. A missing hp reads as -1, which
            // grows nothing and shows no icons.
            switch (rawData.getVal(0, string.Empty))
            {
                case Msg.ui_level_init:
                    {
                        int hp = rawData.getVal(1, -1);
                        showHp(hp, true);
                    }
                    break;

                case Msg.ui_level_onHpChange:
                    {
                        int hp = rawData.getVal(1, -1);
                        showHp(hp);
                    }
                    break;
            }
        }

        /// <summary>
        /// Any press on this UI counts as a touch-down for the current level.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            Game_Level.rCurLevel.onTouchDown(true);
        }

        public void ui_btnPause()
        {
            CommonCode.Ex.log("btn pause", Color.clear);
        }

        #region combo
        
        [SerializeField] RectTransform _comboRect;
        /// <summary>
        /// Seconds accumulated by Update. Once this exceeds _cdHitCakeTime (0.3 s by default), the
        /// combo count is zeroed every frame.
        /// </summary>
        public float _hitCakeTime;
        public float _cdHitCakeTime = .3f;
        [SerializeField] Text _comboNumText;
        [SerializeField] Text _comboText;
        [SerializeField] Image _comboImg;
        [SerializeField] Outline _comBoNumOutline;
        [SerializeField] Shadow _comBoNumShadow;
        [SerializeField] Outline _comBoOutline;
        [SerializeField] Shadow _comBoShadow;
        int _comboNum;
        Tweener _comboNumAni;
        Tweener _comboAni;
        Tweener _comboImgAni;

        public bool _isStartHit;
        /// <summary>
        /// Set by ShowCombo once the combo is visible. Update consumes it once to start the fade.
        /// </summary>
        bool isStartAni;
        void Update()
        {
            // With the default 0.3 s, a fade is started only after more than 0.3 s of accumulated
            // time. It runs once, because the flag is cleared straight after.
            _hitCakeTime += Time.deltaTime;
            if (_hitCakeTime > _cdHitCakeTime)
            {
                if (isStartAni)
                {
                    StartAni();
                    isStartAni = false;
                }
                _comboNum = 0;
            }
        }

        /// <summary>
        /// Fades the number and label alpha to 0 over 1.5 s, and the outlines, shadows and image
        /// over 0.5 s. The tween handles are kept so ShowCombo can kill a fade when a new hit
        /// arrives.
        /// </summary>
        void StartAni()
        {
            _comBoNumOutline.effectColor = new Color(0, 0, 0, 1);
            _comBoNumShadow.effectColor = new Color(0, 0, 0, 1);
            _comBoOutline.effectColor = new Color(0, 0, 0, 1);
            _comBoShadow.effectColor = new Color(0, 0, 0, 1);
            // Colors are copied once, so each tween changes only alpha and the RGB stays at
            // whatever ShowCombo last set.
            Color textColor = _comboNumText.color;
            Color comboColor = _comboText.color;
            Color comBoOutlineColor = _comBoOutline.effectColor;
            Color comBoShadowColor = _comBoShadow.effectColor;
            Color comBoNumOutlineColor = _comBoNumOutline.effectColor;
            Color comBoNumShadowColor = _comBoNumShadow.effectColor;
            // The getter always returns 1, so the tween runs from 1 to 0 regardless of the current
            // alpha.
            _comboAni = DOTween.To(() => 1.0f, val =>
                {
                    textColor.a = val;
                    comboColor.a = val;
                    _comboNumText.color = textColor;
                    _comboText.color = comboColor;
                }, 0f, 1.5f);
            _comboNumAni = DOTween.To(() => 1.0f, val =>
            {
                comBoOutlineColor.a = val;
                comBoShadowColor.a = val;
                comBoNumOutlineColor.a = val;
                comBoNumShadowColor.a = val;
                _comBoOutline.effectColor = comBoOutlineColor;
                _comBoShadow.effectColor = comBoShadowColor;
                _comBoNumOutline.effectColor = comBoNumOutlineColor;
                _comBoNumShadow.effectColor = comBoNumShadowColor;
            }, 0f, 0.5f);
            _comboImgAni = _comboImg.DOColor(new Color(1,1,1,0), 0.5f);
        }

        /// <summary>
        /// The displayed number is _comboNum + 1. For example, the third call sets _comboNum to 3
        /// and shows "4", which is the first call to take the visible branch.
        /// </summary>
        public void ShowCombo()
        {
            // This only kills tweens on this component's own transform; tweens on the combo child
            // transforms are left running.
            transform.DOKill();
            _comboNum++;
            _comboNumText.text = (_comboNum + 1).ToString();



            // Each hit tilts the image to -15 ± 5 degrees and snaps it back to -15 over 0.04 s.
            float r = UnityEngine.Random.Range(-5f, 5f);
            _comboImg.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -15f + r));
            _comboImg.transform.DOLocalRotate(new Vector3(0, 0, -15),0.04f);




            if (_comboNum > 2)
            {
                isStartAni = true;
                // Older fades are killed so that a fade started by an earlier expiry cannot keep
                // dimming the freshly restored colors.
                if (_comboNumAni != null)
                    _comboNumAni.Kill();
                if (_comboAni != null)
                    _comboAni.Kill();
                if(_comboImgAni != null)
                    _comboImgAni.Kill();

                _comBoNumOutline.effectColor = new Color(0, 0, 0, 1);
                _comBoNumShadow.effectColor = new Color(0, 0, 0, 1);
                _comBoOutline.effectColor = new Color(0, 0, 0, 1);
                _comBoShadow.effectColor = new Color(0, 0, 0, 1);
                _comboNumText.color = new Color(1, 1, 1,1);
                _comboText.color = new Color(1, 1, 1, 1);
                _comboImg.color = new Color(1, 1, 1, 1);
                _comboRect.gameObject.to(true);
                // Tiers by count: 3 is white at size 250 and scale 2; 4 to 6 is yellow at 290 and
                // scale 2.5; 7 and above is pink at 310 and scale 3. Each tier shrinks back to
                // scale 1 over 0.15 s.
                if (_comboNum <= 3)
                {
                    _comboNumText.fontSize = 250;
                    Color c;
                    ColorUtility.TryParseHtmlString("#ffffff", out c);
                    _comboNumText.color = c;
                    _comboNumText.transform.localScale = new Vector3(2, 2, 1);
                    _comboNumText.transform.DOScale(new Vector3(1, 1, 1), 0.15f).
                        SetEase(Vals.Inst._game._comboNumTextCurve);
                }
                else if (_comboNum <= 6)
                {
                    _comboNumText.fontSize = 290;
                    Color c;
                    ColorUtility.TryParseHtmlString("#ffea01", out c);
                    _comboNumText.color = c;
                    _comboNumText.transform.localScale = new Vector3(2.5f, 2.5f, 1);
                    _comboNumText.transform.DOScale(new Vector3(1, 1, 1), 0.15f).
                        SetEase(Vals.Inst._game._comboNumTextCurve);
                }
                else
                {
                    _comboNumText.fontSize = 310;
                    Color c;
                    ColorUtility.TryParseHtmlString("#ff0698", out c);
                    _comboNumText.color = c;
                    _comboNumText.transform.localScale = new Vector3(3, 3, 1);
                    _comboNumText.transform.DOScale(new Vector3(1, 1, 1), 0.15f).
                        SetEase(Vals.Inst._game._comboNumTextCurve);
                }

                float f = 0.96f;
                _comboImg.transform.localScale = new Vector3(f, f, f);
                _comboImg.transform.DOScale(new Vector3(1, 1, 1), 0.04f);
                _comboText.transform.DOScale(new Vector3(1.3f, 0.9f, 1), 0.05f).OnComplete(()=> {
                    _comboText.transform.DOScale(new Vector3(1, 1, 1), 0.05f);
                });

            }
            else
            {
                // Below the threshold the number is fully transparent (alpha 00), so only the
                // label and image pulse, inside a rect that init left hidden.
                _comboNumText.fontSize = 250;
                Color c;
                ColorUtility.TryParseHtmlString("#FFFFFF00", out c);
                _comboNumText.color = c;
                _comboText.transform.DOScale(new Vector3(2, 0.8f, 1), 0.05f).OnComplete(() => {
                    _comboText.transform.DOScale(new Vector3(1, 1, 1), 0.05f);
                });

                float f = 0.5f;
                _comboImg.transform.localScale = new Vector3(f, f, f);
                _comboImg.transform.DOScale(new Vector3(1, 1, 1), 0.08f);
            }
        }
        #endregion
    }
}
