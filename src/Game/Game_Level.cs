/*
 * Runs the endless cake levels. It builds the current and next cake objects with candles placed on
 * their surfaces, starts each level through a factory-made IGame_Level, and waits in a coroutine
 * for it to end. On a win, when isEndLevel_Endless is false for the saved index, the next cake
 * slides into place, the cake two indices ahead is preloaded, and the next level starts; otherwise
 * an award sequence grants a candle or gold and rebuilds the scene. A loss rewinds the saved index
 * to the start index given by getLevelStartIndex_Endless and opens a lose or high-score screen.
 * All state is static and shared: coRunNewLevel, coLevelEnd and coFinalLevelEnd read and swap the
 * cake objects and level data, and the award coroutines wait on flags cleared by endRandAward and
 * endGetAward.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using System;
using System.Linq;
using CommonCode;

using Color = UnityEngine.Color;
using Factory = CommonCode.Factory;
using Tween = DG.Tweening.Tween;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

namespace Game{
    /// <summary>
    /// Static level controller whose fields are shared by loadObjsAndScene, change and the win and
    /// lose coroutines, so the slot objects and data are swapped in place as levels advance.
    /// </summary>
    public static class Game_Level{
        /// <summary>
        /// Data for the cake in the current slot; loadObjsAndScene sets it from the saved index,
        /// and coLevelEnd restarts with it.
        /// </summary>
        public static Data_Level _currentLevelData;
        /// <summary>
        /// Data matched to _nextLevelObj; on a non-final win it is chosen using isLoad and
        /// _nextTwoLevelData, then passed to change to start the next level.
        /// </summary>
        public static Data_Level _nextLevelData;
        /// <summary>
        /// Data of the cake preloaded two indices ahead, promoted into _nextLevelData on the
        /// following win; null when nothing was preloaded or after loadObjsAndScene.
        /// </summary>
        public static Data_Level _nextTwoLevelData;
        /// <summary>
        /// Cake the running level plays on; it is handed to IGame_Level.init and destroyed or
        /// hidden when the level ends.
        /// </summary>
        static GameObject _curLevelObj;
        /// <summary>
        /// Cake waiting in the next slot; after a win it becomes _curLevelObj and the preloaded
        /// cake takes its place.
        /// </summary>
        static GameObject _nextLevelObj;
        /// <summary>
        /// Must be assigned before HideBlock runs, since HideBlock reads its Count directly.
        /// </summary>
        public static List<GameObject> _lockCandles;
        /// <summary>
        /// True right after loadObjsAndScene; the first non-final win then keeps the _nextLevelData
        /// set there instead of promoting a preload, and clears the flag.
        /// </summary>
        static bool isLoad = false;

        public static void loadObjsAndScene(){
            // Cakes from a previous run are destroyed first, so the slots hold only the cakes
            // built below.
            Ex_GameObject.safeDestroy(_curLevelObj);
            _curLevelObj = null;
            Ex_GameObject.safeDestroy(_nextLevelObj);
            _nextLevelObj = null;

            Game_Scene_Battle scene = Glb<Game_Scene_Battle>.Inst;
            // A level is already running, so the camera is sent back to the start position. The -1
            // duration makes transTo snap it there at once.
            if (_curLevel != null){
                Transform camTrans = Camera.main.transform;
                Transform endPosTrans = scene.getScenePos(Game_Scene._pos_startCam);
                camTrans.transTo(endPosTrans, -1f, null, Ease.InOutSine);
            }

            // The saved stay index picks the pair of levels; for example, index 3 builds level 3
            // in the current slot and level 4 in the next slot.
            int startLevelIndex = Game_SaveLoad.sStayLevelIndexEndless;            
            Data_Level curLevelData = Vals.Inst.getLevelData_Endless(startLevelIndex);
            Data_Level nextLevelData = Vals.Inst.getLevelData_Endless(startLevelIndex + 1);

            _currentLevelData = curLevelData;
            _nextLevelData = nextLevelData;
            isLoad = true;
            // Both cakes are built afresh below from the looked-up data, so a cake preloaded two
            // steps ahead during the last win is dropped and _nextLevelData stays matched to the
            // cake in the next slot.
            if (_nextTwoLevelData != null){
                _nextTwoLevelData = null;
            }

            // With no data at the saved index, level 0 is used for the current cake.
            if (curLevelData == null){
                _currentLevelData = curLevelData = Vals.Inst.getLevelData_Endless(0);
                _nextTwoLevelData = null;
            }           

            Transform curPos = scene.getScenePos(Game_Scene._pos_curLevelObj);
            Transform nextPos = scene.getScenePos(Game_Scene._pos_nextLevelObj);

            // The cake is named after its prefab resource name, which changeCakeLight uses here
            // and on the win path as the light key.
            _curLevelObj = Object.Instantiate(curLevelData._cakePfb.loaded, curPos.position, Quaternion.identity);
            _curLevelObj.name = curLevelData._cakePfb.rResName;
            _curLevelObj.transform.parent = scene.rTrans;
            loadBlocks(_curLevelObj, curLevelData);

            // The next slot stays empty when the index after the current one has no data.
            if (nextLevelData != null){
                _nextLevelObj = Object.Instantiate(nextLevelData._cakePfb.loaded, nextPos.position, Quaternion.identity);
                _nextLevelObj.name = nextLevelData._cakePfb.rResName;
                _nextLevelObj.transform.parent = scene.rTrans;

                // local blocks
                loadBlocks(_nextLevelObj, nextLevelData);
            }

            // cakelight set
            string levelName = curLevelData._cakePfb.rResName;
            Game_Env.Inst.changeCakeLight(levelName);
        }

        /// <summary>
        /// Places candles for each block of the level on the cake's own parts. Each block gives a
        /// point around the cake center at _disToCenter and _angle, raised 30 units. A ray cast 300
        /// units straight down on the cake layer then finds the surface. Hits on colliders without
        /// Game_ObjCakePart, or whose root is another cake, are skipped, so a neighbouring cake
        /// under the ray gets nothing. The created transforms are stored as userdata on levelObj.
        /// </summary>
        private static void loadBlocks(this GameObject levelObj, Data_Level levelData){
            Data_Level_Block[] blocks = levelData._block;
            // With no blocks, no candles are made and no userdata list is set on the cake.
            if (blocks == null || blocks.Length < 1) return;
            GameObject candleSample = null;

            Transform levelTrans = levelObj.transform;
            Vector3 centerPos = levelTrans.position;
            centerPos.y += 30f;
            List<Transform> candles = new List<Transform>();
            for (int i = 0, count = blocks.Length; i < count; i++){
                Data_Level_Block curBlock = blocks[i];
                switch (curBlock._blockType){
                    case eBlock_Type.Block:
                    default:
                        // Block, and any type not listed, uses the level's own candle prefab when
                        // its resource name passes isNotNull; otherwise it uses the default candle
                        // sample.
                        candleSample = levelData._candlePfb.rResName.isNotNull()? levelData._candlePfb.loaded : Vals.Inst._candleSampleDefault.loaded;
                        break;
                    case eBlock_Type.Cherry:
                        candleSample = Vals.Inst._cherryDefault.loaded;
                        break;
                }

                Vector3 curOffsetVec = new Vector3(0f, 0f, curBlock._disToCenter);
                // The angle is negated before the Y rotation. For example, distance 5 at angle 90
                // gives an offset of (5, 0, 0).
                curOffsetVec = curOffsetVec.rotateY(-curBlock._angle);
                Vector3 curPos = centerPos + curOffsetVec;
                // The ray starts 30 units above the center and reaches 270 units below it. Every
                // matching hit gets a candle, not just the first, so stacked parts of the same
                // cake each receive one.
                RaycastHit[] hits = Physics.RaycastAll(curPos, Vector3.down, 300f, eLayer.cake.toBit());
                foreach (RaycastHit hit in hits){
                    var curHit = hit.collider.GetComponent<Game_ObjCakePart>();
                    if (curHit == null) continue;
                    if (curHit.rRootObj != levelObj) continue;

                    Vector3 hitPos = hit.point;
                    GameObject candleObj = Object.Instantiate(candleSample, hitPos, Quaternion.identity);
                    Transform candleTrans = candleObj.transform;
                    // The candle is parented to the part it sits on, so it follows that part's
                    // transform.
                    candleTrans.parent = hit.collider.transform;
                    candleTrans.position = hitPos;
                    candles.Add(candleTrans);
                }
            }
            // The list holds every candle made for this cake across all blocks.
            levelObj.setUserdata(candles);
        }

        /// <summary>
        /// Deactivates one randomly chosen lock candle among those still active in the hierarchy;
        /// it does nothing when none are active.
        /// </summary>
        public static void HideBlock(){
            if (_lockCandles.Count < 1) return;

            var tmpList = new List<GameObject>();
            for (int i = 0; i < _lockCandles.Count; i++){
                if (_lockCandles[i].activeInHierarchy){
                    tmpList.Add(_lockCandles[i]);
                }
            }
                
            if (tmpList.Count < 1) return;
            // The int overload of Range excludes its upper bound, so ran is always a valid index:
            // with 3 active candles it is 0, 1 or 2.
            int ran = UnityEngine.Random.Range(0, tmpList.Count);
            tmpList[ran].SetActive(false);
        }

        /// <summary>
        /// Looks up endless level data by index and starts it; an index with no data is logged and
        /// nothing starts.
        /// </summary>
        public static void change(int index, bool levelReset = false){
            Data_Level curLevelData = Vals.Inst.getLevelData_Endless(index);
            if (curLevelData == null){
                CommonCode.Ex.log("no level index : " + index);
                return;
            }
            change(curLevelData, levelReset);
        }

        public static void change(string levelId, bool levelReset = false){
            // For example, levelId "cake01" loads the Data_Level asset at the Resources path
            // "prefab/level/cake01".
            string resPath = string.Format("prefab/level/{0}", levelId);
            Data_Level curLevelData = Resources.Load<Data_Level>(resPath);
            if (curLevelData == null){
                CommonCode.Ex.log("no level at path : " + resPath);
                return;
            }
            change(curLevelData, levelReset);
        }
            
        public static IGame_Level rCurLevel{
            get{
                return _curLevel;
            }
        }

        public static int rLoseLevelIndex{
            get{
                return _loseLevelIndex;
            }
        }

        /// <summary>
        /// Starts the coroutine that runs levelData. With levelReset, _curLevel is cleared, so the
        /// coroutine takes the first-run path, which also moves the camera to the start position.
        /// Otherwise the existing level is replaced without that camera move.
        /// </summary>
        public static void change(Data_Level levelData, bool levelReset = false){
            if (levelReset){
                _curLevel = null;
            }
            _levelData = levelData;
            Glb.startCo(coRunNewLevel(levelData));

            // Each started level counts the ad-continue cooldown down by one, stopping at zero.
            // The continue count is refilled from config while _currentOverLevels is 1.
            if (UnityAndroid._rtAdContinueCd > 0) UnityAndroid._rtAdContinueCd--;
            if (Ui_Misc.Inst._currentOverLevels == 1) UnityAndroid._rtAdContinueNum = Config_Dalvetor.Inst._adContinueNum;
        }

        /// <summary>
        /// Resumes the current level rather than creating one. This needs _curLevel already set,
        /// because with null data only the continue branch of coRunNewLevel avoids reading
        /// levelData.
        /// </summary>
        public static void continuePlay(){
            Glb.startCo(coRunNewLevel(null, true));
        }

        /// <summary>
        /// Saved stay index at the moment of the last loss; -1 until a level is lost.
        /// </summary>
        static int _loseLevelIndex = -1;

        /// <summary>
        /// Running level. When it is null, the next coRunNewLevel creates one and moves the camera;
        /// it is cleared by levelReset, the no-result end path and coFinalLevelEnd.
        /// </summary>
        static IGame_Level _curLevel;
        static Data_Level _levelData;
        /// <summary>
        /// Raised when an award sequence starts; the award coroutines wait each frame until
        /// endRandAward clears it.
        /// </summary>
        static bool _stayRandAward;
        /// <summary>
        /// Raised with _stayRandAward; the award coroutines wait on it again before handing out the
        /// candle or gold.
        /// </summary>
        static bool _stayGetAward;
        static bool _stayHighScore;

        /// <summary>
        /// Drives one level from start to result. It creates and starts an IGame_Level (or
        /// continues the current one), polls isEnd each frame, and runs coEnd. It then branches on
        /// the status: win, lose, or any other status, which rewinds the saved index and reloads
        /// the title. A non-final win ends by calling change, which starts a new run of this
        /// coroutine for the next cake.
        /// </summary>
        static IEnumerator coRunNewLevel(Data_Level levelData, bool isContinuePlay = false){
            Ui_Misc.Inst.setLevelShowLock(false);

            // This is checked before the counter is incremented. With _soonRestartBelowStage set
            // to 4 the divisor is 3, so continuing is allowed again when _currentOverLevels is 1,
            // 4, 7 and so on. A _soonRestartBelowStage of 1 makes the divisor zero.
            if ((Ui_Misc.Inst._currentOverLevels - 1) % (Vals.Inst._game._soonRestartBelowStage - 1) == 0){
                Ui_Misc.Inst._isCanContinue = true;
            }

            // Only a new level counts toward _currentOverLevels; a continue leaves it unchanged
            // and turns off _isCanContinue.
            if (levelData != null){
                Ui_Misc.Inst._currentOverLevels++;
            }else{
                Ui_Misc.Inst._isCanContinue = false;
            }

            Game_Scene_Battle scene = Glb<Game_Scene_Battle>.Inst;
            if (_curLevel == null){
                Ui_Misc.Inst.show(true, true, false, true, true);
                // The factory is asked for the enum name of _levelType, and the result is cast
                // with as, so a result that is not an IGame_Level becomes null.
                _curLevel = Factory.create(levelData._levelType.ToString()) as IGame_Level;
                _curLevel.init(levelData, _curLevelObj);

                Transform camTrans = Camera.main.transform;
                Transform endPosTrans = scene.getScenePos(Game_Scene._pos_startCam);
                camTrans.transTo(endPosTrans, 1f, null, Ease.InOutSine);

                _curLevel.start();
            }else{
                if (isContinuePlay == false){
                    // 普通開始新關卡
                    Ui_Misc.Inst.show(true, true, false, true, true);
                    _curLevel = Factory.create(levelData._levelType.ToString()) as IGame_Level;
                    _curLevel.init(levelData, _curLevelObj);
                    _curLevel.start();
                }else{
                    // 繼續前關卡
                    Ui_Misc.Inst.show(true, true, true, true, true);
                    _curLevel.continuePlay();
                }
            }

            // isEnd is checked once before the first yield, so a level that ends at once skips the
            // wait.
            eLevelStatus levelStatus = _curLevel.isEnd();
            while (levelStatus == eLevelStatus.run){
                yield return null;
                levelStatus = _curLevel.isEnd();
            }

            // The battle UI stays hidden through coEnd, and _isStartHit is reset only after coEnd
            // finishes.
            Glb<Ui_Battle>.Inst.gameObject.to(false);
            yield return _curLevel.coEnd();
            Glb<Ui_Battle>.Inst._isStartHit = false;

            if (levelStatus == eLevelStatus.win){
                Ui_Misc.Inst.show(true, false, false, true, true);

                // 贏
                bool isEndLevel = Vals.Inst.isEndLevel_Endless(Game_SaveLoad.sStayLevelIndexEndless);
                if (isEndLevel){
                    // 打完所有寶箱 
                    Ui_Misc.Inst._isCanGetAward = false;

                    Ex_GameObject.gc();
                    // The saved index advances before the final check, so isFinalLevel_Endless
                    // below tests the index after this level.
                    Game_SaveLoad.sStayLevelIndexEndless++;

                    Transform cakeTrans = _curLevelObj.transform;
                    cakeTrans.DOKill(false);
                    // The cake is snapped to 295 degrees on X and rotated to 359.99 degrees in
                    // half a second; the non-final path uses the same tilt.
                    cakeTrans.eulerAngles = new Vector3(295f, 0f, 0f);
                    Vector3 endAngles = new Vector3(359.99f, 0f, 0f);
                    cakeTrans.DOLocalRotate(endAngles, 0.5f, RotateMode.Fast);

                    Transform curObjPos = scene.getScenePos(Game_Scene._pos_curLevelObj);
                    cakeTrans.DOMove(curObjPos.position, 0.5f);

                    Vector3 titleOffset = new Vector3(-0.6f, 1f, -6f);
                    AnimationCurve titleCurve = Ui_Misc.Inst.rWinTitleCurve;
                    Ui_Misc.Inst.rWinTitle.gameObject.to(true);
                    Vals.Inst._snd._snd_game_win.loaded.play(-1f, 1f);
                    Vals.Inst._snd._snd_boss_zoom_in.loaded.play(-1f, 1f);
                    RectTransform titleRect = Ui_Misc.Inst.rWinTitle.rectTransform;
                    titleRect.position = cakeTrans.position + titleOffset;
                    Vector3 scale = Vector3.zero;
                    titleRect.localScale = scale;
                    // The title scale follows the win curve: at tween value v the uniform scale is
                    // 0.015 times curve(v). A curve value of 1 gives 0.015, and a value of 0 hides
                    // the title.
                    DOTween.To(() => 0f, (val) => {
                        float ts = 0.015f * titleCurve.Evaluate(val);
                        scale.x = ts;
                        scale.y = ts;
                        scale.z = ts;
                        titleRect.localScale = scale;
                    }, 1f, 0.2f).SetEase(Ease.Linear);

                    yield return new WaitForSeconds(0.1f);

                    //關卡結束，結算
                    bool finalLevel = Vals.Inst.isFinalLevel_Endless(Game_SaveLoad.sStayLevelIndexEndless);
                    // For a final index, the saved index is set to 5 before coFinalLevelEnd, whose
                    // flash callback rebuilds the cakes from it through loadObjsAndScene.
                    if (finalLevel){
                        //關卡全過關，進入結算介面
                        Game_SaveLoad.sStayLevelIndexEndless = 5;
                        yield return coFinalLevelEnd();
                    }else{
                        //關卡未全過關，結算標題為Award
                        yield return coLevelEnd();
                    }
                }else{
                    /// 只是打完著一關任務 未關完
                    //此関卡是否為Boss関卡
                    Vals.Inst._snd._snd_switch_cake.loaded.play(0.9f, 1f);
                    // isBossLevel looks one index ahead: it is true when isEndLevel_Endless holds
                    // for the level after this one.
                    bool isBossLevel = Vals.Inst.isEndLevel_Endless(Game_SaveLoad.sStayLevelIndexEndless + 1);
                    Data_Level nextLevelData = Vals.Inst.getLevelData_Endless(Game_SaveLoad.sStayLevelIndexEndless + 1);
                    // Choosing _nextLevelData: right after loadObjsAndScene, the data set there
                    // already matches the next cake. Later wins promote the preloaded data, and
                    // the data is looked up only when there is no preload.
                    if (isLoad){
                        isLoad = false;
                    }else if (_nextTwoLevelData != null){
                        _nextLevelData = _nextTwoLevelData;
                        _nextTwoLevelData = null;
                    }else{
                        _nextLevelData = nextLevelData;
                    }

                    Transform cakeTrans = _curLevelObj.transform;
                    cakeTrans.DOKill(false);
                    cakeTrans.eulerAngles = new Vector3(295f, 0f, 0f);
                    Vector3 endAngles = new Vector3(359.99f, 0f, 0f);
                    cakeTrans.DOLocalRotate(endAngles, 0.5f, RotateMode.Fast);

                    yield return new WaitForSeconds(0.6f);
                    Game_CamFx.Inst.show(eCamFxType.cakeSmall_explode, true);
                    // Candles fall before the cake is destroyed; endCandlesFall gets true here and
                    // false in the award paths.
                    _curLevel.endCandlesFall(true);
                    Ex_GameObject.safeDestroy(cakeTrans.gameObject);
                    Vals.Inst._snd._snd_boom_cake_normal.loaded.play(-1f, 1f);

                    Transform mainCamTrans = Camera.main.transform;
                    Vector3 backCamPos = mainCamTrans.position;
                    // The camera steps back 1.5 units along its view, 1 unit down and 1 unit
                    // right, and adds a small local tilt, all over 0.5 seconds.
                    backCamPos -= mainCamTrans.forward * 1.5f;
                    backCamPos.y -= 1f;
                    backCamPos.x += 1f;
                    mainCamTrans.DOMove(backCamPos, 0.5f).SetEase(Ease.OutQuad);
                    Vector3 backAngles = new Vector3(-1f, -2f, 0f);
                    mainCamTrans.DOLocalRotate(backAngles, 0.5f, RotateMode.LocalAxisAdd);

                    CommonCode.Ex.delayCall(0.5f, () =>{
                        Transform camPos = scene.getScenePos(Game_Scene._pos_startCam);
                        mainCamTrans.transTo(camPos, 0.5f, null, Ease.InQuad);
                    });

                    // The hint depends on the next level's type: a Normal level shows the boss
                    // hint, and any other type shows the reward hint.
                    if (isBossLevel){
                        if (_nextLevelData._levelType == eLevelType.Game_Level_Normal){
                            Ui_Misc.Inst.showBossHint();
                        }else{
                            Ui_Misc.Inst.showRewardHint();
                        }
                    }

                    // The cake two indices ahead is built at the preload point and slides into the
                    // next slot over one second. Its data is kept in _nextTwoLevelData even when
                    // null, which makes the next win fall back to a lookup.
                    int preloadLevelIndex = Game_SaveLoad.sStayLevelIndexEndless + 2;
                    Data_Level preloadLevelData = Vals.Inst.getLevelData_Endless(preloadLevelIndex);
                    _nextTwoLevelData = preloadLevelData;
                    GameObject preloadObj = null;
                    if (preloadLevelData != null){
                        Transform preloadPos = scene.getScenePos(Game_Scene._pos_preloadLevelObjPos);
                        Transform nextPos = scene.getScenePos(Game_Scene._pos_nextLevelObj);
                        preloadObj = Object.Instantiate(preloadLevelData._cakePfb.loaded, preloadPos.position, Quaternion.identity);
                        preloadObj.name = preloadLevelData._cakePfb.rResName;
                        preloadObj.transform.parent = scene.rTrans;
                        loadBlocks(preloadObj, preloadLevelData);

                        preloadObj.transform.DOMove(nextPos.position, 1f).SetEase(Ease.InOutSine);
                    }

                    //把next關卡移至curgameobject的位置
                    if (_nextLevelObj != null){
                        Transform nextLevelPos = scene.getScenePos(Game_Scene._pos_nextLevelObj);
                        Transform curLevelPos = scene.getScenePos(Game_Scene._pos_curLevelObj);
                        // The path goes through the midpoint between the two slots, pushed 5 units
                        // on X: slots at (0,0,10) and (0,0,0) give a waypoint of (5,0,5).
                        Vector3 midPos = nextLevelPos.position + (curLevelPos.position - nextLevelPos.position) * 0.5f;
                        midPos.x += 5f;
                        Vector3[] movePath = new Vector3[] { midPos, curLevelPos.position };
                        _nextLevelObj.transform.DOPath(movePath, 1f, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.InOutSine);
                        string levelName = _nextLevelObj.name;
                        Game_Env.Inst.changeCakeLight(levelName, 1f);
                    }

                    // This waits slightly longer than the one-second slide tweens, so the cakes
                    // are in place before the slots are swapped.
                    yield return new WaitForSeconds(1.05f);
                    // The saved index advances, and a final index is replaced by 5, as on the
                    // award path.
                    Game_SaveLoad.sStayLevelIndexEndless++;
                    if (Vals.Inst.isFinalLevel_Endless(Game_SaveLoad.sStayLevelIndexEndless)){
                        Game_SaveLoad.sStayLevelIndexEndless = 5;
                    }
                    // The slots shift: the moved next cake becomes current and the preloaded cake
                    // (or null) becomes next, before change starts the next level on _curLevelObj.
                    _curLevelObj = _nextLevelObj;
                    _nextLevelObj = preloadObj;
                    change(_nextLevelData);
                }
            }else if (levelStatus == eLevelStatus.lose){
                Ui_Misc.Inst.show(true, false, false, true, true);

                // 輸
                Game_CamFx.Inst.show(eCamFxType.spd_line_fail, true);

                Transform mainCamTrans = Camera.main.transform;
                Vector3 loseCamPos = mainCamTrans.position;
                // The camera pulls back 12 units along its view over one second using the config
                // curve, with a short rotation shake.
                loseCamPos -= mainCamTrans.forward * 12f;
                mainCamTrans.DOMove(loseCamPos, 1f).SetEase(Vals.Inst._game._loseCamCurve);
                mainCamTrans.DOShakeRotation(0.5f, 1f, 36, 90f);

                int stayLevelIndex = Game_SaveLoad.sStayLevelIndexEndless;
                // The stay index is recorded as the lose index, then the saved index is rewound to
                // the start index that getLevelStartIndex_Endless gives for it.
                _loseLevelIndex = stayLevelIndex;
                int backLevelIndex = Vals.Inst.getLevelStartIndex_Endless(stayLevelIndex);
                Game_SaveLoad.sStayLevelIndexEndless = backLevelIndex;

                yield return new WaitForSeconds(0.5f);

                // 白色的淡出
                Ui_GlbMask.flashScreen(Color.white, 0.5f, 0.5f, () => {
                    Glb<Ui_Battle>.Inst.gameObject.to(false);
                    Glb<Game_Scene_Battle>.Inst.hide();
                    GameObject sceneLoseObj = Glb.glbInst(Vals.Inst._sceneLose.loaded);
                    Game_Scene sceneLose = sceneLoseObj.GetComponent<Game_Scene>();
                    sceneLose.gameObject.to(true);
                    sceneLose.enterCam();

                    // Below _soonRestartBelowStage cleared levels, the high-score screen opens
                    // with argument 2 when _isGetHighLevel is set; otherwise the quick-restart
                    // lose screen opens.
                    if (Ui_Misc.Inst._currentOverLevels < Vals.Inst._game._soonRestartBelowStage){
                        if (Ui_Misc.Inst._isGetHighLevel){
                            Glb<Ui_Battle>.Inst.gameObject.to(false);
                            Glb<Game_Scene_Battle>.Inst.hide();
                            var uiScene = Glb.glbInst(Vals.Inst._sceneHighScore.loaded).GetComponent<Game_Scene>();

                            uiScene.gameObject.to(true);
                            uiScene.enterCam();
                            var highScoreUi = Glb.glbInst(Vals.Inst._ui._uiHighScore.loaded).GetComponent<Ui_HighScore>();
                            var args = new List<object>();
                            args.Add(2);
                            highScoreUi.init(args.ToArray());
                        }else{
                            // 立刻重新開始
                            var loseUi = Glb.glbInst(Vals.Inst._ui._uiLose_SoonRestart.loaded);
                            var loseUiFormat = loseUi.GetComponent<Ui_Generic>();
                            loseUiFormat.init(_curLevel.rLevelData);
                        }
                    }else{
                        // From that count on, the high-score screen opens with argument 1 only
                        // when all of these hold: a high level, no ad continue, no free continue,
                        // and an available gold ad. Every other case opens the regular lose
                        // screen.
                        if (Ui_Misc.Inst._isGetHighLevel && !UnityAndroid.Inst.canAdContinue() && !Ui_Misc.Inst._isCanContinue && UnityAndroid.Inst.canAdGold()){
                            Glb<Ui_Battle>.Inst.gameObject.to(false);
                            Glb<Game_Scene_Battle>.Inst.hide();
                            var uiScene = Glb.glbInst(Vals.Inst._sceneHighScore.loaded).GetComponent<Game_Scene>();

                            uiScene.gameObject.to(true);
                            uiScene.enterCam();
                            var highScoreUi = Glb.glbInst(Vals.Inst._ui._uiHighScore.loaded).GetComponent<Ui_HighScore>();
                            var args = new List<object>();
                            args.Add(1);
                            highScoreUi.init(args.ToArray());
                        }else{
                            var loseUi = Glb.glbInst(Vals.Inst._ui._uiLose.loaded);
                            var loseUiFormat = loseUi.GetComponent<Ui_Generic>();
                            loseUiFormat.init(_curLevel.rLevelData);
                        }
                    }
                },null);
            }else{
                // Any status other than win or lose rewinds the saved index like a loss and clears
                // _curLevel. It then rebuilds the battle scene and cakes in the flash callback
                // before opening the title UI.
                int stayLevelIndex = Game_SaveLoad.sStayLevelIndexEndless;
                int backLevelIndex = Vals.Inst.getLevelStartIndex_Endless(stayLevelIndex);
                Game_SaveLoad.sStayLevelIndexEndless = backLevelIndex;
                _curLevel = null;
                Ui_GlbMask.flashScreen(Color.white, 0.5f, 0.5f, () => {
                    var sceneBattleObj = Glb.glbInst(Vals.Inst._sceneBattle.loaded);
                    var sceneBattle = sceneBattleObj.GetComponent<Game_Scene>();
                    sceneBattle.enterCam(1f);
                    loadObjsAndScene();
                    Glb.glbInst(Vals.Inst._ui._uiTitle.loaded);
                }, null);
            }
        }

        /// <summary>
        /// Releases the wait on _stayRandAward in the award coroutines.
        /// </summary>
        public static void endRandAward(){
            _stayRandAward = false;
        }

        /// <summary>
        /// Releases the wait on _stayGetAward, letting the award coroutines finish handing out the
        /// candle or gold.
        /// </summary>
        public static void endGetAward(){
            _stayGetAward = false;
        }

        public static void endHighScore(){
            _stayHighScore = false;
        }

        /// <summary>
        /// Award sequence used when more levels follow. The camera flies toward the cake while it
        /// explodes, a gift and the win UI appear, and the code waits for endRandAward. It then
        /// grants either a locked candle or a random gold award and waits for endGetAward. Finally,
        /// it rebuilds the scene under a white flash before starting the current level again.
        /// </summary>
        static IEnumerator coLevelEnd(){
            // Both flags are raised at the start, so an end call made before this point is
            // overwritten and the waits below need a fresh call.
            _stayRandAward = true;
            _stayGetAward = true;
            Transform cakeTrans = _curLevelObj.transform;
            Vector3 cakeCenterPos = cakeTrans.position;

            Transform mainCamTrans = Camera.main.transform;
            Vector3 winCamDir = (cakeCenterPos - mainCamTrans.position).normalized;
            // The flight target is 144 units (120 × 3 / 2.5) along the direction from the camera
            // to the cake.
            Vector3 winCamPos = mainCamTrans.position + winCamDir * 120f * 3f / 2.5f;
            CommonCode.Ex.delayCall(0.3f ,() => {
                cakeTrans.gameObject.to(false);
                Game_CamFx.Inst.show(eCamFxType.cake_explode, true);
                _curLevel.endCandlesFall(false);
            });

            // 拉攝影機窗
            Game_CamFx.Inst.show(eCamFxType.spd_line, true);

            // 攝影機位移 - 位移 + 轉方向
            Vector3 startDir = mainCamTrans.forward;
            Tween camMoveTween = mainCamTrans.DOMove(winCamPos, 3f).SetEase(Vals.Inst._game._levelEndCamCurve);
            // The turn tween lerps the view direction from its start to the cake direction in one
            // second, ahead of the three-second move.
            Tween camTurnTween = DOTween.To(() => {
                return 0f;
            }, (val) => {
                Vector3 dir = Vector3.Lerp(startDir, winCamDir, val);
                mainCamTrans.forward = dir.normalized;
            }, 1f, 1f).SetEase(Ease.InOutQuad);

            yield return new WaitForSeconds(0.6f);
            Ui_Misc.Inst.rWinTitle.gameObject.to(false);

            // 關資效果
            CommonCode.Ex.delayCall(0.3f, () => {
                Game_CamFx.Inst.show(eCamFxType.spd_line, false);
            });

            Game_Env.Inst.changeLight("award", 0.3f);
            Game_CamFx.Inst.show(eCamFxType.randAward, true);

            yield return new WaitForSeconds(0.1f);

            // 禮物出現
            var levelAwardRoot = Ui_Misc.Inst.rLevelAwardRoot;
            Ui_Misc.Inst.rQuestionRoot.gameObject.to(true);
            levelAwardRoot.gameObject.to(true);
            // The award root starts 15000 units back on local Z and moves to its local origin in
            // 0.3 seconds.
            levelAwardRoot.localPosition = new Vector3(0f, 0f, 15000f);
            levelAwardRoot.DOLocalMove(Vector3.zero, 0.3f).SetEase(Vals.Inst._game._levelAwardMoveCurve);

            Game_CamFx.Inst.show(eCamFxType.randAwardLight, true);

            yield return new WaitForSeconds(0.3f);

            // wind相關
            Glb.glbInst(Vals.Inst._ui._uiWin.loaded);

            // win結束
            while (_stayRandAward){
                yield return null;
            }

            // 防止手長太快 還沒停止動作機器就壞掉 改以傳統方式停止動作
            if (camMoveTween.IsPlaying()){
                camMoveTween.Kill(false);
                mainCamTrans.position = winCamPos;
            }
            if (camTurnTween.IsPlaying()){
                camTurnTween.Kill(false);
                mainCamTrans.forward = winCamDir.normalized;
            }

            // 震動
            mainCamTrans.DOShakePosition(1f, 0.5f, 10, 90f, false, true);
            Game_CamFx.Inst.show(eCamFxType.randAward, false);
            Game_CamFx.Inst.show(eCamFxType.randAwardLight, false);
            Game_CamFx.Inst.show(eCamFxType.award_explode, true);

            // 問號關閉
            Ui_Misc.Inst.rQuestionRoot.gameObject.to(false);

            yield return new WaitForSeconds(0.15f);

            float ranFloat = Random.Range(0f, 1f);
            // Collects every candle, across all book types, that the save does not own yet; this
            // list is what can be won.
            List<CandleState> _candleStateList = new List<CandleState>();
            string[] candleTypes = Vals.Inst.getCandleBookTypes();
            for (int j = 0; j < candleTypes.Length; j++){
                for (int i = 0; i < Vals.Inst.getCandles(candleTypes[j]).Count; i++){
                    if (!Game_SaveLoad.hasCandle(Vals.Inst.getCandles(candleTypes[j])[i]._candle.rResName)){
                        _candleStateList.Add(new CandleState { _name = Vals.Inst.getCandles(candleTypes[j])[i]._candle.rResName, _tag = candleTypes[j] });
                    }
                }
            }

            // A candle is given when the roll is under the level's _getCandleAward and a locked
            // candle exists. With a value of 0.3, rolls from 0 up to 0.3 win a candle; higher
            // rolls, or an empty list, give gold.
            if (ranFloat < _curLevel.rLevelData._getCandleAward && _candleStateList.Count > 0){
                Game_Env.Inst.changeLight("awardEndCandle", 0.6f);
                Vals.Inst._snd._snd_gift_open.loaded.play(-1f, 1f);
                // Ratio in award per level
                int ran = Random.Range(0, _candleStateList.Count);
                // The candle is unlocked in the save before its model is shown.
                Game_SaveLoad.unlockCandle(_candleStateList[ran]._name);

                // Get Candle
                GameObject candle = null;
                bool isBreak = false;
                string _awardCandleName = "Candle";
                // Finds the config for the won name and instantiates its prefab under the award
                // root; isBreak stops the outer loop after the first match.
                for (int j = 0; j < candleTypes.Length; j++){
                    if (isBreak) break;
                    for (int i = 0; i < Vals.Inst.getCandles(candleTypes[j]).Count; i++){
                        if (Vals.Inst.getCandles(candleTypes[j])[i]._candle.rResName == _candleStateList[ran]._name){
                            List<Vals_CandleCfg> target = Vals.Inst.getCandles(candleTypes[j]);
                            var candlePrefab = target[i]._candle.loaded;
                            candle = Object.Instantiate(candlePrefab, Vector3.zero, Quaternion.identity, levelAwardRoot);
                            candle.name = candlePrefab.name;
                            // The won candle also becomes the selected candle in the save.
                            Game_SaveLoad.sSelectCandle = candlePrefab.name;
                            candle.transform.localScale = new Vector3(150, 150, 150);
                            candle.transform.localPosition = new Vector3(0, -110, -700);
                            candle.GetComponent<Game_CandleSample>().setBright(1);
                            candle.GetComponent<Game_CandleSample>().setParShow(true);
                            candle.GetComponent<Game_CandleSample>().playAni(Const._ani_candle_dance);
                            isBreak = true;
                            break;
                        }
                    }
                }

                var levelAwardMsg = Ui_Misc.Inst.rLevelAwardMsg;
                levelAwardMsg.text = string.Format("Get {0}!", _awardCandleName);
                levelAwardMsg.rectTransform.parent.gameObject.to(true);

                while (_stayGetAward){
                    yield return null;
                }

                // The candle model is removed as soon as the award is dismissed, before the flash
                // starts.
                Ex_GameObject.safeDestroy(candle);

                levelAwardMsg.rectTransform.parent.gameObject.to(false);
                Game_CamFx.Inst.show(eCamFxType.award_explode, false);

                Game_Scene_Battle scene = Glb<Game_Scene_Battle>.Inst;

                // 白色的淡出
                Ui_GlbMask.flashScreen(Color.white, 0.8f, 0.8f, () => {
                    Ui_Misc.Inst.setLevelShowLock(false);
                    Ui_Misc.Inst.refresh(true);

                    Game_Env.Inst.changeLight(scene.rTagLight);

                    levelAwardMsg.rectTransform.parent.gameObject.to(false);
                    levelAwardRoot.gameObject.to(false);
                    loadObjsAndScene();
                }, null);
            }else{
                Game_Env.Inst.changeLight("awardEndCherry", 0.6f);
                Vals.Inst._snd._snd_gift_open.loaded.play(-1f, 1f);
                // The gold branch picks one random entry of _levelAward for both the cherry pile
                // model and the amount; an award of 50 shows "+50g".
                var resAward = global::Ex.rand(Vals.Inst._levelAward);
                var cherryObj = UnityEngine.Object.Instantiate(resAward._cherryPile.loaded, levelAwardRoot);
                Transform resCherryTrans = cherryObj.transform;
                resCherryTrans.gameObject.to(true);


                var levelAwardMsg = Ui_Misc.Inst.rLevelAwardMsg;
                levelAwardMsg.text = string.Format("+{0}g", resAward._award);
                levelAwardMsg.rectTransform.parent.gameObject.to(true);

                while (_stayGetAward){
                    yield return null;
                }

                int curGold = Game_SaveLoad.sGold;
                int resGold = curGold + resAward._award;

                Vector3 targetPos = Ui_Misc.Inst.rGoldPos;
                var goldTween = Ui_Misc.Inst.rGoldTrans.GetComponent<CommonCode.Tween>();
                int childCount = resCherryTrans.childCount;
                // Each cherry flies to the gold counter along a curve through a point 40% of the
                // way, rotated up to 60 degrees either way around Z. Cherries leave 0.05 seconds
                // apart.
                for (int i = 0; i < childCount; i++){
                    int orderI = i;
                    var child = resCherryTrans.GetChild(i);
                    Vector3 startPos = child.position;
                    Vector3 disVec = targetPos - startPos;
                    Vector3 midPos = startPos + (disVec * 0.4f).rotateZ(UnityEngine.Random.Range(-60f, 60f));
                    Vector3[] movePath = new Vector3[]{startPos, midPos, targetPos};
                    child.DOPath(movePath, 0.6f, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.InExpo).OnComplete(() => {
                        goldTween.replay();
                        child.gameObject.to(false);
                        // The displayed gold climbs with each arrival. Starting from 100 with an
                        // award of 50 and 5 cherries, the cherry with index 2 shows 100 + 50 × 2/5
                        // = 120. The last cherry shows 140, so the flash callback stores the exact
                        // total.
                        float ratio = (float)orderI / (float)childCount;
                        float curShowValue = Mathf.Lerp(curGold, resGold, ratio);
                        Game_SaveLoad.sGold = (int)curShowValue;
                        Ui_Misc.Inst.refresh(false);
                        Vals.Inst._snd._snd_get_cherry.loaded.play(-1f, 1f);
                    });
                    child.DOScale(0.5f, 0.6f).SetEase(Ease.InExpo);
                    yield return new WaitForSeconds(0.05f);
                }

                levelAwardMsg.rectTransform.parent.gameObject.to(false);
                Game_CamFx.Inst.show(eCamFxType.award_explode, false);

                Game_Scene_Battle scene = Glb<Game_Scene_Battle>.Inst;

                // 白色的淡出
                Ui_GlbMask.flashScreen(Color.white, 0.8f, 0.8f, () => {
                    Ex_GameObject.safeDestroy(resCherryTrans.gameObject);
                    Ui_Misc.Inst.setLevelShowLock(false);
                    // The final gold total is written here regardless of how many cherry callbacks
                    // have run.
                    Game_SaveLoad.sGold = resGold;
                    Ui_Misc.Inst.refresh(false);

                    Game_Env.Inst.changeLight(scene.rTagLight);

                    levelAwardMsg.rectTransform.parent.gameObject.to(false);
                    levelAwardRoot.gameObject.to(false);
                    loadObjsAndScene();
                }, null);
            }

            yield return new WaitForSeconds(1f);
            // Starts the level in _currentLevelData, which loadObjsAndScene in the flash callback
            // resets from the saved index. _curLevel is still set, so this run replaces the level
            // without the first-run camera move.
            change(_currentLevelData);
        }

        /// <summary>
        /// Award sequence after the final level. It shares the camera flight, gift reveal and
        /// candle-or-gold choice with coLevelEnd, but waits longer before the win UI and leaves the
        /// camera tweens running. In both branches it clears _curLevel and, after rebuilding the
        /// battle scene, returns to the title UI instead of starting a level.
        /// </summary>
        static IEnumerator coFinalLevelEnd(){
            _stayRandAward = true;
            _stayGetAward = true;
            Transform cakeTrans = _curLevelObj.transform;
            Vector3 cakeCenterPos = cakeTrans.position;

            Transform mainCamTrans = Camera.main.transform;
            Vector3 winCamDir = (cakeCenterPos - mainCamTrans.position).normalized;
            Vector3 winCamPos = mainCamTrans.position + winCamDir * 120f * 3f / 2.5f;
            CommonCode.Ex.delayCall(0.3f, () => {
                cakeTrans.gameObject.to(false);
                Game_CamFx.Inst.show(eCamFxType.cake_explode, true);
                _curLevel.endCandlesFall(false);
            });

            // 拉攝影機窗
            Game_CamFx.Inst.show(eCamFxType.spd_line, true);

            // 攝影機位移 - 位移 + 轉方向
            Vector3 startDir = mainCamTrans.forward;
            mainCamTrans.DOMove(winCamPos, 3f).SetEase(Vals.Inst._game._levelEndCamCurve);
            DOTween.To(() => {
                return 0f;
            }, (val) => {
                Vector3 dir = Vector3.Lerp(startDir, winCamDir, val);
                mainCamTrans.forward = dir.normalized;
            }, 1f, 1f).SetEase(Ease.InOutQuad);

            yield return new WaitForSeconds(0.6f);
            Ui_Misc.Inst.rWinTitle.gameObject.to(false);

            // 關資效果
            CommonCode.Ex.delayCall(0.3f, () => {
                Game_CamFx.Inst.show(eCamFxType.spd_line, false);
            });

            Game_Env.Inst.changeLight("award", 0.6f);
            Game_CamFx.Inst.show(eCamFxType.randAward, true);

            yield return new WaitForSeconds(0.1f);

            // 禮物出現
            var levelAwardRoot = Ui_Misc.Inst.rLevelAwardRoot;
            Ui_Misc.Inst.rQuestionRoot.gameObject.to(true);
            levelAwardRoot.gameObject.to(true);
            levelAwardRoot.localPosition = new Vector3(0f, 0f, 15000f);
            levelAwardRoot.DOLocalMove(Vector3.zero, 0.3f).SetEase(Vals.Inst._game._levelAwardMoveCurve);

            Game_CamFx.Inst.show(eCamFxType.randAwardLight, true);

            // The win UI appears 2.3 seconds after the gift light, compared with 0.3 seconds in
            // coLevelEnd.
            yield return new WaitForSeconds(2.3f);

            // wind相關
            Glb.glbInst(Vals.Inst._ui._uiWin.loaded);

            // win結束
            while (_stayRandAward){
                yield return null;
            }

            mainCamTrans.DOShakePosition(1f, 0.5f, 10, 90f, false, true);
            Game_CamFx.Inst.show(eCamFxType.randAward, false);
            Game_CamFx.Inst.show(eCamFxType.randAwardLight, false);
            Game_CamFx.Inst.show(eCamFxType.award_explode, true);

            // 問號關閉
            Ui_Misc.Inst.rQuestionRoot.gameObject.to(false);

            yield return new WaitForSeconds(0.15f);

            float ranFloat = Random.Range(0f, 1f);
            // Here only the roll against _getCandleAward chooses the candle branch; the
            // locked-candle list is built inside it.
            if(ranFloat < _curLevel.rLevelData._getCandleAward){
                Game_Env.Inst.changeLight("awardEndCandle", 0.6f);
                Vals.Inst._snd._snd_gift_open.loaded.play(-1f, 1f);
                // Ratio in award per level


                List<CandleState> _candleStateList = new List<CandleState>();
                string[] candleTypes = Vals.Inst.getCandleBookTypes();
                for (int j = 0; j < candleTypes.Length; j++){
                    for (int i = 0; i < Vals.Inst.getCandles(candleTypes[j]).Count; i++){
                        if (!Game_SaveLoad.hasCandle(Vals.Inst.getCandles(candleTypes[j])[i]._candle.rResName)){
                            _candleStateList.Add(new CandleState { _name = Vals.Inst.getCandles(candleTypes[j])[i]._candle.rResName, _tag = candleTypes[j] });
                        }
                    }
                }
                int ran = Random.Range(0, _candleStateList.Count);
                Game_SaveLoad.unlockCandle(_candleStateList[ran]._name);

                // Get Candle
                GameObject candle = null;
                bool isBreak = false;
                string _awardCandleName = "Candle";
                for (int j = 0; j < candleTypes.Length; j++){
                    if (isBreak) break;
                    for (int i = 0; i < Vals.Inst.getCandles(candleTypes[j]).Count; i++){
                        if (Vals.Inst.getCandles(candleTypes[j])[i]._candle.rResName == _candleStateList[ran]._name){
                            List<Vals_CandleCfg> target = Vals.Inst.getCandles(candleTypes[j]);
                            var candlePrefab = target[i]._candle.loaded;
                            candle = Object.Instantiate(candlePrefab , Vector3.zero, Quaternion.identity, levelAwardRoot);
                            candle.name = candlePrefab.name;
                            candle.transform.localScale = new Vector3(150, 150, 150);
                            candle.transform.localPosition = new Vector3(0, -110, -700);
                            candle.GetComponent<Game_CandleSample>().setBright(1);
                            candle.GetComponent<Game_CandleSample>().setParShow(true);
                            candle.GetComponent<Game_CandleSample>().playAni(Const._ani_candle_dance);
                            isBreak = true;
                            break;
                        }
                    }
                }

                var levelAwardMsg = Ui_Misc.Inst.rLevelAwardMsg;
                levelAwardMsg.text = string.Format("Get {0}!", _awardCandleName);
                levelAwardMsg.rectTransform.parent.gameObject.to(true);

                // 掉落結束
                while (_stayGetAward){
                    yield return null;
                }
                Game_CamFx.Inst.show(eCamFxType.award_explode, false);
                // _curLevel is cleared so the next level started from the title takes the
                // first-run path with its camera move.
                _curLevel = null;

                // 白色的淡出
                Ui_GlbMask.flashScreen(Color.white, 0.5f, 0.5f, () => {
                    Ex_GameObject.safeDestroy(candle);

                    Ui_Misc.Inst.setLevelShowLock(false);
                    Ui_Misc.Inst.refresh(false);

                    levelAwardRoot.gameObject.to(false);
                    var sceneBattleObj = Glb.glbInst(Vals.Inst._sceneBattle.loaded);
                    var sceneBattle = sceneBattleObj.GetComponent<Game_Scene>();
                    sceneBattle.enterCam(1f);
                    loadObjsAndScene();
                    Glb.glbInst(Vals.Inst._ui._uiTitle.loaded);
                }, null);
            }else{
                Game_Env.Inst.changeLight("awardEndCherry", 0.6f);
                Vals.Inst._snd._snd_gift_open.loaded.play(-1f, 1f);
                var resAward = global::Ex.rand(Vals.Inst._levelAward);
                var cherryObj = UnityEngine.Object.Instantiate(resAward._cherryPile.loaded, levelAwardRoot);
                Transform resCherryTrans = cherryObj.transform;
                resCherryTrans.gameObject.to(true);


                var levelAwardMsg = Ui_Misc.Inst.rLevelAwardMsg;
                levelAwardMsg.text = string.Format("+{0}g", resAward._award);
                levelAwardMsg.rectTransform.parent.gameObject.to(true);

                while (_stayGetAward){
                    yield return null;
                }
                Game_CamFx.Inst.show(eCamFxType.award_explode, false);

                int curGold = Game_SaveLoad.sGold;
                int resGold = curGold + resAward._award;

                Vector3 targetPos = Ui_Misc.Inst.rGoldPos;
                var goldTween = Ui_Misc.Inst.rGoldTrans.GetComponent<CommonCode.Tween>();
                int childCount = resCherryTrans.childCount;
                for (int i = 0; i < childCount; i++){
                    int orderI = i;
                    var child = resCherryTrans.GetChild(i);
                    Vector3 startPos = child.position;
                    Vector3 disVec = targetPos - startPos;
                    Vector3 midPos = startPos + (disVec * 0.4f).rotateZ(UnityEngine.Random.Range(-60f, 60f));
                    Vector3[] movePath = new Vector3[]{startPos, midPos, targetPos};
                    child.DOPath(movePath, 0.6f, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.InExpo).OnComplete(() => {
                        goldTween.replay();
                        child.gameObject.to(false);
                        float ratio = (float)orderI / (float)childCount;
                        float curShowValue = Mathf.Lerp(curGold, resGold, ratio);
                        Game_SaveLoad.sGold = (int)curShowValue;
                        Ui_Misc.Inst.refresh(false);
                        Vals.Inst._snd._snd_get_cherry.loaded.play(-1f, 1f);
                    });
                    child.DOScale(0.5f, 0.6f).SetEase(Ease.InExpo);
                    yield return new WaitForSeconds(0.05f);
                }

                yield return new WaitForSeconds(0.3f);
                _curLevel = null;

                // 白色的淡出
                Ui_GlbMask.flashScreen(Color.white, 0.5f, 0.5f, () => {
                    resCherryTrans.DOKill(false);
                    Ex_GameObject.safeDestroy(resCherryTrans.gameObject);                

                    // Gold is set to the full total, covering cherries whose flight callbacks may
                    // not have run yet.
                    Game_SaveLoad.sGold = resGold;

                    Ui_Misc.Inst.setLevelShowLock(false);
                    Ui_Misc.Inst.refresh(false);

                    levelAwardRoot.gameObject.to(false);
                    var sceneBattleObj = Glb.glbInst(Vals.Inst._sceneBattle.loaded);
                    var sceneBattle = sceneBattleObj.GetComponent<Game_Scene>();
                    sceneBattle.enterCam(1f);
                    loadObjsAndScene();                    
                    Glb.glbInst(Vals.Inst._ui._uiTitle.loaded);
                }, null);
            }
            // The award message is hidden after either branch, once its flash has been started.
            Ui_Misc.Inst.rLevelAwardMsg.rectTransform.parent.gameObject.to(false);

            yield return null;
        }
    }
}
