/*
 * Serialized set of effect object references for hits, firing, flying cherries and candle unlocks.
 */
using CommonCode;
using UnityEngine;

[System.Serializable]
public class Vals_Fx {
    public RefGameObject _hitCake;
    public RefGameObject _hitCherry;
    public RefGameObject _readyFire;
    public RefGameObject _flyCherry;
    public RefGameObject _flyCherryUnLight;
    public RefGameObject _candleUnlock;
}
