/*
 * Short end-to-end tests that start the game with Play.Start, or Play.Reset for the SDK panel,
 * drive it with typed steps such as "tap Name" and "wait seconds" through Play.Do, and then check
 * saved fields on Game_SaveLoad, the text from Play.Screen or Program.Screen, and components
 * reached through Host.Find. Store and ad answers are fed in directly as strings through
 * UnityAndroid.Inst.JavaCall. The save test restarts with keepSave: true and compares values read
 * before the restart. Most tests end with Play.Clean.
 */
using System.Reflection;
using CommonCode;
using Game;
using UnityEngine;
using Xunit;

/// <summary>One short test a job, played from the start with typed touches: the candle book, the store, the save, sound, light and effects, the debug console and the SDK panel.</summary>
public partial class GameJobTests
{
    /// <summary>
    /// Only localScale.x is read; the scroll tests use it to tell which item a snapped list has
    /// enlarged, for example 1.5 for the centred candle against 1 for the others.
    /// </summary>
    static float Scale(string name) => Host.Find(name).transform.localScale.x;

    /// <summary>
    /// Read afresh on every use, so it reflects the AudioSource components SndMgr.Inst has at that
    /// moment, in GetComponents order.
    /// </summary>
    static AudioSource[] Sources => SndMgr.Inst.GetComponents<AudioSource>(); // [0] music, [1] one-shots

    /// <summary>
    /// The true argument lets GetComponentInChildren find the filter on an inactive child too; if
    /// there is none it returns null and reading enabled throws.
    /// </summary>
    static bool Filter => SndMgr.Inst.GetComponentInChildren<AudioLowPassFilter>(true).enabled;

    [Fact]
    public void CandleBook_TabsScrollUnlockRouletteAndBack()
    {
        Play.Start();
        // 250 gold is exactly what the unlock below must spend, down to 0.
        Game_SaveLoad.sGold = 250;
        Play.Do("tap Btn_CandleBook", "wait 3");
        Assert.Contains("Txt_TabCount0 \"1/3\"", Play.Screen);
        Assert.True(Play.Shows("Candle_Red_sample") && !Play.Shows("Candle_Star_sample"));
        Play.Do("tap Tab_Fancy", "wait 1");
        Assert.True(Play.Shows("Candle_Star_sample") && !Play.Shows("Candle_Red_sample"));
        Play.Do("drag CandleScroll -500 0", "wait 2"); // snaps on to the second candle
        // The tuple checks both scales at once: the heart the drag snapped to at 1.5 and the star
        // at 1.
        Assert.Equal((1.5f, 1f), (Scale("Candle_Heart_sample"), Scale("Candle_Star_sample")));

        Play.Do("tap Btn_Unlock", "wait 1.5");
        string won = Game_SaveLoad.sSelectCandle;
        Assert.Contains("New candle!", Play.Screen);
        Assert.Equal(0, Game_SaveLoad.sGold);
        // The won candle is read from sSelectCandle, so the unlock is expected to select what it
        // gives; it must be owned and not the red candle already held.
        Assert.True(won != "Candle_Red_sample" && Game_SaveLoad.hasCandle(won), won);
        Play.Do("tap Btn_RandomBack", "wait 2");
        Assert.True(Play.Shows(won) && Scale(won) > 1.4f, won);
        // Which counter rises depends on the prize: a star or heart candle counts on tab 1, which
        // then reads 1/2, any other on tab 0, which goes from 1/3 to 2/3.
        Assert.Contains(won.Contains("Star") || won.Contains("Heart") ? "Txt_TabCount1 \"1/2\"" : "Txt_TabCount0 \"2/3\"", Play.Screen);
        Play.Do("tap Btn_Back", "wait 3");
        Assert.True(Play.Shows("Ui_Title") && !Play.Shows("Ui_CandleBook"));
        Play.Clean();
    }

