using System;
using System.Linq;
using CommonCode;
using Game;
using UnityEngine;
using Xunit;

/// <summary>The rules the game's jobs rest on: level indexes, win/lose/continue, gold, gift cooldown.</summary>
public partial class GameRuleTests
{
    [Fact]
    public void Vals_EndlessIndexes_AtTheGroupEdges_AndTheLevelCap()
    {
        Play.Reset();
        Vals v = Vals.Inst;
        Assert.Null(v.getLevelData_Endless(-1));
        Assert.Equal("Level_1_1", v.getLevelData_Endless(0).name);
        Assert.Equal("Level_1_5", v.getLevelData_Endless(4).name);
        Assert.Equal("Level_2_1", v.getLevelData_Endless(5).name);
        Assert.Equal("Level_2_5", v.getLevelData_Endless(9).name);
        Assert.Null(v.getLevelData_Endless(10));
        Assert.Equal(new[] { 0, 0, 5, 5, 0 }, new[] { 0, 4, 5, 9, 10 }.Select(v.getLevelStartIndex_Endless));
        Assert.Equal(new[] { false, true, false, true, false }, new[] { 3, 4, 5, 9, 10 }.Select(v.isEndLevel_Endless));
        Assert.Equal(new[] { false, true }, new[] { 9, 10 }.Select(v.isFinalLevel_Endless));
        v._game._endlessLevelOver = 7; // a cap below the table ends the run there
        Assert.Equal(new[] { false, true }, new[] { 6, 7 }.Select(v.isFinalLevel_Endless));
        v._game._endlessLevelOver = 0;
        Assert.True(v.isFinalLevel_Endless(10) && !v.isFinalLevel_Endless(9));
    }

    static void LoseFirstLevel(int bestBefore, int levelsBefore)
    {
        Play.Start();
        Game_SaveLoad.sHighLevel = bestBefore;
        Ui_Misc.Inst._currentOverLevels = levelsBefore;
        Play.Do("tap Ui_Title", "wait 2", "tap Ui_Battle", "wait 0.1", "tap Ui_Battle", "wait 3");
    }

    [Fact]
    public void Lose_QuickRestartBelowStage_LoseScreenFromStage6_NewBestThereRestartsThroughHighScore()
    {
        LoseFirstLevel(50, 0);
        Assert.True(Play.Shows("Ui_Lose_SoonRestart") && !Play.Shows("Ui_HighScore"));
        Play.Clean();

        LoseFirstLevel(50, 5); // the sixth level of a run
        Assert.True(Play.Shows("Ui_Lose") && Play.Shows("Btn_Restart"));
        Assert.False(Play.Shows("Btn_AdContinue") || Play.Shows("Btn_AdGold")); // no ad here
        Assert.Contains("Txt_Current \"006\"", Play.Screen);
        Assert.Contains("Txt_Best \"050\"", Play.Screen);
        Play.Clean();

        LoseFirstLevel(0, 5);
        Assert.True(Play.Shows("Ui_Lose") && !Play.Shows("Ui_HighScore"));
        Play.Do("tap Btn_Restart", "wait 1");
        Assert.Contains("Txt_HighScore \"006\"", Play.Screen);
        Play.Do("tap Btn_Continue", "wait 2");
        Assert.Equal("Level_1_1", Moves.Level);
        Assert.Equal(1, Ui_Misc.Inst._currentOverLevels);
        Assert.True(Play.Shows("Ui_Battle") && !Play.Shows("Ui_Lose"));
        Play.Clean();
    }

    [Fact]
    public void Continue_ResumesTheLostLevelWithItsStuckCandles_LossFallsBackToTheGroupStart()
    {
        Play.Start();
        Play.Do("tap Ui_Title");
        Play.Do(Moves.Throws(2, 3));
        // Level 2: two candles stick, the third hits the second.
        Play.Do("wait 3.8", "tap Ui_Battle", "wait 1", "tap Ui_Battle", "wait 0.1", "tap Ui_Battle", "wait 3");
        Assert.Equal(0, Game_SaveLoad.sStayLevelIndexEndless);
        Assert.Equal(1, Game_Level.rLoseLevelIndex);

        // What the lose screen's ad continue does once an ad has paid (no ad here).
        Glb<Game_Scene_Battle>.Inst.show();
        Game_SaveLoad.sStayLevelIndexEndless = Game_Level.rLoseLevelIndex;
        Game_Level.continuePlay();
        Play.Do("wait 1");
        Assert.Equal("Level_1_2", Moves.Level);
        Assert.Equal(eLevelStatus.run, Game_Level.rCurLevel.isEnd());
        Assert.Equal(4, Moves.Pips); // hp 6 less the two stuck candles
        Assert.Equal(2, Ui_Misc.Inst._currentOverLevels);
        Assert.False(Ui_Misc.Inst._isCanContinue);
        Play.Clean();
    }

