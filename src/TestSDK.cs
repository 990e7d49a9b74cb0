/*
 * Steps through a list of Android activity method names, one per button click, and calls each on
 * the current Unity activity. One label shows the method the next click will call. Another
 * collects replies, which JavaCall prepends as time-stamped entries. Calls are skipped when not
 * running on Android, and errors from the Java side are swallowed.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestSDK : MonoBehaviour
{
    [SerializeField]
    string[] methodNames;

    [SerializeField]
    Text method;

    [SerializeField]
    Text receive;

    /// <summary>
    /// Grows by one per click and is reduced modulo methodNames.Length at each use, so the
    /// selection wraps; an empty array makes every modulo throw DivideByZeroException.
    /// </summary>
    int index = 0;

    void Start() {
        method.text = methodNames[index % methodNames.Length];
    }

    public void onButtonClick() {
        // Empty entry: no native call is made; index advances and the label names the next method.
        if (methodNames[index % methodNames.Length] == string.Empty) {
            receive.text = "清空";
            index++;
            method.text = methodNames[index % methodNames.Length];
            return;
        }
        // Slots 0 to 3 are called expecting a bool result, which is discarded, and later slots use
        // the void call; with six names, index 9 maps to slot 3 and takes the bool path.
        if ((index % methodNames.Length) < 4) {
            call<bool>(methodNames[index % methodNames.Length]);
        }
        else {
            call(methodNames[index % methodNames.Length]);
        }
        index++;
        method.text = methodNames[index % methodNames.Length];
        // The reply area is reset after each call, and JavaCall then prepends its entries above
        // this text.
        receive.text = noReplyText;
    }

    AndroidJavaObject _androidObj;

    string noReplyText = "nothing received";

    /// <summary> 显式Java接口 </summary>
    /// <param name="rawStr">返回一些信息</param>
    void JavaCall(string rawStr) {
        // index has already advanced past the call, so index - 1 names the method that was just
        // called; at index 0 it is clamped to slot 0. With four names and index 5, the entry names
        // slot 0.
        receive.text = Time.time + "=>" + methodNames[(index - 1 >= 0 ? index - 1 : 0) % methodNames.Length] + " : " + rawStr + "\r\n" + receive.text;
    }

    /// <summary> 安卓接口对象 </summary>
    AndroidJavaObject Android {
        get {
            // The activity is looked up once and cached; when not on Android the lookup is skipped
            // and null is returned every time, so callers make no call.
            if (_androidObj == null) {
                AndroidJavaClass cls_UnityPlayer = null;
                if (Application.platform == RuntimePlatform.Android) {
                    cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                }
                if (cls_UnityPlayer == null)
                    return null;
                _androidObj = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            }
            return _androidObj;
        }
    }

    /// <summary> 调用无返回值的接口,如   call: funcName:符合java命名规范的接口名; args: 传入的参数 </summary>
    void call(string funcName, params object[] args) {
        if (Android == null)
            return;

        // Any exception from the Java side is swallowed, so the reply text stays as it was.
        try {
            Android.Call(funcName, args);
        }
        catch {
        }
    }

    /// <summary> 调用有返回值的接口 </summary>
    T call<T>(string funcName, params object[] args) {
        if (Android == null)
            return default(T);

        // A failed call returns default(T), which is false for the bool calls in onButtonClick.
        try {
            return Android.Call<T>(funcName, args);
        }
        catch {
            return default(T);
        }
    }
}
