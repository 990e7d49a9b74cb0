/*
 * Holds the in-game HUD: the gold counter, current and best level counters, a five-step progress
 * indicator ending in a skull, boss and reward hint cards, and the cherry reward animation. Awake
 * registers the instance in Glb<Ui_Misc>, which the static Inst reads back. Level progress goes
 * through refreshLevel into ShowLevel, which zero-pads both counters and raises
 * Game_SaveLoad.sHighLevel when it is passed; refresh(true) also redraws the indicator.
 * IGiftAwardAni raises Game_SaveLoad.sGold in steps as each flying cherry lands. Ui_Misc_PopMsg is
 * a separate floating text label that destroys itself after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CommonCode;

namespace Game {

  public class Ui_Misc : MonoBehaviour {

    // show / hide obj
    [SerializeField]
    private GameObject _btnMenu;

    // gold
    [SerializeField]
    private Text _gold;
    /// <summary>
    /// Target of the flying cherries: rGoldPos is its world position, and the CommonCode.Tween on
    /// it is replayed as each cherry lands.
    /// </summary>
    [SerializeField]
    private RectTransform _goldFlyTrans;
    // level
    [SerializeField]
    private Text _level;
    // level stage
    [SerializeField]
    private Text _levelStage;

    // award ui
    [SerializeField]
    private RectTransform _levelAwardRoot;
    [SerializeField]
    private RectTransform _finalAwardRoot;
    [SerializeField]
    private Text _levelAwardMsg;
    [SerializeField]
    private RectTransform _giftAwardRoot;
    // win
    [SerializeField]
    private Text _winTitle;
    [SerializeField]
    private AnimationCurve _winTitleCurve;

    // boss hint ui
    [SerializeField]
    private RectTransform _bossHint;
    [SerializeField]
    private RectTransform _rewardHint;
    [SerializeField]
    private GameObject _quesitonRect;

    // 全局展示的数字关卡高亮显示
    [SerializeField]
    private Text _highLevelText;
    [SerializeField]
    private Text _currentLevelText;
    /// <summary>
    /// These four values are handed to Game_CamFx for the screen effect while the boss hint shows.
    /// </summary>
    [SerializeField]
    private Vector3 _colorFrom;
    [SerializeField]
    private Vector3 _colorTo;
    [SerializeField]
    private float _colorDur;
    [SerializeField]
    private AnimationCurve _colorCurve;
    [SerializeField]
    private RectTransform _currentLevelRect;
    // 展示多关指示器
    [SerializeField]
    private Image[] _numsImg;
    [SerializeField]
    private Image _skullImg;
    [SerializeField]
    private Image _skullYellowImg;

    // award
    Vector3 _bossHintPosStart;
    Vector3 _rewardHintPosStart;

    // get gold from cakes
    Tweener _goldWarnAni;

    /// <summary>
    /// These handles are kept so refreshLevelNum and ui_btnMenu can kill the skull and stage tweens
    /// before resetting them.
    /// </summary>
    Tweener _skullPosAni;
    Tweener _skullScaleAni;
    Tweener _skullColorAni;
    Tweener _levelStageColorAni;

    // 当前展示的数字关卡
    public int _currentOverLevels = 0;
    public bool    _isGetHighLevel = false;
    // 是否允许领取10 / 25关后的奖励
    public bool _isCanGetAward = true;
    // 是否允许继续游戏
    public bool _isCanContinue = true;
    bool _levelShowLock = false;

    public static Ui_Misc Inst {
      get {
        return Glb<Ui_Misc>.Inst;
      }
    }

    void Awake() {
      Glb<Ui_Misc>.Inst = this;

      // Each hint card is stored at its start position, tilted 90 degrees about x so it lies
      // edge-on, and hidden; the show methods rotate it back from there.
      _bossHint.localEulerAngles = new Vector3(90, 0f, 0f);
      _bossHintPosStart = _bossHint.localPosition;
      _bossHint.gameObject.to(false);

      _rewardHint.localEulerAngles = new Vector3(90f, 0f, 0f);
      _rewardHintPosStart = _rewardHint.localPosition;
      _rewardHint.gameObject.to(false);
    }

    public RectTransform rLevelAwardRoot {
      get {
        return _levelAwardRoot;
      }
    }

    public GameObject rQuestionRoot {
      get {
        return _quesitonRect;
      }
    }

    public RectTransform rFinalAwardRoot {
      get {
        return _finalAwardRoot;
      }
    }

    public RectTransform rGoldTrans {
      get {
        return _goldFlyTrans;
      }
    }

    public Vector3 rGoldPos {
      get {
        return _goldFlyTrans.position;
      }
    }

    public Text rLevelAwardMsg {
      get {
        return _levelAwardMsg;
      }
    }

    public Text rWinTitle {
      get {
        return _winTitle;
      }
    }

    public AnimationCurve rWinTitleCurve {
      get {
        return _winTitleCurve;
      }
    }

    void Start() {
      refresh();
    }

    public void show(bool showGold, bool showLevel, bool showBtnMenu, bool showHigh, bool showCurrent)
    {
      _gold.rectTransform.parent.gameObject.to(showGold);
      _currentLevelRect.gameObject.to(showLevel);
      _levelStage.rectTransform.parent.gameObject.to(showLevel);
      _btnMenu.to(showBtnMenu);
      _highLevelText.rectTransform.parent.gameObject.to(showHigh);
      _currentLevelText.rectTransform.parent.gameObject.to(showCurrent);
      // Turning the shared parent off and on again re-runs OnDisable and OnEnable on it and its
      // active children.
      _gold.rectTransform.parent.parent.gameObject.to(false);
      _gold.rectTransform.parent.parent.gameObject.to(true);
      refresh(true);
    }

    /// <summary>
    /// Gold and both level texts are redrawn on every call. The step indicator is redrawn only when
    /// asked, as show does.
    /// </summary>
    public void refresh(bool isRefreshLevel = false) {
      ShowLevel();
      if (isRefreshLevel)
      {
        refreshLevelNum();
      }
      _gold.text = Game_SaveLoad.sGold.ToString();
    }

    void refreshLevelNum() {
      // 5 cleared levels give (5-1)%5 = 4, the skull step, and 7 give 1. With 0 levels C# gives
      // -1, so no number is highlighted and the else branch runs.
      int currIndex = (_currentOverLevels - 1) % 5;
      Color color_normal;
      ColorUtility.TryParseHtmlString("#ffffff", out color_normal);
      Color color_shine;
      ColorUtility.TryParseHtmlString("#ffea01", out color_shine);
      Color color_stage;
      // Same blue as color_stageShown but with zero alpha, so the stage text starts invisible and fades in
      // through DOColor.
      ColorUtility.TryParseHtmlString("#296FC100", out color_stage);
      Color color_stageShown;
      ColorUtility.TryParseHtmlString("#296FC1FF", out color_stageShown);

      if (currIndex == 4) {
        // The skull's parent moves to x 0 and scales to 1.5 over 0.3 s. When the scale ends, the
        // stage text fades in from its zero-alpha colour.
        _skullPosAni = _skullYellowImg.transform.parent.DOLocalMove(new Vector3(0, _skullYellowImg.transform.parent.localPosition.y, 0), 0.3f);
        _skullScaleAni = _skullYellowImg.transform.parent.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.3f).OnComplete(() => {
          _levelStageColorAni = _levelStage.DOColor(color_stageShown, 0.5f);
        });

        _skullYellowImg.gameObject.SetActive(true);
        for (int i = 0; i < _numsImg.Length; i++) {
          _numsImg[i].gameObject.SetActive(false);
        }
        _levelStage.gameObject.SetActive(true);
        // The stage label is named from the resource name of the next level's cake prefab.
        _levelStage.text = cakeName(Game_Level._nextLevelData._cakePfb.rResName);
      } else {
        for (int i = 0; i < _numsImg.Length; i++) {
          _numsImg[i].gameObject.SetActive(true);
        }

        _levelStage.gameObject.SetActive(false);
        // The tweens are killed first, so a pending scale OnComplete cannot fade the stage text
        // back in after the reset below.
        if (_skullPosAni != null) {
          _skullPosAni.Kill();
        }
        if (_skullScaleAni != null) {
          _skullScaleAni.Kill();
        }
        if (_skullColorAni != null) {
          _skullColorAni.Kill();
        }
        if (_levelStageColorAni != null) {
          _levelStageColorAni.Kill();
        }
        _levelStage.color = color_stage;
        _skullYellowImg.transform.parent.localScale = Vector3.one;
        _skullYellowImg.transform.parent.localPosition = new Vector3(130f, _skullYellowImg.transform.parent.localPosition.y, 0f);

        _skullYellowImg.gameObject.SetActive(false);
      }

      for (int i = 0; i < _numsImg.Length; i++) {
        if (i == currIndex) {
          _numsImg[i].color = color_shine;
        } else {
          _numsImg[i].color = color_normal;
        }
      }
    }

    /// <summary>
    /// Maps a cake prefab resource name to its display label; any name not listed shows "BOSS
    /// FIGHT".
    /// </summary>
    string cakeName(string name) {
      switch (name) {
        case "cake_4": return "roly-poly";
        case "cake_5": return "vinyl";
        case "cake_6": return "UFO";
        case "cake_7": return "fan";
        case "cake_8": return "volcano";
        case "cake_9": return "lucky wheel";
        case "cake_10": return "the witch";
        case "cake_11": return "Anchor";
        case "cake_12": return "compass";

        case "cake_TuZi": return "rabbit";
        case "cake_MuNaiYi": return "mummy";
        case "cake_XueRen": return "snowman";
        case "cake_XiaoChou": return "clown";
        case "cake_ChiLun": return "gear";
        case "cake_PiHuaTing": return "boat";
        case "cake_HuaShi": return "painter";
        case "cake_KuLou": return "skull";
        case "cake_": return "a";
      }

      return "BOSS FIGHT";
    }

    /// <summary>
    /// Adds the given number of cleared levels and raises the saved best when it is passed. The
    /// record is updated here, before ShowLevel compares against it, so _isGetHighLevel is set
    /// here too.
    /// </summary>
    public void refreshLevel(int addedLevels) {
      _currentOverLevels += addedLevels; 
      if (_currentOverLevels > Game_SaveLoad.sHighLevel) {
        _isGetHighLevel = true;
        Game_SaveLoad.sHighLevel = _currentOverLevels; 
      }

      ShowLevel();
    }

    void ShowLevel()
    {
      if (_currentOverLevels < 10)
      {
        // Both counters are padded to three digits: 7 shows "007", 42 shows "042", 123 shows
        // "123".
        _currentLevelText.text = "00" + _currentOverLevels.ToString();
      } else if (_currentOverLevels >= 10 && _currentOverLevels < 100)
      {
        _currentLevelText.text = "0" + _currentOverLevels.ToString();
      } else {
        _currentLevelText.text = _currentOverLevels.ToString();
      }

      // A new best reached without going through refreshLevel sets _isGetHighLevel here.
      if (_currentOverLevels > Game_SaveLoad.sHighLevel) {
        _isGetHighLevel = true;
        Game_SaveLoad.sHighLevel = _currentOverLevels;
      }

      if (Game_SaveLoad.sHighLevel < 10)
      {
        _highLevelText.text = "00" + Game_SaveLoad.sHighLevel.ToString();
      } else if (Game_SaveLoad.sHighLevel >= 10 && Game_SaveLoad.sHighLevel < 100)
      {
        _highLevelText.text = "0" + Game_SaveLoad.sHighLevel.ToString();
      } else {
        _highLevelText.text = Game_SaveLoad.sHighLevel.ToString();
      }
    }

    public void setLevelShowLock(bool b) {
      _levelShowLock = b;
    }

    /// <summary>
    /// The card appears at its start point and rotates flat in 0.3 s, with sound and the screen
    /// effect. After a 0.9 s delay it moves 2024 units down in z over 0.5 s, then is tilted back to
    /// 90 degrees and hidden, and the effect is turned off, so the next call starts from the same
    /// state.
    /// </summary>
    public void showBossHint() {
      _bossHint.gameObject.to(true);
      _bossHint.localPosition = _bossHintPosStart;
      _bossHint.DOLocalRotate(Vector3.zero, 0.3f).SetEase(Ease.OutBack);
      Vals.Inst._snd._snd_boss_hint.loaded.play(-1f);
      Game_CamFx.Inst.show(eCamFxType.screenEffect, true, _colorFrom, _colorTo, _colorDur, _colorCurve);
      var toPos = _bossHintPosStart;
      toPos.z -= 2024f;
      _bossHint.DOLocalMove(toPos, 0.5f).SetDelay(0.9f).SetEase(Ease.OutCirc).OnComplete(() => {
        _bossHint.localEulerAngles = new Vector3(90f, 0f, 0f);
        _bossHint.gameObject.to(false);
        Game_CamFx.Inst.show(eCamFxType.screenEffect, false);
      });
    }

    public void showRewardHint() {
      _rewardHint.gameObject.to(true);
      _rewardHint.localPosition = _rewardHintPosStart;
      // Unlike the boss card, this one settles at a 6 degree z tilt, slides 1024 units along x and
      // uses no screen effect.
      _rewardHint.DOLocalRotate(new Vector3(0f, 0f, 6f), 0.3f).SetEase(Ease.OutBack);
      Vals.Inst._snd._snd_boss_hint.loaded.play(-1f);
      var toPos = _rewardHintPosStart;
      toPos.x += 1024;
      _rewardHint.DOLocalMove(toPos, 0.5f).SetDelay(0.9f).SetEase(Ease.OutCirc).OnComplete(() => {
        _rewardHint.localEulerAngles = new Vector3(90f, 0f, 0f);
        _rewardHint.gameObject.to(false);
      });
    }


    // btn
    //  ________________________________
    // / btn start                      \
    // \ ______________________________ /
    public void ui_btnMenu()
    {
      _btnMenu.to(false);
      if (_skullPosAni != null) {
        _skullPosAni.Kill();
      }
      if (_skullScaleAni != null) {
        _skullScaleAni.Kill();
      }
      if (_skullColorAni != null) {
        _skullColorAni.Kill();
      }
      if (_levelStageColorAni != null) {
        _levelStageColorAni.Kill();
      }
      Game_Level.rCurLevel.stop();
      Game_Level._nextTwoLevelData = null;

      InitLevelData();

      Vals.Inst._snd._snd_ui_button_pressed.loaded.play();
    }

    /// <summary>
    /// Resets only this run's counters and flags; Game_SaveLoad.sHighLevel is left as it is, so the
    /// best level is kept.
    /// </summary>
    public void InitLevelData() {
      _currentOverLevels = 0;
      _isGetHighLevel = false;
      _isCanGetAward = true;
      _isCanContinue = true;
    }

    // start ie
    public void StartIE(getCherryData data, System.Action onFinished = null) {
      StartCoroutine(IGiftAwardAni(data, onFinished));
    }

    public IEnumerator IGiftAwardAni(getCherryData data, System.Action onFinished = null) {
      Ui_GlbMask.to(true);

      // Start and end gold are read once before the loop, so every landing lerps between the same
      // two values.
      var curGold = Game_SaveLoad.sGold;

      var resGold = curGold + data.cherry;

      var targetPos = Inst.rGoldPos;
      var goldTween = Inst.rGoldTrans.GetComponent<CommonCode.Tween>();

      var flyCherryPfb = Vals.Inst._fx._flyCherryUnLight.loaded;
      var flyCount = 10;
      // Ten cherries are spawned 0.05 s apart at the start object's world position, each drawn at
      // sorting order 1000.
      for (var i = 0; i < flyCount; ++i) {
        var orderI = i;
        var startPos = data.startObj.transform.position;
        var flyObj = Object.Instantiate(flyCherryPfb, startPos, Quaternion.identity);
        var flyTrans = flyObj.transform;
        flyTrans.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        flyTrans.GetComponent<Renderer>().sortingOrder = 1000;

        var disVec = targetPos - startPos;
        // The midpoint is 40% of the way to the target, turned by a random -30 to 40 degrees about
        // z, so each cherry curves differently.
        var midPos = startPos + CommonCode.Ex.rotateZ(disVec * 0.4f, Random.Range(-30f, 40f));

        var movePath = new Vector3[] {startPos, midPos, targetPos};
        flyObj.GetComponent<Game_FlyCherryUnLight>().setBright(data.bright);
        flyTrans.DOPath(
          movePath,
          0.6f,
          PathType.CatmullRom,
          PathMode.Full3D, 10
        ).SetEase(
          Ease.InExpo
        ).OnComplete(() => {
          goldTween.replay();
          CommonCode.Ex_GameObject.safeDestroy(flyObj);
          // With 200 gold and 50 cherries, the first landing gives factor 0.1, so 205, and the
          // tenth gives 1.0, so 250; each value is cut to int.
          float factor = (orderI + 1f) / flyCount;
          float res = Mathf.Lerp(curGold, resGold, factor);
          Game_SaveLoad.sGold = (int)res;
          Inst.refresh();
          Vals.Inst._snd._snd_get_cherry.loaded.play();
        });

        flyTrans.DOScale(0.4f, 0.6f).SetEase(Ease.InExpo);
        yield return new WaitForSeconds(0.05f);
      }
      // The last cherry flies 0.6 s after it is spawned, so 0.65 s covers its landing. Then the
      // callback runs, the mask is lifted and gold is set to exactly resGold.
      yield return new WaitForSeconds(0.65f);
      if (onFinished != null) {
        onFinished();
      }
      Ui_GlbMask.to(false);
      Game_SaveLoad.sGold = resGold;
      Inst.refresh();
    }

    // ani
    public void GoldWarn() {
      // Channels are given from 0 to 255 and divided by 255 for Color. The tween flashes toward
      // the warning colour in eight 0.2 s loops.
      var startColor = new float[] {255f, 246f, 0f};
      var warnColor = new float[] {255f, 60f, 0f};
      // A running warning is killed and the colour reset first, so a new warning starts from the
      // base colour and not from a mid-flash one.
      if (_goldWarnAni != null) {
        _goldWarnAni.Kill();
        _gold.color = new Color(startColor[0] / 255, startColor[1] / 255, startColor[2] / 255);
      }
      _goldWarnAni = _gold.DOColor(new Color(warnColor[0] / 255, warnColor[1] / 255, warnColor[2] / 255), 0.2f).SetLoops(8).OnComplete(()=> {
        _gold.color = new Color(startColor[0] / 255, startColor[1] / 255, startColor[2] / 255);
      });
    }
  }

  public class Ui_Misc_PopMsg : MonoBehaviour {
    [SerializeField]
    Text _msg;
    // self
    RectTransform _rect;
    // 间隔, 销毁自己
    [SerializeField]
    float _time = 1f;

    void Awake() {
      _rect = transform as RectTransform;
    }

    public RectTransform rRect {
      get {
        return _rect;
      }
    }

    public void init(string msg, Vector3 worldPos) {

      _msg.text = msg;
      // The label is moved 3 units lower in z than the given world point before it is placed.
      worldPos.z -= 3f;
      _rect.position = worldPos;
      _rect.localScale = new Vector3(2.5f, 2.5f, 2.5f);
    }

    void Start() {
      // A zero or negative _time keeps the label until something else destroys it.
      if (_time > 0f) {
        CommonCode.Ex.delayCall(_time, () => {
          // A destroyed Unity object compares equal to null, so this skips the destroy when the
          // label is already gone.
          if (this != null) {
            CommonCode.Ex_GameObject.safeDestroy(gameObject);
          }
        });
      }
    }
  }
}
