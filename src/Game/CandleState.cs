using CommonCode;
using UnityEngine;
using DG.Tweening;

namespace Game
{
    public class CandleState 
    {
        /// <summary>
        /// Each state carries a candle's resource name and its candle-book category.
        /// </summary>
        public string _name; // candle resource name
        public string _tag;
    }



}
