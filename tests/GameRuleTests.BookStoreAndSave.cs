using System;
using CommonCode;
using Game;
using UnityEngine;
using Xunit;

/// <summary>The rules the candle book, the store and the save rest on: unlock, selection, purchase callbacks, save defaults, Glb, Factory.</summary>
public partial class GameRuleTests
{
    [Fact]
    public void Unlock_Below250Gold_ShakesAndWarnsAndChangesNothing()
    {
        Play.Start();
        // 249 is one short of the 250 price.
        Game_SaveLoad.sGold = 249;
        var counter = Host.Find("Hud_GoldText").GetComponent<UnityEngine.UI.Text>();
        Color before = counter.color;
        Play.Do("tap Btn_CandleBook", "wait 3", "tap Btn_Unlock", "wait 0.05");
        // The button shakes sideways right after the refused tap.
        Assert.NotEqual(0f, Host.Find("Btn_Unlock").transform.localPosition.x);
        Assert.True(counter.color.g < 0.9f); // turning red
        Play.Do("wait 2");
        Assert.Equal(before, counter.color); // back to the counter's own colour
        Assert.Equal(Vector3.zero, Host.Find("Btn_Unlock").transform.localPosition);
        Assert.Equal(249, Game_SaveLoad.sGold);
        Assert.Equal("Candle_Red_sample", Game_SaveLoad.sSelectCandle);
        Assert.False(Game_SaveLoad.hasCandle("Candle_Blue_sample") || Game_SaveLoad.hasCandle("Candle_Star_sample"));
        Assert.DoesNotContain("New candle!", Play.Screen);
        Play.Clean();
    }

    [Fact]
    public void Unlock_At250_RouletteTakesTheOnlyLockedCandle_ThenNoneLockedIsLogged()
    {
        Play.Start();
        // With Red owned from the start, Heart is the only candle left locked.
        foreach (var n in new[] { "Candle_Blue_sample", "Candle_Green_sample", "Candle_Star_sample" }) Game_SaveLoad.unlockCandle(n);
        Game_SaveLoad.sGold = 250;
        Play.Do("tap Btn_CandleBook", "wait 3", "tap Btn_Unlock", "wait 1.5");
        Assert.Equal("Candle_Heart_sample", Game_SaveLoad.sSelectCandle);
        Assert.True(Game_SaveLoad.hasCandle("Candle_Heart_sample"));
        Assert.Equal(0, Game_SaveLoad.sGold);
        Play.Do("tap Btn_RandomBack", "wait 2");
        // Both Fancy candles are now owned.
        Assert.Contains("Txt_TabCount1 \"2/2\"", Play.Screen);

        // 300 gold is more than the price, yet with nothing locked none is spent.
        Game_SaveLoad.sGold = 300;
        Play.Do("tap Btn_Unlock", "wait 1.5");
        Assert.Contains("log: no candle is lock", Play.Log.ToString());
        Assert.Equal(300, Game_SaveLoad.sGold);
        Assert.DoesNotContain("New candle!", Play.Screen);
        Play.Clean();
    }

    [Fact]
    public void BookPlay_LockedChoiceRefused_OwnedChoicePlaysTheLevelWithIt()
    {
        Play.Start();
        Game_SaveLoad.unlockCandle("Candle_Star_sample");
        // The drag lands on a Classic candle that is still locked, so Play is refused.
        Play.Do("tap Btn_CandleBook", "wait 3", "drag CandleScroll -720 0", "wait 2", "tap Btn_Play", "wait 1");
        Assert.Contains("log: candle islock", Play.Log.ToString());
        Assert.True(Play.Shows("Ui_CandleBook") && !Play.Shows("Ui_Battle"));
        Assert.Equal("Candle_Red_sample", Game_SaveLoad.sSelectCandle);

        Play.Do("drag TopScroll -200 0", "wait 2", "tap Btn_Play", "wait 3"); // the Fancy tab: Candle_Star first
        Assert.Equal("Candle_Star_sample", Game_SaveLoad.sSelectCandle);
        Assert.True(Play.Shows("Ui_Battle") && !Play.Shows("Ui_CandleBook"));
        Assert.True(Play.Shows("Candle_Star") && !Play.Shows("Candle_Red"));

        Game_SaveLoad.unlockCandle("Candle_Green_sample");
        Game_SaveLoad.sSelectCandle = "Candle_Green_sample"; // the book opens on the third Classic candle
        Play.Do("tap Btn_Menu", "wait 3", "tap Btn_CandleBook", "wait 3", "drag CandleScroll 200 0", "wait 2", "tap Btn_Play", "wait 3");
        Assert.Equal("Candle_Green_sample", Game_SaveLoad.sSelectCandle); // a short drag stays on it
        Assert.True(Play.Shows("Ui_Battle") && Play.Shows("Candle_Green"));
        Play.Clean();
    }

    [Fact]
    public void Purchase_WithoutWaitingCallback_ActsByProductId()
    {
        Play.Start();
        var a = UnityAndroid.Inst;
        // With no waiting callback, each known id pays its pack: 100+100=200, +300=500, +500=1000.
        a.JavaCall("Purchase|com.candles.gold100");
        Assert.Contains("Hud_GoldText \"200\"", Play.Screen);
        a.JavaCall("Purchase|com.candles.gold300");
        Assert.Equal(500, Game_SaveLoad.sGold);
        a.JavaCall("Purchase|com.candles.gold500");
        Assert.Equal(1000, Game_SaveLoad.sGold);
        // An unknown id and a message with no id change nothing.
        a.JavaCall("Purchase|com.candles.unknown");
        a.JavaCall("Purchase");
        Assert.True(Game_SaveLoad.sIsShowAd);
        // The noads id turns ads off and leaves the gold alone.
        a.JavaCall("Purchase|com.candles.noads");
        Assert.False(Game_SaveLoad.sIsShowAd);
        Assert.Equal(1000, Game_SaveLoad.sGold);
        Play.Clean();
    }

