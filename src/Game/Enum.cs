namespace Game {

    /// <summary> 关卡类型 </summary>
    public enum eLevelType {
        /// <summary> 普通关卡 </summary>
        Game_Level_Normal,
        /// <summary> 抽奖关卡 </summary>
        Game_Level_Award,
    }
    
    /// <summary> 控制状态 </summary>
    public enum ControlState {
        /// <summary>
        /// Starts at 1, so a default ControlState (0) matches none of the members, not even None;
        /// an unset field must be assigned explicitly before comparing it with None.
        /// </summary>
        None = 1,
        /// <summary> 蛋糕材料上下移动 </summary>
        TopScroll = 2,
        /// <summary> 蜡烛上下移动生成蛋糕 </summary>
        CenterScroll = 3,
    }

    /// <summary> 方块类型 </summary>
    public enum eBlock_Type {
        /// <summary> 方块 </summary>
        Block,
        /// <summary> 奖励携带物 </summary>
        Cherry,
    }

    /// <summary> 游戏关卡状态 </summary>
    public enum eLevelStatus {
        /// <summary> 游戏中 </summary>
        run,
        /// <summary> 胜利 </summary>
        win,
        /// <summary> 失败 </summary>
        lose,
        /// <summary> 暂停 </summary>
        stop,
    }

    /// <summary> 层级 </summary>
    public enum eLayer {
        /// <summary> 场景层 </summary>
        scene = 0,
        /// <summary> 蛋糕层 </summary>
        cake = 8,
        /// <summary> 方块层 </summary>
        block = 9,
        /// <summary> 携带物层 </summary>
        cherry = 10
    }

    /// <summary> 摄像机上特效的类型 </summary>
    public enum eCamFxType {
        /// <summary> 移动会有线条出现 </summary>
        spd_line,
        /// <summary> 奖励爆炸 </summary>
        award_explode,
        /// <summary> 大蛋糕爆炸 </summary>
        cake_explode,
        /// <summary> 小蛋糕爆炸 </summary>
        cakeSmall_explode,
        /// <summary> 掉落一团粉末 </summary>
        mist,
        /// <summary> 掉落一团小粉末 </summary>
        mistSmall,
        /// <summary> 失败时的运动特效 </summary>
        spd_line_fail,
        /// <summary> 失败提示 </summary>
        lose_hint,
        /// <summary> 奖励的礼花鼓 </summary>
        laud,
        /// <summary> 随机物品 </summary>
        randAward,
        /// <summary> 随机物品光效 </summary>
        randAwardLight,
        /// <summary> 屏幕上显示的特效 </summary>
        screenEffect,
    }

}
