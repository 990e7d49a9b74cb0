/*
 * Award option: amount, pick weight, effect reference, and a hidden running weight that the
 * weighted pick fills.
 */
using CommonCode;
using UnityEngine;

[System.Serializable]
public class Vals_Award {
    public int _award; //奖励
    public int _rate;//出现比例(通常是不大于10整数)
    [NoLabel]
    public CommonCode.RefGameObject _cherryPile;  //cherry ani

    [HideInInspector]
    public int _rateVal;//展开后的值
}
