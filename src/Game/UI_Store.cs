/*
 * Runs the store screen. On init it registers itself as the global UI_Store and slides its top and
 * bottom panels in with DOTween. While it exists the sound manager's filter is on, and it is
 * turned off again on destroy. The ad, share and buy handlers return early unless isInStore is set
 * and their CommonCode.Ex lock is free. Rewards go through Ui_Misc.StartIE, which flies cherries
 * into the gold counter, and UpdateAd_Share then re-reads ad and share availability from
 * UnityAndroid.Inst to set which buttons and overlays show. Leaving plays the candle-book exit,
 * destroys this object and hands the camera back to the battle scene.
 */
using UnityEngine;
using System;
using CommonCode;
using UnityEngine.UI;
using DG.Tweening;

namespace Game {
// store ui
public class UI_Store : Ui_Generic {

  /// <summary>
  /// Gate for the ad, share and buy handlers; ui_btnBack clears it first, so a second back press
  /// returns at once.
  /// </summary>
  [HideInInspector]
  public bool isInStore;

  // anim
  [SerializeField]
  UI_Comp_StoreScrollControl UI_Comp_StoreScrollControl;
  // ani
  [SerializeField]
  RectTransform _topAni;
  [SerializeField]
  RectTransform _bottomAni;
  /// <summary>
  /// Seconds used by both panel slide-ins.
  /// </summary>
  float _enterAniTime = 0.2f;

  /// <summary>
  /// Indexed with the same index passed to ui_btnBuy, so the cherries start from the slot of the
  /// product that was pressed.
  /// </summary>
  [SerializeField]
  GameObject[] _cherryStartPosList;
  [SerializeField]
  GameObject _btnAdObj;
  [SerializeField]
  GameObject _btnShareObj;
  [SerializeField]
  GameObject _blackObj;
  [SerializeField]
  GameObject _shadowObj;

  protected override void onInit() {
    base.onInit();
    // Registered before the slide-in starts so other code can reach the store through Glb as soon
    // as init runs.
    Glb<UI_Store>.Inst = this;
    InitEnterAni();
  }

  void Start() {
    Ex_SndMgr_Filter.setFilterEnable(SndMgr.Inst, true);
    UpdateAd_Share();
  }

  void OnDestroy() {
    if (Glb<SndMgr>.hasInst) {
      Ex_SndMgr_Filter.setFilterEnable(SndMgr.Inst, false);}
  }

  void InitEnterAni() {
    // Panels start off-screen at y 800 and y -500 and tween back to 0 with OutBack, which
    // overshoots a little before settling.
    _topAni.localPosition = new Vector3(0, 800, 0);
    _bottomAni.localPosition = new Vector3(0, -500, 0);
    _topAni.DOLocalMoveY(0, _enterAniTime).SetEase(Ease.OutBack);
    _bottomAni.DOLocalMoveY(0, _enterAniTime).SetEase(Ease.OutBack);
  }

  // ### ui part
  //  ________________________________
  // / btn back                       \
  // \ ______________________________ /
  public void ui_btnBack() {
    CommonCode.Ex.isLocked("btn lock", 1f);

    // 离开动画 蜡烛
    if (!isInStore) {
      return;
    }
    isInStore = false;
    // The two callbacks are independent: the panel reset and destroy run when the candle-book
    // leave ends, and the scene switch runs when the store camera exit ends.
    UI_Comp_StoreScrollControl.LeaveCandleBook(() => {
      _topAni.localPosition = new Vector3(0, 800, 0);
      _bottomAni.localPosition = new Vector3(0, -500, 0);
      Ex_GameObject.safeDestroy(gameObject);
    });
    Glb<Game_Scene_Store>.Inst.exitCam(0.01f, () => {

      // Order here: hide the store scene, show battle, load level objects and scene, init the
      // title UI, then move the battle camera along the path from _backFromPos to _backToPos.
      Ex_GameObject.to(Glb<Game_Scene_Store>.Inst.gameObject, false);
      Glb<Game_Scene_Battle>.Inst.show();
      Game_Level.loadObjsAndScene();
      Glb.glbInst(Vals.Inst._ui._uiTitle.loaded).GetComponent<Ui_Generic>().init(false);
      Glb<Game_Scene_Battle>.Inst.enterCam(0.3f, null, new Transform[]{Glb<Game_Scene_Store>.Inst._backFromPos, Glb<Game_Scene_Store>.Inst._backToPos});
    }, null);
  }