    [Fact]
    public void Store_ScrollUnpaidPackShareOnceNoAdAndBack()
    {
        Play.Start();
        Play.Do("tap Btn_Shop", "wait 3");
        Assert.True(Play.Shows("Ui_Store") && Play.Shows("Btn_Gold500") && !Play.Shows("Btn_Ad"));
        Play.Do("drag StoreScroll -500 0", "wait 2"); // snaps on to the second good
        // A centred store good grows to 1.2, smaller than the candle book's 1.5.
        Assert.Equal((1.2f, 1f), (Scale("Btn_Gold100"), Scale("Btn_NoAds")));
        Play.Do("tap Btn_Gold100", "wait 2");
        // Gold stays at the starting 100 (the gift test reaches 180 by adding 80), since nothing
        // has paid for the pack.
        Assert.Equal(100, Game_SaveLoad.sGold);
        Play.Do("tap Btn_Share", "wait 2");
        // Sharing pays 50, 100 + 50 = 150, and the button stays hidden, even after leaving and
        // reopening the store below.
        Assert.Contains("Hud_GoldText \"150\"", Play.Screen);
        Assert.False(Play.Shows("Btn_Share"));
        Play.Do("tap Btn_Back", "wait 3");
        Assert.True(Play.Shows("Ui_Title") && !Play.Shows("Ui_Store"));
        Play.Do("tap Btn_Shop", "wait 3");
        Assert.True(Play.Shows("Ui_Store") && !Play.Shows("Btn_Share"));
        Assert.Equal(150, Game_SaveLoad.sGold);
        Play.Clean();
    }

    [Fact]
    public void StoreCallbacks_PaidPackFliesGold_AdCallbacksRun()
    {
        Play.Start();
        Play.Do("tap Btn_Shop", "wait 3", "tap Btn_Gold300", "wait 1");
        Assert.Equal(100, Game_SaveLoad.sGold);
        // The answer names the gold-300 product, yet the gold is not added at once; only the
        // following wait brings the HUD to 100 + 300 = 400.
        UnityAndroid.Inst.JavaCall("Purchase|com.candles.gold300");
        Assert.Equal(100, Game_SaveLoad.sGold); // the waiting callback flies the gold
        Play.Do("wait 2");
        Assert.Contains("Hud_GoldText \"400\"", Play.Screen);

        bool ok = false, cancel = false;
        UnityAndroid.Inst.showAdReward(() => ok = true, () => cancel = true);
        UnityAndroid.Inst.JavaCall("OnVideoAdReward");
        Assert.True(ok && !cancel);
        // This reward callback would reset ok to false, so ok staying true shows the closed answer
        // ran only the cancel callback.
        UnityAndroid.Inst.showAdReward(() => ok = false, () => cancel = true);
        UnityAndroid.Inst.JavaCall("OnVideoAdClosed");
        Assert.True(ok && cancel);
        Play.Clean();
    }

    [Fact]
    public void Save_ProgressSwitchesGiftAndLaunchesSurviveRestart_RunRestartsAtFirstLevel()
    {
        Play.Start();
        Play.Do("tap Btn_Gift", "wait 2", "tap Btn_Settings", "wait 1", "tap Btn_Music", "wait 1");
        // Starts level 1 from the title and throws twice 0.1 s apart, which is expected to lose it
        // within the 3 s wait.
        Play.Do("tap Ui_Title", "wait 2", "tap Ui_Battle", "wait 0.1", "tap Ui_Battle", "wait 3");
        Assert.True(Play.Shows("Ui_HighScore")); // lost level 1: a new best
        Game_SaveLoad.unlockCandle("Candle_Star_sample");
        Game_SaveLoad.sSelectCandle = "Candle_Star_sample";
        Game_SaveLoad.sStayLevelIndexEndless = 7; // as the test field would
        int gold = Game_SaveLoad.sGold, best = Game_SaveLoad.sHighLevel;
        string gift = Game_SaveLoad.sGiftTime;
        // 100 starting gold plus the 80 gift is 180; the saved best is level 1.
        Assert.Equal((180, 1), (gold, best));

        // keepSave: true restarts without wiping the save, so each value read above must come back
        // unchanged.
        Play.Start(keepSave: true);
        Assert.Equal(gold, Game_SaveLoad.sGold);
        Assert.Contains($"Hud_GoldText \"{gold}\"", Play.Screen);
        Assert.Equal(best, Game_SaveLoad.sHighLevel);
        Assert.Equal(gift, Game_SaveLoad.sGiftTime);
        Assert.True(Play.Shows("Txt_GiftCd") && !Play.Shows("GiftReady"));
        Assert.True(Play.Shows("Music_Off") && !Play.Shows("Sound_Off") && Sources[0].mute);
        Assert.True(Game_SaveLoad.hasCandle("Candle_Star_sample") && Game_SaveLoad.hasCandle("Candle_Red_sample"));
        Assert.Equal("Candle_Star_sample", Game_SaveLoad.sSelectCandle);
        Assert.Equal(2, Game_SaveLoad.sEnterGame);
        // The endless level index set to 7 before the restart is back at 0 and the run starts
        // again at Level_1_1, while owned candles and the selection survive.
        Assert.Equal(0, Game_SaveLoad.sStayLevelIndexEndless);
        Assert.Equal("Level_1_1", Game_Level._currentLevelData.name);
        Play.Clean();
    }

