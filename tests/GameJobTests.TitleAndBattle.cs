/*
 * Further end-to-end tests for start-up and saves, the rating prompt, the daily gift, the settings
 * strip, the title buttons, throwing, and winning, losing or leaving levels. Moves turns a start
 * delay, a count and a gap into the same "wait"/"tap Ui_Battle" steps that Play.Do runs, wins
 * levels by reading each cake's hp from Game_Level.rCurLevel, and reads hp pips and landing zones
 * out of the screen and log text with regular expressions. The tests count their waits from the
 * title tap, so a throw's timing decides whether it sticks, combos or loses.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using CommonCode;
using Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Typed touches that play the levels: throws 1 s apart (0.7 s on the hp-6 cake), started a whole number of seconds after the title tap, land clear of the blocks.</summary>
static class Moves
{
    /// <summary>n throws `gap` seconds apart, the first after `first` seconds.</summary>
    public static string[] Throws(float first, int n, float gap = 1)
    {
        // InvariantCulture keeps a dot as decimal point, so 0.7 gives "wait 0.7" under any locale;
        // Throws(2, 3) gives wait 2, tap, wait 1, tap, wait 1, tap.
        var l = new List<string> { "wait " + first.ToString(CultureInfo.InvariantCulture), "tap Ui_Battle" };
        // Starts at 1 because the first throw is already in the list; n of 0 or less still yields
        // that one throw.
        for (int i = 1; i < n; i++) l.AddRange(new[] { "wait " + gap.ToString(CultureInfo.InvariantCulture), "tap Ui_Battle" });
        return l.ToArray();
    }

    /// <summary>From the title, wins the first `levels` cakes of a group, each with its hp in throws (0.7 s apart on the hp-6 cake).</summary>
    public static void WinFromTitle(int levels)
    {
        Play.Do("tap Ui_Title");
        for (int i = 0; i < levels; i++)
        {
            // The first cake is played 2 s after the title tap; each later one 3.8 s after the
            // previous last throw, time for the won cake to leave and the next to slide in.
            Play.Do(i == 0 ? "wait 2" : "wait 3.8");
            // hp is read after the wait, from the level then running, so each cake gets exactly as
            // many throws as it has hp, the first at once; above 5 hp the gap shrinks to 0.7 s.
            int hp = Game_Level.rCurLevel.rLevelData._hp;
            Play.Do(Throws(0, hp, hp > 5 ? 0.7f : 1));
        }
    }

    /// <summary>
    /// Counts "HpPip" in the screen text, one per pip shown, for example 3 at the start of level 1.
    /// </summary>
    public static int Pips => Regex.Matches(Play.Screen, "HpPip").Count;
    /// <summary>
    /// Null when no level is running.
    /// </summary>
    public static string Level => Game_Level.rCurLevel?.rLevelData.name;
    /// <summary>
    /// Every "log: x" plus digits in the whole log, in order: "log: x40" gives 40.
    /// </summary>
    public static int[] Zones => Regex.Matches(Play.Log.ToString(), @"log: x(\d+)").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
}

/// <summary>One short test a job of the game, played from the start with typed touches: the start, the title and the battle.</summary>
public partial class GameJobTests
{
    [Fact]
    public void Start_FreshSaveGetsFirstCandleGoldAndTitle_SecondStartKeepsSave()
    {
        Play.Start();
        // A fresh save must select and own the first candle of the first candle-book type; the log
        // is the failure message.
        string first = Vals.Inst.getCandles(Vals.Inst.getCandleBookTypes()[0])[0]._candle.rResName;
        Assert.True(first == Game_SaveLoad.sSelectCandle, Play.Log.ToString());
        Assert.True(Game_SaveLoad.hasCandle(first));
        Assert.Equal(Config_Dalvetor.Inst._startGoldNum, Game_SaveLoad.sGold);
        Assert.Equal(1, Game_SaveLoad.sEnterGame);
        Assert.True(Play.Shows("Ui_Title") && Play.Shows("Scene_Battle"));
        Assert.Contains("app start", Play.Log.ToString());
        Play.Clean();

        // Gold is changed after Clean and before the restart, so keepSave must carry 777 over, and
        // the launch counter reaches 2.
        Game_SaveLoad.sGold = 777;
        Play.Start(keepSave: true);
        Assert.Equal(777, Game_SaveLoad.sGold);
        Assert.Equal(2, Game_SaveLoad.sEnterGame);
    }

    [Fact]
    public void RatingPrompt_ComesBeforeTheTitleOnTheThirdLaunch_GoodOpensTheStoreAndMarksRated()
    {
        Play.Start();
        Play.Start(keepSave: true);
        Assert.False(Play.Shows("Ui_Evaluate"));
        // Only the third launch shows the rating prompt instead of the title; Good opens APPURL,
        // sets sEvaluate and then shows the title.
        Play.Start(keepSave: true);
        Assert.True(Play.Shows("Ui_Evaluate") && !Play.Shows("Ui_Title"));
        Play.Do("tap Btn_Good", "wait 3");
        Assert.Contains("open url: " + Config_Dalvetor.APPURL, Play.Log.ToString());
        Assert.True(Game_SaveLoad.sEvaluate);
        Assert.True(Play.Shows("Ui_Title") && !Play.Shows("Ui_Evaluate"));
        Play.Clean();
    }

    [Fact]
    public void TitleTap_StartsTheCurrentLevel_ASecondTapWithin2sIsIgnored()
    {
        Play.Start();
        // The second title tap, 0.5 s after the first, must not start another level: level text
        // 001 and 3 pips.
        Play.Do("tap Ui_Title", "wait 0.5", "tap Ui_Title", "wait 2");
        Assert.Equal("Level_1_1", Moves.Level);
        Assert.Contains("Hud_LevelText \"001\"", Play.Screen);
        Assert.True(Play.Shows("Ui_Battle") && !Play.Shows("Ui_Title"));
        Assert.Equal(3, Moves.Pips);
        Play.Clean();
    }

    [Fact]
    public void DailyGift_Flies80GoldAndStartsTheCountdown_ThenIsRefused()
    {
        Play.Start();
        // Taken before the tap, so the saved gift time must be 599 to 601 above it, and the
        // countdown reads 00:10:00 or 00:09:50 to 00:09:59.
        long now = Ui_Title.DateTimeToLong(DateTime.Now);
        Play.Do("tap Btn_Gift", "wait 1.5");
        Assert.Equal(180, Game_SaveLoad.sGold);
        Assert.Contains("Hud_GoldText \"180\"", Play.Screen);
        Assert.InRange(long.Parse(Game_SaveLoad.sGiftTime) - now, 599, 601);
        Assert.Matches("Txt_GiftCd \"00:(09:5\\d|10:00)\"", Play.Screen);

        // The second tap within the countdown pays nothing and logs the refusal.
        Play.Do("tap Btn_Gift", "wait 1.5");
        Assert.Equal(180, Game_SaveLoad.sGold);
        Assert.Contains("领取奖励失败", Play.Log.ToString());
        Play.Clean();
    }

    [Fact]
    public void Settings_StripSlidesOpenAndBack_SoundAndMusicSwitchesFlipSaveMuteAndMark()
    {
        Play.Start();
        Transform strip = Host.Find("ScrollBtns").transform;
        Play.Do("tap Btn_Settings", "wait 0.5");
        // −1365 × 720 / 1280 is −767.8125, compared to one decimal place.
        Assert.Equal(-1365f * 720 / 1280, strip.localPosition.x, 1);

        // No wait between taps: both switches act at once, saving, muting and showing the off
        // marks.
        Play.Do("tap Btn_Sound", "tap Btn_Music");
        Assert.False(Game_SaveLoad.sGameSound || Game_SaveLoad.sGameBgm);
        Assert.True(SndMgr.Inst.SndMute && SndMgr.Inst.BgmMute);
        Assert.True(Play.Shows("Sound_Off") && Play.Shows("Music_Off"));

        Play.Do("tap Btn_Sound");
        Assert.True(Game_SaveLoad.sGameSound && !SndMgr.Inst.SndMute && !Play.Shows("Sound_Off"));
        Assert.True(Play.Shows("Music_Off"));

        Play.Do("tap Btn_SettingsBack", "wait 0.5");
        Assert.Equal(0f, strip.localPosition.x, 1);
        Play.Clean();
    }

    [Fact]
    public void TitleButtons_NoAdsAsksTheStoreThenSaysOff_RankAsksAndroid_TestFieldSetsTheLevel()
    {
        Play.Start();
        Play.Do("tap Btn_NoAds", "wait 0.5");
        // Tapping No Ads only asks the store: ads stay on until the answer comes.
        Assert.True(Game_SaveLoad.sIsShowAd);
        // The store answers the waiting purchase (no id: only the button's callback can act).
        UnityAndroid.Inst.JavaCall("Purchase|");
        Assert.False(Game_SaveLoad.sIsShowAd);
        // The callback runs once: the next answer acts by its product id.
        UnityAndroid.Inst.JavaCall("Purchase|com.candles.gold500");
        // 100 starting gold plus 500 from the gold-500 product is 600.
        Assert.Equal(600, Game_SaveLoad.sGold);
        Play.Do("tap Btn_NoAds");
        Assert.Contains("log: you already have the noads", Play.Log.ToString());

        Play.Do("tap Btn_Rank");
        // TestPanel is switched on by hand so Btn_Test can be tapped; it sets the endless level
        // index to 5.
        Host.Find("Ui_Title").transform.Find("TestPanel").gameObject.SetActive(true);
        Play.Do("tap Btn_Test");
        Assert.Equal(5, Game_SaveLoad.sStayLevelIndexEndless);
        Play.Clean();
    }

    [Fact]
    public void Throw_LaunchesAndReloads_CandleSticksAndTurns_PraiseAndComboOnQuickHits()
    {
        Play.Start();
        Play.Do("tap Ui_Title", "wait 2", "tap Ui_Battle", "tap Ui_Battle", "wait 0.3");
        Assert.Equal(2, Moves.Pips); // the second tap came while the next candle slid in
        // The stuck candle hangs under Part, so it turns with the cake and must move more than 0.1
        // in the next 0.7 s.
        Transform stuck = Host.Find("Candle_Red").transform;
        Assert.Equal("Part", stuck.parent.name);
        Vector3 at = stuck.position;
        Play.Do("wait 0.7");
        Assert.True((at - stuck.position).magnitude > 0.1f);
        // Two more throws 1 s apart finish the 3 hp of level 1; the 4 s wait brings in level 2.
        Play.Do("tap Ui_Battle", "wait 1", "tap Ui_Battle", "wait 4");

        // Level 2: four throws 0.28 s apart land close together and quickly.
        Play.Do("tap Ui_Battle", "wait 0.2833", "tap Ui_Battle", "wait 0.2833", "tap Ui_Battle", "wait 0.2833", "tap Ui_Battle");
        string combo = null;
        bool praise = false;
        // Polls every 0.0167 s for at most 20 frames, about 0.33 s, until Combo shows; praise
        // counts if Spine_Laud ever appears within 0.5 of a flying piece under Part, and |= keeps
        // it once seen.
        for (int i = 0; i < 20 && combo == null; i++)
        {
            Play.Do("wait 0.0167");
            var laud = Host.Find("Spine_Laud");
            praise |= laud != null && Host.Find("Part").GetComponentsInChildren<Game_ObjFly>().Any(f => (f.rTrans.position - laud.transform.position).magnitude < 0.5f);
            if (Play.Shows("Combo")) combo = Host.Find("Txt_ComboNum").GetComponent<Text>().text;
        }
        Assert.True(praise);
        Assert.Equal("4", combo);
        Play.Do("wait 0.1");
        // Level 2's cake has 6 hp, so four hits leave 2 pips while Combo is still shown.
        Assert.True(Play.Shows("Combo") && Moves.Pips == 2, Play.Screen); // seen before the cake is won
        Play.Clean();
    }

    [Fact]
    public void LevelWon_CakeBurstsNextSlidesInNextTwoPreloaded_CounterAdvances_BannerBeforeAward()
    {
        Play.Start();
        Play.Do("tap Ui_Title");
        Play.Do(Moves.Throws(2, 3));
        Play.Do("wait 2");
        var scene = Game_Scene_Battle.Inst;
        Assert.False(Play.Shows("cake_1"));
        // Compared to two decimals: cake_2 sits at the current-level spot and cake_3 already at
        // the next one.
        Assert.Equal(0f, (scene.getScenePos("_pos_curLevelObj").position - Host.Find("cake_2").transform.position).magnitude, 2);
        Assert.Equal(0f, (scene.getScenePos("_pos_nextLevelObj").position - Host.Find("cake_3").transform.position).magnitude, 2);
        Assert.Contains("Hud_LevelText \"002\"", Play.Screen);
        // The lit counter digit for level 2 has green 234/255, about 0.918; digit 1 keeps full
        // blue.
        Assert.Equal(234 / 255f, Host.Find("Hud_Num_2").GetComponent<Image>().color.g, 3); // lit yellow
        Assert.Equal(1f, Host.Find("Hud_Num_1").GetComponent<Image>().color.b, 3);
        Assert.False(Play.Shows("Hud_RewardHint"));

        // Levels 2 to 4: the hp-6 cake with 0.7 s gaps, then 4 and 5 throws, each starting 3.8 s
        // after the last; the reward hint then shows.
        Play.Do(Moves.Throws(1.8f, 6, 0.7f));
        Play.Do(Moves.Throws(3.8f, 4));
        Play.Do(Moves.Throws(3.8f, 5));
        Play.Do("wait 1.2");
        Assert.True(Play.Shows("Hud_RewardHint"));
        Play.Clean();
    }

    [Fact]
    public void AwardCake_EachLandingPaysItsZone_OnTheWinTheGoldRisesByTheSum()
    {
        Play.Start();
        // After four cakes the fifth is the award cake, whose five landings are each logged with a
        // zone.
        Moves.WinFromTitle(4);
        int gold = Game_SaveLoad.sGold;
        Play.Do(Moves.Throws(3.8f, 5));
        Play.Do("wait 3");
        int[] zones = Moves.Zones;
        Assert.Equal(5, zones.Length);
        Assert.Subset(new HashSet<int> { 10, 20, 40, 50 }, zones.ToHashSet());
        // Zones may repeat; the gold rises by their sum, for example 10 + 20 + 40 + 50 + 50 = 170.
        Assert.Equal(gold + zones.Sum(), Game_SaveLoad.sGold);
        Assert.False(Play.Shows("cake_9/Body/Part/Cherry_0")); // flown to the counter
        Assert.True(Play.Shows("Ui_Win"));
        Play.Clean();
    }

    [Fact]
    public void GiftAfterAGroup_UnlocksACandle_NextGoesOn_AfterTheLastLevelAPileAndBackToTitle()
    {
        Play.Start();
        // Every candle name in book order, so all[0] is the first candle a fresh save owns.
        var all = Vals.Inst.getCandleBookTypes().SelectMany(t => Vals.Inst.getCandles(t)).Select(c => c._candle.rResName).ToArray();
        Moves.WinFromTitle(5);
        Play.Do("wait 5", "tap Ui_Win", "wait 2");
        Assert.True(Play.Shows("GiftFrame"));
        // After the group's gift exactly two candles are owned, and the newly selected one is not
        // the first.
        Assert.Equal(2, all.Count(Game_SaveLoad.hasCandle));
        Assert.NotEqual(all[0], Game_SaveLoad.sSelectCandle);
        Assert.True(Game_SaveLoad.hasCandle(Game_SaveLoad.sSelectCandle));
        Play.Do("tap Btn_Next", "wait 3");
        Assert.Equal("Level_2_1", Moves.Level);
        Assert.Equal(6, Ui_Misc.Inst._currentOverLevels);
        Play.Do(Moves.Throws(0.2f, 3));
        Play.Do("wait 3.5");
        // Read here but asserted only after Clean, so the group-2 run and the clean-up happen
        // before it can fail.
        string seventh = Moves.Level;

        Play.Do("tap Btn_Menu", "wait 3"); // to the title, at the start of group 2
        Moves.WinFromTitle(5);
        Play.Do("wait 5", "tap Ui_Win", "wait 2");
        int gold = Game_SaveLoad.sGold;
        // The award message reads "+N g"; N must be one of the level award values, and Next adds
        // exactly N.
        var msg = Regex.Match(Play.Screen, "Hud_AwardMsg \"\\+(\\d+)g\"");
        Assert.True(msg.Success, Play.Screen);
        int pile = int.Parse(msg.Groups[1].Value);
        Assert.Contains(pile, Vals.Inst._levelAward.Select(a => a._award));
        Play.Do("tap Btn_Next", "wait 4");
        Assert.Equal(gold + pile, Game_SaveLoad.sGold);
        Assert.True(Play.Shows("Ui_Title"));
        // Finishing group 2 pays gold, not a candle: still two owned.
        Assert.Equal(2, all.Count(Game_SaveLoad.hasCandle));
        Play.Clean();
        // The gift's Next must go on with the next group's levels in order.
        Assert.Equal("Level_2_2", seventh);
    }

    [Fact]
    public void Lost_NewBestBelowStage_HighScoreThenQuickRestart_RestartReplaysTheGroupsFirstLevel()
    {
        Play.Start();
        Play.Do("tap Ui_Title");
        Play.Do(Moves.Throws(2, 3));
        // On level 2, two throws 0.1 s apart lose it, so the high-score screen shows 002 as the
        // new best.
        Play.Do("wait 3.8", "tap Ui_Battle", "wait 0.1", "tap Ui_Battle", "wait 3");
        Assert.True(Play.Shows("Ui_HighScore"));
        Assert.Contains("Txt_HighScore \"002\"", Play.Screen);
        Play.Do("tap Btn_Continue", "wait 1");
        Assert.True(Play.Shows("Ui_Lose_SoonRestart"));
        Assert.Contains("Txt_Current \"002\"", Play.Screen);
        // Restart replays the group's first level, Level_1_1, with the endless index back at 0.
        Play.Do("tap Btn_Restart", "wait 2");
        Assert.Equal("Level_1_1", Moves.Level);
        Assert.Equal(0, Game_SaveLoad.sStayLevelIndexEndless);
        Assert.Contains("Hud_LevelText \"001\"", Play.Screen);
        Assert.True(Play.Shows("Ui_Battle") && !Play.Shows("Ui_Lose_SoonRestart"));
        Play.Clean();
    }

    [Fact]
    public void MenuDuringBattle_StopsTheLevelAndGoesBackToTheTitle()
    {
        Play.Start();
        Play.Do("tap Ui_Title");
        Play.Do(Moves.Throws(2, 3));
        // Menu 0.5 s after a throw must stop the level: no current level, both counters at 0, and
        // cake_1 shown again on the title.
        Play.Do("wait 3.8", "tap Ui_Battle", "wait 0.5", "tap Btn_Menu", "wait 2");
        Assert.True(Play.Shows("Ui_Title") && !Play.Shows("Ui_Battle") && !Play.Shows("Btn_Menu"));
        Assert.Null(Game_Level.rCurLevel);
        Assert.Equal(0, Game_SaveLoad.sStayLevelIndexEndless);
        Assert.Equal(0, Ui_Misc.Inst._currentOverLevels);
        Assert.True(Play.Shows("cake_1"));
        Play.Clean();
    }
}
