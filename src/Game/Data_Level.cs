/*
 * Defines serializable level data: scalar and Vector3 keyframes with curves, delays and a reverse
 * flag, and candle blocks placed by distance and angle from a center. The Data_Level asset gathers
 * these with prefabs, counts and award odds. Level and stage numbers are not stored but read from
 * the asset's name.
 */
using System;
using CommonCode;
using UnityEngine;

namespace Game
{
    [Serializable]
    public class Data_Level_ObjTransFrame
    {
        public float _from;
        public float _to;
        public float _duration;
        public AnimationCurve _curve;
        public bool _reverse;
        public float _delay;
    }

    [Serializable]
    public class Data_Level_ObjOffsetFrame
    {
        public Vector3 _from;
        public Vector3 _to;
        public float _duration;
        public AnimationCurve _curve;
        public bool _reverse;
        public float _delay;
    }

    [Serializable]
    public class Data_Level_Block
    {
        public eBlock_Type _blockType;

        /// <summary>
        /// Range only limits the inspector slider; values set from code are not clamped.
        /// </summary>
        [Range(0, 10)]
        public float _disToCenter;

        [Range(-360, 360)]
        public float _angle;
    }

    [CreateAssetMenu(menuName = "Data/Data_Level", order = 1)]
    public class Data_Level : ScriptableObject
    {
        /// <summary>
        /// Splits the asset name on underscores and passes part 1 to getVal with -1 as fallback, so
        /// an asset named Level_3_2 takes its level from "3".
        /// </summary>
        public int rLevel { get {
            var strings = name.Split('_');
            return strings.getVal(1, -1);
        } }
        /// <summary>
        /// Works like rLevel but uses part 2, the "2" in Level_3_2.
        /// </summary>
        public int rStage { get {
            var strings = name.Split('_');
            return strings.getVal(2, -1);
        } }
        
        [Tooltip("关卡标题名")]
        public string _titleName;
        [Tooltip("关卡类型")]
        public eLevelType _levelType;
        [Tooltip("蛋糕预制体")]
        public RefGameObject _cakePfb;
        [Tooltip("障碍预制体")]
        public RefGameObject _candlePfb;
        [Tooltip("参数1为起始圈数，参数2为结束圈数，参数3为运动时间，参数4为运动曲线，参数5为是否倒播，参数6为播放延迟")]
        public Data_Level_ObjTransFrame[] _objTransFrames;
        public Vector3 _startOffset;
        [Tooltip("同上")]
        public Data_Level_ObjOffsetFrame[] _objOffsetFrames;
        [Tooltip("蜡烛障碍")]
        public Data_Level_Block[] _block;
        [Tooltip("蜡烛数量")]
        public int _hp = 5;
        [Tooltip("奖品为蜡烛的几率")]
        public float _getCandleAward;

        [Tooltip("达到一定数量后的蜡烛，蛋糕动画开始播放")]
        public int _candleInCakeNum;
    }

    [Serializable]
    public class Data_LevelList
    {
        public Data_Level[] _levels;
    }
}
