using System.IO;
using Game;
using UnityEngine;
using Xunit;

/// <summary>One short test a job of the game, played from the start with typed touches.</summary>
public class GameJobTests
{
    [Fact]
    public void Start_FreshSaveGetsFirstCandleGoldAndTitle_SecondStartKeepsSave()
    {
        Play.Start();
        string first = Vals.Inst.getCandles(Vals.Inst.getCandleBookTypes()[0])[0]._candle.rResName;
        Assert.True(first == Game_SaveLoad.sSelectCandle, Play.Log.ToString());
        Assert.True(Game_SaveLoad.hasCandle(first));
        Assert.Equal(Config_Dalvetor.Inst._startGoldNum, Game_SaveLoad.sGold);
        Assert.Equal(1, Game_SaveLoad.sEnterGame);
        Assert.True(Play.Shows("Ui_Title") && Play.Shows("Scene_Battle"));
        Assert.Contains("app start", Play.Log.ToString());
        Play.Clean();

        Game_SaveLoad.sGold = 777;
        Play.Start(keepSave: true);
        Assert.Equal(777, Game_SaveLoad.sGold);
        Assert.Equal(2, Game_SaveLoad.sEnterGame);
    }
}