    [Fact]
    public void Sound_OneShotsUnlessMuted_MusicAndFilterOverScreens()
    {
        Play.Start();
        // On the title the music plays bgm_main and the low-pass filter is off.
        Assert.True(Sources[0].isPlaying && Sources[0].clip.name == "bgm_main" && !Filter);
        Play.Do("tap Btn_Gift", "wait 1");
        Assert.True(Sources[1].isPlaying);
        Play.Do("tap Btn_CandleBook", "wait 3");
        // Opening the candle book turns the filter on; going back turns it off.
        Assert.True(Filter);
        Play.Do("tap Btn_Back", "wait 3");
        Assert.False(Filter);
        // With sound muted, one-shots stop: none is playing after the 1.5 s wait nor right after
        // the title tap.
        Play.Do("tap Btn_Settings", "wait 1", "tap Btn_Sound", "wait 1.5");
        Assert.False(Sources[1].isPlaying);
        Play.Do("tap Ui_Title", "wait 0.1");
        Assert.False(Sources[1].isPlaying);

        Play.Do("wait 2", "tap Ui_Battle", "wait 0.1", "tap Ui_Battle", "wait 3");
        Assert.True(Play.Shows("Ui_HighScore") && Filter && !Sources[0].isPlaying);
        // The status line is expected to show the music stopped, sound still muted, the music
        // switch on and the low-pass on while the high-score screen is up.
        Assert.Contains("music none stopped | sound muted | music on | low-pass on", Program.Screen());
        Play.Do("tap Btn_Continue", "wait 2", "tap Btn_Restart", "wait 2");
        // Restart from the lose screens turns the filter off and plays bgm_main again.
        Assert.True(!Filter && Sources[0].isPlaying && Sources[0].clip.name == "bgm_main");
        Play.Clean();
    }

    [Fact]
    public void LightAndCamFx_PacksSkyboxBlendEffectsAndHints()
    {
        Play.Start();
        // A fresh start uses the cakeDay pack and the Skybox_Day skybox.
        Assert.Equal("cakeDay", Game_Env.Inst.rCurPackTag);
        Assert.Equal("Skybox_Day", RenderSettings.skybox.name);
        var mistSmall = Host.Find("Fx_MistSmall").GetComponent<ParticleSystem>();
        Assert.True(mistSmall.isPlaying);
        Play.Do("tap Btn_CandleBook", "wait 3");
        Assert.Equal(new Color(0.5f, 0.5f, 0.6f, 1f), RenderSettings.ambientLight); // "candlebook", at once
        Assert.False(mistSmall.isPlaying);

        Game_SaveLoad.sStayLevelIndexEndless = 1; // Level_1_2 (cake_2, day); cake_3 (night) comes next
        Play.Do("tap Btn_Back", "wait 3");
        Assert.True(mistSmall.isPlaying);
        Play.Do("tap Ui_Title", "wait 2");
        // Six throws 0.7 s apart win the hp-6 cake of Level_1_2, and the waits reach the middle of
        // the light blend to the night pack.
        for (int i = 0; i < 6; i++) Play.Do("tap Ui_Battle", i < 5 ? "wait 0.7" : "wait 1.1");
        Assert.Equal("cakeNight", Game_Env.Inst.rCurPackTag);
        float mid = RenderSettings.ambientLight.r;
        // Mid-blend the ambient red must lie strictly between 0.36 and 0.59; one second later it
        // must equal the night colour exactly.
        Assert.True(mid > 0.36f && mid < 0.59f, "blend " + mid);
        Play.Do("wait 1");
        Assert.Equal(new Color(0.35f, 0.35f, 0.5f, 1f), RenderSettings.ambientLight);

        // Two throws 0.35 s apart make Spine_Laud show, and it is gone one second later.
        Play.Do("wait 1", "tap Ui_Battle", "wait 0.35", "tap Ui_Battle", "wait 0.2");
        Assert.True(Play.Shows("Spine_Laud"));
        Play.Do("wait 1");
        Assert.False(Play.Shows("Spine_Laud"));
        // Two throws 0.1 s apart are expected to fail: the fail speed lines and the lose hint
        // appear together, and the hint is gone a second later.
        Play.Do("tap Ui_Battle", "wait 0.1", "tap Ui_Battle", "wait 0.3");
        Assert.Contains("Fx_SpdLineFail Spine_LoseHint", Program.Screen());
        Play.Do("wait 1");
        Assert.False(Play.Shows("Spine_LoseHint"));
        Play.Do("wait 2");
        Assert.Contains("camera fx: Fx_AwardExplode Fx_Mist Fx_MistSmall\n", Program.Screen()); // the one-shot has ended
        Assert.Contains("light highscore | skybox Skybox_Night", Program.Screen());
        Play.Clean();
    }