  // Ad
  //  ________________________________
  // / btn ad                         \
  // \ ______________________________ /
  public void ui_btnAd() {
    if (!isInStore) {
      return;
    }
    if (CommonCode.Ex.isLocked("click", 0.2f)) {
      return;
    }
    if (UnityAndroid.Inst.canAdStore()) {
      // One ad view spends one count. When it drops below 1 (e.g. 1 to 0), the current tick count
      // is saved as the last ad time and the count goes back to 3. The count is taken before
      // showAdReward is called, not in its callback.
      Game_SaveLoad.sAdStore--;
      if (Game_SaveLoad.sAdStore < 1) {
        Game_SaveLoad.sLastAdStoreTime = DateTime.Now.Ticks.ToString();
        Game_SaveLoad.sAdStore = 3;
      }
      Ex_GameObject.to(_btnAdObj, UnityAndroid.Inst.canAdStore());
      // The first callback grants 50 cherries from the ad button and refreshes the buttons; the
      // second hides the ad button and the shadow.
      UnityAndroid.Inst.showAdReward(() => {
        Ui_Misc.Inst.StartIE(new getCherryData(){
          cherry = 50,
          startObj = _btnAdObj,
          bright = 0.8f,
        });
        UpdateAd_Share();
      }, () => {
        Ex_GameObject.to(_btnAdObj, false);
        Ex_GameObject.to(_shadowObj, false);
      });
    }
  }

  // Share
  public void ui_btnShare() {
    if (!isInStore) {
      return;
    }
    // The "store" lock key is shared with ui_closeAd and ui_btnBuy, so a press on any of them
    // blocks the others for 0.2 s; ui_btnAd uses "click".
    if (CommonCode.Ex.isLocked("store", 0.2f)) {
      return;
    }
    UnityAndroid.Inst.share(() => {
      Ui_Misc.Inst.StartIE(new getCherryData(){
        cherry = 50,
        startObj = _btnShareObj,
        bright = 0.8f,
      });
      // UpdateAd_Share runs after this flag is set, so the share button follows canShare as it
      // stands then.
      Game_SaveLoad.sShareReward = true;
      UpdateAd_Share();
    });
  }

  // close ad
  public void ui_closeAd() {
    if (CommonCode.Ex.isLocked("store", 0.2f)) {
      return;
    }
    if (Game_SaveLoad.sIsShowAd) {
      // Product 0 is the one bought here; only its success callback clears sIsShowAd.
      UnityAndroid.Inst.buy(Config_Dalvetor.Inst._product_list[0], () => {
        Game_SaveLoad.sIsShowAd = false;
      }, null);
    } else {
      CommonCode.Ex.log("you already have the noads");
    }
  }

  // 买金币商品
  public void ui_btnBuy(int index) {
    if (!isInStore) {
      return;
    }
    if (CommonCode.Ex.isLocked("store", 0.2f)) {
      return;
    }
    // Products 1, 2 and 3 give 100, 300 and 500 cherries; e.g. index 2 gives 300 flying from
    // _cherryStartPosList[2]. Any other key is bought with no cherry animation.
    var product_key = Config_Dalvetor.Inst._product_list[index];
    UnityAndroid.Inst.buy(product_key, () => {
      if (product_key == Config_Dalvetor.Inst._product_list[1]) {
        Ui_Misc.Inst.StartIE(new getCherryData(){
          cherry = 100,
          startObj = _cherryStartPosList[index],
          bright = 0.8f,
        });
      } else if (product_key == Config_Dalvetor.Inst._product_list[2]) {
        Ui_Misc.Inst.StartIE(new getCherryData(){
          cherry = 300,
          startObj = _cherryStartPosList[index],
          bright = 0.8f,
        });
      } else if (product_key == Config_Dalvetor.Inst._product_list[3]) {
        Ui_Misc.Inst.StartIE(new getCherryData(){
          cherry = 500,
          startObj = _cherryStartPosList[index],
          bright = 0.8f,
        });
      }
    }, null);
  }

  /// <summary>
  /// Both available: shadow and black on. Share only: black on. Ad only: the ad button moves to the
  /// share button's place and black is on. Neither: both off. The shadow shows only when both
  /// buttons show.
  /// </summary>
  private void UpdateAd_Share() {
    Ex_GameObject.to(_btnAdObj, UnityAndroid.Inst.canAdStore());
    Ex_GameObject.to(_btnShareObj, UnityAndroid.Inst.canShare());
    if (UnityAndroid.Inst.canShare()) {
      if (UnityAndroid.Inst.canAdStore()) {
        Ex_GameObject.to(_shadowObj, true);
        Ex_GameObject.to(_blackObj, true);
      } else {
        Ex_GameObject.to(_shadowObj, false);
        Ex_GameObject.to(_blackObj, true);
      }
    } else {
      if (UnityAndroid.Inst.canAdStore()) {
        _btnAdObj.transform.localPosition = _btnShareObj.transform.localPosition;
        Ex_GameObject.to(_shadowObj, false);
        Ex_GameObject.to(_blackObj, true);
      } else {
        Ex_GameObject.to(_shadowObj, false);
        Ex_GameObject.to(_blackObj, false);
      }
    }
  }

}
}
