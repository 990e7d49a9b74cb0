/*
 * Inspector-tuned gameplay settings. It holds animation curves for losing, level end, awards and
 * combo text, a list of random candle objects, and integer tuning values with defaults for the
 * restart threshold and ad cooldowns.
 */
using CommonCode;
using UnityEngine;

[System.Serializable]
public class Vals_Game {
    public AnimationCurve _loseTimeCurve;
    public AnimationCurve _loseCamCurve;

    public AnimationCurve _levelEndCamCurve;
    public AnimationCurve _levelAwardMoveCurve;

    public RefGameObject[] _randomCandle;

    public AnimationCurve _awardCherryCurve;
    public AnimationCurve _awardCakeCurve;
    public AnimationCurve _comboNumTextCurve;

    public int _endlessLevelOver;
    public int _evaluateShowNum;
    public int _soonRestartBelowStage = 6;

    public int _adContinueCd = 3;
    public int _adGoldCd = 3;
}
