/*
 * Serialized candle entry: a tag string paired with a candle object reference.
 */
using CommonCode;
using UnityEngine;

[System.Serializable]
public class Vals_CandleCfg {
    public string _tag;
    [NoLabel]
    public RefGameObject _candle;
}
