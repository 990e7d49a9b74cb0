using System.Collections.Generic;
using CommonCode;
using Game;
using UnityEngine;

/// <summary>
/// The game's settings asset "Vals" in Resources: sounds, effects, screens, scenes, cakes, award
/// piles, the candle book and the endless levels in groups.
/// </summary>
public class Vals : ScriptableObject
{
    private static Vals _buf;

    public Vals_Snd _snd;
    public Vals_Fx _fx;
    public Vals_UiPfb _ui;
    public Vals_Game _game;

    public RefGameObject _sceneBattle;
    public RefGameObject _sceneLose;
    public RefGameObject _sceneHighScore;
    public RefGameObject _sceneStore;
    public RefGameObject _sceneCandleBook;

    public Vals_CakeEnv[] _cakeEnvList;
    public Vals_Award[] _levelAward;
    public RefGameObject _candleSampleDefault;
    public RefGameObject _cherryDefault;

    // The candle book; the tags, in first-seen order, are its categories.
    public Vals_CandleCfg[] _candleBook;
    // The endless levels; each group ends with its boss or award cake.
    public Data_LevelList[] _levelsEndless;

    /// <summary>
    /// Lazily loads the asset "Vals" from Resources, like Config_Dalvetor.Inst.
    /// </summary>
    public static Vals Inst
    {
        get
        {
            if (_buf == null)
            {
                _buf = Resources.Load<Vals>("Vals");
            }
            return _buf;
        }
    }

    public string[] getCandleBookTypes()
    {
        var types = new List<string>();
        foreach (var cfg in _candleBook)
        {
            if (!types.Contains(cfg._tag))
            {
                types.Add(cfg._tag);
            }
        }
        return types.ToArray();
    }

    public List<Vals_CandleCfg> getCandles(string tag)
    {
        var candles = new List<Vals_CandleCfg>();
        foreach (var cfg in _candleBook)
        {
            if (cfg._tag == tag)
            {
                candles.Add(cfg);
            }
        }
        return candles;
    }

    /// <summary>
    /// The level at an index counted across all groups, or null outside them.
    /// </summary>
    public Data_Level getLevelData_Endless(int index)
    {
        if (index < 0)
        {
            return null;
        }
        foreach (var group in _levelsEndless)
        {
            if (index < group._levels.Length)
            {
                return group._levels[index];
            }
            index -= group._levels.Length;
        }
        return null;
    }

    /// <summary>
    /// The first index of the group holding index; 0 outside the groups.
    /// </summary>
    public int getLevelStartIndex_Endless(int index)
    {
        int start = 0;
        foreach (var group in _levelsEndless)
        {
            if (index < start + group._levels.Length)
            {
                return start;
            }
            start += group._levels.Length;
        }
        return 0;
    }

    /// <summary>
    /// Whether index is the last level of its group (the boss or award cake).
    /// </summary>
    public bool isEndLevel_Endless(int index)
    {
        int end = 0;
        foreach (var group in _levelsEndless)
        {
            end += group._levels.Length;
            if (index < end)
            {
                return index == end - 1;
            }
        }
        return false;
    }

    /// <summary>
    /// Whether index is past the last level: past the groups, or past _game._endlessLevelOver
    /// levels when that is set above zero.
    /// </summary>
    public bool isFinalLevel_Endless(int index)
    {
        int count = 0;
        foreach (var group in _levelsEndless)
        {
            count += group._levels.Length;
        }
        if (_game._endlessLevelOver > 0 && _game._endlessLevelOver < count)
        {
            count = _game._endlessLevelOver;
        }
        return index >= count;
    }
}
