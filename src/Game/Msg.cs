namespace Game {
    /// <summary> 全局消息 </summary>
    public static class Msg {

        /// <summary> 界面初始化 </summary>
        public const string ui_level_init = "ui_level_init";

        /// <summary> 血量变化 </summary>
        public const string ui_level_onHpChange = "ui_level_onHpChange";

    }
}
