/*
 * Serialized pairing of a cake object reference with a light tag string.
 */
using CommonCode;
using UnityEngine;

[System.Serializable]
public class Vals_CakeEnv {
    [NoLabel]
    public RefGameObject _cake;
    public string _lightTag;
}
