/*
 * String constants naming candle and cake animation states; several values repeat across the two
 * sets, such as "1" for both idle states.
 */
namespace Game {
    /// <summary> 游戏常用常量 </summary>
    public static class Const {

        public const string _ani_candle_idle = "1";

        public const string _ani_candle_hit = "3";

        public const string _ani_candle_dead = "4";

        public const string _ani_candle_dance = "5";

        public const string _ani_cake_idle = "1";

        public const string _ani_cake_onhit = "2";

        public const string _ani_cake_rand = "3";

    }
}