    [Fact]
    public void AdCallbacks_RunTheWaitingOneOnce_AndClearBoth()
    {
        Play.Start();
        var a = UnityAndroid.Inst;
        int ok = 0, cancel = 0;
        a.JavaCall("OnVideoAdReward");
        a.JavaCall("OnVideoAdClosed"); // nothing waiting
        a.showAdReward(() => ok++, () => cancel++);
        a.JavaCall("OnVideoAdReward");
        // A callback runs once; the repeat and the close after it do nothing.
        a.JavaCall("OnVideoAdReward");
        a.JavaCall("OnVideoAdClosed");
        Assert.Equal((1, 0), (ok, cancel));
        a.showAdReward(() => ok++, () => cancel++);
        // Closing runs the cancel callback and clears the reward, so the later reward is ignored.
        a.JavaCall("OnVideoAdClosed");
        a.JavaCall("OnVideoAdReward");
        Assert.Equal((1, 1), (ok, cancel));
        a.showAdReward(() => ok++);
        // With no cancel given, closing still clears the reward.
        a.JavaCall("OnVideoAdClosed"); // no cancel given
        a.JavaCall("OnVideoAdReward");
        Assert.Equal((1, 1), (ok, cancel));
        Play.Clean();
    }

    [Fact]
    public void Save_FreshDefaults_StoredNoAdsKept_MissingSelectionIsAFreshSave()
    {
        Play.Start();
        Assert.True(Game_SaveLoad.hasCandle("Candle_Red_sample"));
        foreach (var n in new[] { "Blue", "Green", "Star", "Heart" }) Assert.False(Game_SaveLoad.hasCandle($"Candle_{n}_sample"));
        Assert.False(Game_SaveLoad.sEvaluate);
        Assert.Equal((0, 0, 0, 0), (Game_SaveLoad.sHighScore, Game_SaveLoad.sHighLevel, Game_SaveLoad.sClearLevel, Game_SaveLoad.sStayLevelIndexEndless));
        // The ad flag is written to PlayerPrefs even on a fresh save.
        Assert.True(Game_SaveLoad.sIsShowAd && PlayerPrefs.HasKey("sIsShowAd"));
        Assert.True(Game_SaveLoad.sGameBgm && Game_SaveLoad.sGameSound && !Game_SaveLoad.sShareReward);
        Assert.Equal((3, "0"), (Game_SaveLoad.sAdStore, Game_SaveLoad.sLastAdStoreTime));
        // A fresh gift time is set to now or just before, so the first gift is ready at once.
        Assert.InRange(long.Parse(Game_SaveLoad.sGiftTime) - Ui_Title.DateTimeToLong(DateTime.Now), -60, 1);

        Game_SaveLoad.sIsShowAd = false;
        Game_SaveLoad.sGold = 999;
        Play.Start(keepSave: true);
        Assert.False(Game_SaveLoad.sIsShowAd);
        Assert.Equal(999, Game_SaveLoad.sGold);

        // With no stored selection the save counts as fresh, so gold is reset to the start value,
        // yet the stored no-ads flag is kept.
        PlayerPrefs.DeleteKey("sSelectCandle");
        Play.Start(keepSave: true);
        Assert.Equal("Candle_Red_sample", Game_SaveLoad.sSelectCandle);
        Assert.Equal(Config_Dalvetor.Inst._startGoldNum, Game_SaveLoad.sGold);
        Assert.False(Game_SaveLoad.sIsShowAd);
        Play.Clean();
    }

    [Fact]
    public void GlbInst_OneLiveInstancePerPrefab_NewOneAfterDestroy()
    {
        Play.Start();
        var cherry = Resources.Load<GameObject>("prefab/objs/Cherry");
        // One live instance per prefab, parented under Glb.Obj.
        var a = cherry.glbInst();
        Assert.Same(a, Resources.Load<GameObject>("prefab/objs/Cherry").glbInst());
        Assert.Same(Glb.Obj.transform, a.transform.parent);
        Assert.NotSame(a, Resources.Load<GameObject>("prefab/objs/Block_Candle").glbInst());
        a.SetActive(false);
        Assert.Same(a, cherry.glbInst()); // hidden, still alive
        // Destroy takes effect at the end of the frame, so a short wait comes before the next
        // glbInst.
        UnityEngine.Object.Destroy(a);
        Play.Do("wait 0.05");
        var b = cherry.glbInst();
        // A new, active instance is made after the old one is gone.
        Assert.True(b != null && !ReferenceEquals(a, b) && b.activeSelf);
        Assert.Same(b, cherry.glbInst());
        Play.Clean();
    }

    [Fact]
    public void FactoryCreate_EachLevelTypeByName_UnknownNameLogsAndGivesNull()
    {
        Play.Reset();
        foreach (eLevelType t in Enum.GetValues(typeof(eLevelType)))
        {
            // Every level type name gives a fresh product of the class with that name.
            var p = Factory.create(t.ToString());
            Assert.Equal(t.ToString(), p.GetType().Name);
            Assert.NotSame(p, Factory.create(t.ToString()));
        }
        Play.Clean();
        // This runs after Clean, so the log is still read for the error.
        Assert.Null(Factory.create("NoSuchLevel"));
        Assert.Contains("error: no product : NoSuchLevel", Play.Log.ToString());
        Assert.Null(Factory.create("Vals")); // a type, but no product
    }
}
