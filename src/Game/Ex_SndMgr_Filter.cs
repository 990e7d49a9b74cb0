/*
 * Turns the first AudioLowPassFilter found on the sound manager or its children on or off, does
 * nothing when there is none, and writes only when the state changes.
 */
using CommonCode;
using UnityEngine;

namespace Game
{
    public static class Ex_SndMgr_Filter
    {
        /// <summary> 设置模糊 </summary>
        public static void setFilterEnable(this SndMgr sndMgr, bool b)
        {
            var filter = sndMgr.GetComponentInChildren<AudioLowPassFilter>();
            if (filter == null) return;
            if (filter.enabled != b)
            {
                filter.enabled = b;
            }
        }
    }
}
