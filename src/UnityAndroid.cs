/*
 * Bridges the game to the Android activity. Methods are invoked on the current activity by name,
 * and the Java side reports events back through JavaCall as strings split on '|'. Reward and
 * purchase callbacks are held as one pending pair at a time and cleared when the matching event
 * arrives, so a new request replaces an older one. The can-ad checks combine saved flags, the
 * static counters and availability queries. Off Android the activity is null, so every call does
 * nothing and typed calls return their default.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CommonCode;
using Game;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UnityAndroid : MonoBehaviour {
    AndroidJavaObject _androidObj;

    /// <summary>
    /// Only one reward request is pending at a time, and showAdReward overwrites these.
    /// </summary>
    Action _onRewardOk;
    Action _onRewardCancel;

    Action _onBuyOk;
    Action _onBuyCancel;

    /// <summary>
    /// Counters read by the can-ad checks. Interstitials need _rtAdInterLock above the config
    /// threshold, gold ads need _rtAdContinueCd below 1, and continues need _rtAdContinueNum above
    /// 0.
    /// </summary>
    public static int _rtAdInterLock = 0;
    public static int _rtAdContinueCd = 0;
    public static int _rtAdContinueNum = 0;

    public static UnityAndroid Inst {
        get {
            return Glb<UnityAndroid>.Inst;
        }
    }

    /// <summary>
    /// Registers the instance for Inst and keeps the object across scene loads.
    /// </summary>
    void Awake () {
        Glb<UnityAndroid>.Inst = this;
        DontDestroyOnLoad (gameObject);
    }

    AndroidJavaObject Android {
        get {
            // Looked up once and cached. On other platforms nothing is cached, so every access
            // returns null.
            if (_androidObj == null) {
                AndroidJavaClass jcUnity = null;
                switch (Application.platform) {
                    case RuntimePlatform.Android:
                        jcUnity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
                        break;
                }

                if (jcUnity == null) {
                    return null;
                }

                _androidObj = jcUnity.GetStatic<AndroidJavaObject> ("currentActivity");
            }
            return _androidObj;
        }
    }

    void onMsg (string rawStr) {
        DebugConsole.log (rawStr);
    }

    /// <summary>
    /// Returns default(T) when there is no activity, for example false for bool.
    /// </summary>
    public T call<T> (string funcName, params object[] args) {
        if (Android == null) {
            return default (T);
        }
        return Android.Call<T> (funcName, args);
    }

    public void call (string funcName, params object[] args) {
        if (Android == null) {
            return;
        }
        Android.Call (funcName, args);
    }

    /// <summary>
    /// 显示广告横幅
    /// </summary>
    public void showAdBanner (bool bShow) {
    }

    /// <summary>
    /// 是否有插屏广告
    /// </summary>
    public bool hasAdInter () {
        // No interstitials once the no-ads flag is cleared.
        if (!Game_SaveLoad.sIsShowAd) {
            return false;
        }
        return call<bool> ("hasAdInter");
    }

    /// <summary>
    /// 显示插屏广告
    /// </summary>
    public void showAdInter () {
        if (!Game_SaveLoad.sIsShowAd) {
            return;
        }
        call ("showAdInter");
    }

    /// <summary>
    /// 是否有奖励广告
    /// </summary>
    public bool hasAdReward () {
        return call<bool> ("hasAdReward");
    }

    /// <summary>
    /// 显示奖励广告
    /// </summary>
    /// <param name="onOk">广告播秦成功</param>
    /// <param name="onCancel">广告播放失败</param>
    public void showAdReward (Action onOk, Action onCancel = null) {
        // Callbacks are stored before the call so the Java event can find them.
        _onRewardOk = onOk;
        _onRewardCancel = onCancel;
        call ("showAdReward");
    }

    //显示自定义广告
    public void showAdSelf (bool bShow) {
    }

    //购买内购商品
    public void buy (string itemKey, Action onOk, Action onCancel = null) {
        // Stored before the call, so onBuy can run onOk when the purchase event arrives.
        _onBuyOk = onOk;
        _onBuyCancel = onCancel;

        call ("unityCallBuy", itemKey);
    }

    public bool canShare () {
        // Sharing is offered only while the share reward is unclaimed.
        return !Game_SaveLoad.sShareReward;
    }
    //分享文本
    public void share (string title, string subject, string content, Action onOk) {
        StartCoroutine (coShareText (title, subject, content, onOk));
    }

    IEnumerator coShareText (string title, string subject, string content, Action onOk) {
        // Waits a frame before and after the Java call. onOk then runs whatever the share outcome.
        yield return null;
        call ("shareText", title, subject, content);
        yield return null;
        if (onOk != null) onOk ();
    }

    //分享图片
    public void share (Action onOk) {
        StartCoroutine (coShareImg (onOk));
    }

    IEnumerator coShareImg (Action onOk) {
        yield return null;
        // Passes the persistent data folder and the file name screen.png to the Java side, along
        // with the caption text.
        string path = Application.persistentDataPath + "/";
        string name = "screen.png";
        string content = "img desc\r\nsome link";
        call ("shareImg", content, path, name);
        yield return null;
        if (onOk != null) onOk ();
    }

    public void showLeaderBoard (int score) {
        call ("game_showLeaderboard", score, true);
    }

    public void JavaCall (string rawStr) {
        CommonCode.Ex.log (rawStr);
        // For example, "OnVideoAdReward|..." routes to onReward. Unknown or empty event names are
        // ignored.
        string[] data = rawStr.Split (new char[] { '|' });

        string eventName = data.getVal<string> (0, "");
        switch (eventName) {
            case "OnVideoAdReward":
                {
                    onReward (data);
                    break;
                }
            case "OnVideoAdClosed":
                {
                    onAdClosed (data);
                    break;
                }
            case "Purchase":
                {
                    onBuy (data);
                    break;
                }
        }
    }

    public void onBuy (string[] data) {
        //cache from UnityAndroid.buy () call:
        if (_onBuyOk != null) {
            _onBuyOk ();
            _onBuyOk = null;
            _onBuyCancel = null;
        }
        else {
            // With nothing pending, the product id in field 1 decides the grant. List entries 1, 2
            // and 3 add 100, 300 and 500 gold, and entry 0 removes ads; other ids do nothing. The
            // gold display is refreshed only if it exists.
            string productId = data.getVal<string> (1, "");

            if (productId == Config_Dalvetor.Inst._product_list[1]) {
                Game_SaveLoad.sGold += 100;
                if (Glb<Ui_Misc>.hasInst) {
                    Ui_Misc.Inst.refresh ();
                }
            } else if (productId == Config_Dalvetor.Inst._product_list[2]) {
                Game_SaveLoad.sGold += 300;
                if (Glb<Ui_Misc>.hasInst) {
                    Ui_Misc.Inst.refresh ();
                }
            } else if (productId == Config_Dalvetor.Inst._product_list[3]) {
                Game_SaveLoad.sGold += 500;
                if (Glb<Ui_Misc>.hasInst) {
                    Ui_Misc.Inst.refresh ();
                }
            } else if (productId == Config_Dalvetor.Inst._product_list[0]) {
                Game_SaveLoad.sIsShowAd = false;
            }
        }
    }

    public void onReward (string[] data) {
        // Clearing both after a reward means a following closed event finds no cancel callback to
        // run.
        if (_onRewardOk != null) {
            _onRewardOk ();
        }

        _onRewardOk = null;
        _onRewardCancel = null;
    }

    public void onAdClosed (string[] data) {
        // An ad closed without a reward first runs the cancel callback.
        if (_onRewardCancel != null) {
            _onRewardCancel ();
        }

        _onRewardOk = null;
        _onRewardCancel = null;
    }

    public bool canAdContinue () {
        return _rtAdContinueNum > 0 && hasAdReward ();
    }

    public bool canAdGold () {
        return _rtAdContinueCd < 1 && hasAdReward ();
    }

    public bool canAdStore () {//冷却
        // A missing or unparsable saved time leaves t0 at 0, so the elapsed time is huge and the
        // cooldown passes.
        long t0 = 0;
        long.TryParse (Game_SaveLoad.sLastAdStoreTime, out t0);
        long t1 = DateTime.Now.Ticks;
        TimeSpan ts = TimeSpan.FromTicks (t1 - t0);
        // Needs store ads left, strictly more than 10 minutes since the last one (6,000,000,000
        // ticks), and a reward ad ready.
        return Game_SaveLoad.sAdStore > 0
            && ts.TotalMinutes > 10
            && hasAdReward ();
    }

    public bool canAdInter () {
        // The counter must exceed the threshold, not just reach it. hasAdInter also returns false
        // when ads are turned off.
        return _rtAdInterLock > Config_Dalvetor.Inst._adInterUnlockNum && hasAdInter ();
    }
}