    [Fact]
    public void AwardZones_Pay10_20_40_50_ByWhereTheCandleLands_WithEveryCandleOwnedTheGiftIsAPile()
    {
        Play.Start();
        foreach (var c in Vals.Inst.getCandleBookTypes().SelectMany(t => Vals.Inst.getCandles(t)))
            Game_SaveLoad.unlockCandle(c._candle.rResName);
        Game_SaveLoad.sStayLevelIndexEndless = 4; // the award cake, as winning level 4 leaves it
        Game_Level.loadObjsAndScene();
        Play.Do("tap Ui_Title", "wait 2");
        Assert.IsType<Game_Level_Award>(Game_Level.rCurLevel);
        Transform part = Host.Find("cake_9/Body/Part").transform;
        int gold = Game_SaveLoad.sGold;
        // Up, left, down, right in the cake's face, then up again: the fifth landing wins.
        foreach (Vector3 dir in new[] { Vector3.up, Vector3.left, Vector3.down, Vector3.right, Vector3.up })
        {
            var fly = Host.Find("Fx_ReadyFire").transform.parent.GetComponent<Game_ObjFly>();
            Play.Do("tap Ui_Battle");
            fly.stop(); // landed by hand where the test wants it
            fly.transform.position = part.TransformPoint(dir * 0.5f);
            Game_Level.rCurLevel.onObjHit(part.gameObject, fly, fly.transform.position);
            Play.Do("wait 0.1");
        }
        Assert.Equal(new[] { 10, 20, 40, 50, 10 }, Moves.Zones);
        Play.Do("wait 2");
        Assert.Equal(gold + 130, Game_SaveLoad.sGold);

        Play.Do("wait 3", "tap Ui_Win", "wait 2");
        Assert.Matches("Hud_AwardMsg \"\\+(50|100|200)g\"", Play.Screen);
        Play.Clean();
    }

    [Fact]
    public void Cherries_AHitCherryPays3_FlyCherrySplitsTheGoldOverItsCoinsAndPaysOnLanding()
    {
        Play.Start();
        Play.Do("tap Ui_Title");
        Play.Do(Moves.Throws(2, 3));
        Play.Do(Moves.Throws(3.8f, 4)); // the fourth hits the cherry on level 2
        Play.Do("wait 1");
        Assert.Equal(103, Game_SaveLoad.sGold);

        Vector3.zero.flyCherry(Vector3.one, Quaternion.identity, 3, 10);
        Play.Do("wait 0.3");
        Assert.Equal(103, Game_SaveLoad.sGold);
        Play.Do("wait 0.5");
        Assert.Equal(113, Game_SaveLoad.sGold);
        Assert.Contains("Hud_GoldText \"113\"", Play.Screen);
        Play.Clean();
    }

    [Fact]
    public void GiftCooldown_SavedTimeSurvivesALaunch_RefusedWhileCounting_ReadyWhenDone()
    {
        Play.Start();
        Game_SaveLoad.sGiftTime = (Ui_Title.DateTimeToLong(DateTime.Now) + 30).ToString();
        Play.Start(keepSave: true);
        Play.Do("tap Btn_Gift", "wait 1.5");
        Assert.Equal(100, Game_SaveLoad.sGold);
        Assert.Matches("Txt_GiftCd \"00:00:[0-3]\\d\"", Play.Screen);
        Play.Do("wait 30", "tap Btn_Gift", "wait 1.5");
        Assert.Equal(180, Game_SaveLoad.sGold);

        Game_SaveLoad.sEvaluate = true; // no rating prompt on the third launch
        Game_SaveLoad.sGiftTime = (Ui_Title.DateTimeToLong(DateTime.Now) - 1).ToString();
        Play.Start(keepSave: true);
        Assert.False(Play.Shows("Txt_GiftCd"));
        Play.Do("tap Btn_Gift", "wait 1.5");
        Assert.Equal(260, Game_SaveLoad.sGold);
        Play.Clean();
    }

    [Fact]
    public void RatingPrompt_CloseLeavesItUnrated_SoItComesBack_BadMarksRated()
    {
        Play.Start();
        Game_SaveLoad.sEnterGame = 2;
        Play.Start(keepSave: true);
        Play.Do("tap Btn_Close", "wait 3");
        Assert.True(Play.Shows("Ui_Title") && !Game_SaveLoad.sEvaluate);
        Assert.Equal(0, Game_SaveLoad.sEnterGame);

        Game_SaveLoad.sEnterGame = 2;
        Play.Start(keepSave: true);
        Assert.True(Play.Shows("Ui_Evaluate"));
        Play.Do("tap Btn_Bad", "wait 3");
        Assert.True(Play.Shows("Ui_Title") && Game_SaveLoad.sEvaluate);
        Assert.DoesNotContain("open url", Play.Log.ToString());

        Game_SaveLoad.sEnterGame = 5;
        Play.Start(keepSave: true);
        Assert.True(Play.Shows("Ui_Title") && !Play.Shows("Ui_Evaluate"));
        Play.Clean();
    }
}
