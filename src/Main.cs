/*
 * Startup component that shows the preloading UI, caps the frame rate at 60 and prepares save
 * data. It seeds defaults when no candle is selected, applies the sound settings and sets the
 * endless level index. Its coroutine can show an evaluate prompt and wait until CloseEvaluate is
 * called. It then runs Preload.init, destroys the preloading UI, creates the battle scene and
 * title UI, loads the level objects and destroys its own GameObject.
 */
using UnityEngine;
using System.Collections;
using CommonCode;
using Game;

public class Main : MonoBehaviour
{
    [SerializeField] Data_Level _testLevel;
    [SerializeField] GameObject _uiPreloading;
    [SerializeField] int _testInt;

    const float _whScale = 0.75f; // width/height


    void Awake()
    {
        if (_uiPreloading != null) _uiPreloading.to(true);

        Debug.Log("app start");


        // The discard evaluates Glb.Obj before anything else runs; the value itself is not used.
        _ = Glb.Obj;

        Application.targetFrameRate = 60;


        if (_testLevel != null)
        {
        }


        init();
    }


    void init()
    {
        // No selected candle is treated as a first run, so the starting candle, gold and scores
        // are written here.
        if (Game_SaveLoad.sSelectCandle.isNull())
        {
            string[] types = Vals.Inst.getCandleBookTypes();
            // The default is the first candle of the first candle-book type, and it is unlocked as
            // well as selected.
            string defaultCandle = Vals.Inst.getCandles(types[0])[0]._candle.rResName;

            Game_SaveLoad.sSelectCandle = defaultCandle;
            Game_SaveLoad.unlockCandle(defaultCandle);
            Game_SaveLoad.sEvaluate = false;
            Game_SaveLoad.sGold = Config_Dalvetor.Inst._startGoldNum;

            Game_SaveLoad.sHighScore = 0;
            Game_SaveLoad.sHighLevel = 0;
        }

        ++Game_SaveLoad.sEnterGame;
        if (!PlayerPrefs.HasKey("sIsShowAd")) Game_SaveLoad.sIsShowAd = true;

        SndMgr.Inst.BgmMute = !Game_SaveLoad.sGameBgm;
        SndMgr.Inst.SndMute = !Game_SaveLoad.sGameSound;

        RenderSettings.fog = true;

        if (_testLevel == null)
        {
            int endlessIndex = Game_SaveLoad.sStayLevelIndexEndless;
            Data_Level level = Vals.Inst.getLevelData_Endless(endlessIndex);
            if (level != null)
            {
                int newIndex = Vals.Inst.getLevelStartIndex_Endless(endlessIndex);
                Game_SaveLoad.sStayLevelIndexEndless = newIndex;
            }
        }

        // _testInt counts from 1: a value of 3 starts at endless index 2. Zero or less resets the
        // index to 0 and clears the high-level flag.
        if (_testInt > 0)
        {
            Game_SaveLoad.sStayLevelIndexEndless = _testInt - 1;
            Ui_Misc.Inst._currentOverLevels = _testInt - 1;
        }
        else
        {
            Game_SaveLoad.sStayLevelIndexEndless = 0;
            Ui_Misc.Inst._currentOverLevels = 0;
            Ui_Misc.Inst._isGetHighLevel = false;
        }

        StartCoroutine(coPreload());
    }


    static bool _isCloseEvaluate = false;
    public static void CloseEvaluate()
    {
        _isCloseEvaluate = true;
    }
    IEnumerator coPreload()
    {
        // The prompt appears when no evaluation is recorded and the launch count has reached the
        // threshold. The count then resets, so the prompt returns after that many more launches.
        if (!Game_SaveLoad.sEvaluate && Game_SaveLoad.sEnterGame >= Vals.Inst._game._evaluateShowNum)
        {
            Game_SaveLoad.sEnterGame = 0;

            Glb.glbInst(Vals.Inst._ui._uiEvaluate.loaded);
            Ui_Misc.Inst.show(false, false, false, false, false);

            while (!_isCloseEvaluate) yield return null;
        }


        // A null UI means no progress is reported during the preload.
        yield return Preload.init(null);


        _uiPreloading.safeDestroy();


        Glb.glbInst(Vals.Inst._sceneBattle.loaded).GetComponent<Game_Scene>().enterCam(1.0f);


        Glb.glbInst(Vals.Inst._ui._uiTitle.loaded);


        Game_Level.loadObjsAndScene();


        // The coroutine runs on this object, so destroying it has to be the last step.
        Destroy(gameObject);
    }
}