    [Fact]
    public void DebugConsole_ErrorTextAndColouredCappedLog()
    {
        Play.Start();
        Play.Do("tap Btn_Gift", "wait 2"); // the first Ex.log makes the console
        Assert.Contains("Console_Log \"\"", Play.Screen); // off: logs not shown
        // Asking Factory for an unknown name is expected to put "no product : NoSuchLevel" in the
        // console's error text.
        Factory.create("NoSuchLevel");
        Assert.Contains("Console_Error \"no product : NoSuchLevel", Play.Screen);
        var worker = new System.Threading.Thread(() => Debug.LogError("worker")); // off the main thread: left alone
        worker.Start(); worker.Join();
        Assert.Contains("Console_Error \"no product : NoSuchLevel", Play.Screen);

        var con = Host.Find("DebugConsole").GetComponent<DebugConsole>();
        // _isOn is private, so reflection turns the log display on.
        typeof(DebugConsole).GetField("_isOn", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(con, true);
        // 17 logs, the logged purchase answer and one red line make 19 entries; the text keeps the
        // last 16, dropping m0 to m2, so it starts at m3, white lines tagged #ffffffff and the red
        // one #ff0000ff.
        for (int i = 0; i < 17; i++) CommonCode.Ex.log("m" + i);
        UnityAndroid.Inst.JavaCall("Purchase|none");
        CommonCode.Ex.log("last", Color.red);
        string log = Host.Find("Console_Log").GetComponent<UnityEngine.UI.Text>().text;
        // Entries are joined by '\n' with no trailing newline, so 16 entries split into exactly 16
        // pieces.
        Assert.Equal(16, log.Split('\n').Length);
        Assert.StartsWith("<color=#ffffffff>m3</color>\n", log);
        Assert.EndsWith("<color=#ffffffff>Purchase|none</color>\n<color=#ff0000ff>last</color>", log);
    }

    [Fact]
    public void SdkPanel_ShowsFirstMethodAndStepsThroughTheNames()
    {
        // Play.Reset rather than Start: the SDK panel is built on its own by MakeSdkPanel.
        Play.Reset();
        Program.MakeSdkPanel();
        Play.Do("wait 0.1");
        Assert.Contains("Method \"hasAdInter\"", Play.Screen);
        Play.Do("tap Btn_Call", "wait 0.1");
        Assert.Contains("Method \"showAdInter\"", Play.Screen);
        Assert.Contains("Receive \"nothing received\"", Play.Screen);
        // Three more calls step past the other names to an empty method name.
        Play.Do("tap Btn_Call", "tap Btn_Call", "tap Btn_Call", "wait 0.1");
        Assert.Contains("Method \"\"", Play.Screen);
        Play.Do("tap Btn_Call", "wait 0.1"); // the empty name clears the received text
        Assert.Contains("Receive \"清空\"", Play.Screen);
        Play.Do("tap Btn_Call", "wait 0.1"); // shareText, then back to the first name
        Assert.Contains("Method \"hasAdInter\"", Play.Screen);
        Assert.Contains("Receive \"nothing received\"", Play.Screen);
        Play.Clean();
    }
}
