using CommonCode;
using UnityEngine;
using DG.Tweening;

namespace Game
{
    public class CandleState 
    {
        /// <summary>
        /// Each state carries a sound name and a tag.
        /// </summary>
        public string _name; // voice sound name
        public string _tag;
    }



}
