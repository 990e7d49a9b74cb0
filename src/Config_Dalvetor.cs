using UnityEngine;

[CreateAssetMenu(menuName = "Data/Config_Dalvetor")]
public class Config_Dalvetor : ScriptableObject
{
    private static Config_Dalvetor _buf;

    [Tooltip("商品id")]
    public string[] _product_list;

    [Tooltip("初始金币")]
    public int _startGoldNum;

    [Tooltip("奖励刷新时间")]
    public int _giftCdTime = 60;

    [Tooltip("continue广告刷新出现次数")]
    public int _adContinueNum = 2;

    [Tooltip("初始广告刷新次数")]
    public int _adInterUnlockNum = 5;

    //游戏地址
    public static string APPURL = "https://play.google.com/store/apps/details?id=com.candy.bomb.crush.free";

    /// <summary>
    /// Lazily loads the asset named "Config_Dalvetor" from a Resources folder on first access and
    /// caches it; returns null if no such asset exists, and every later call retries the load.
    /// </summary>
    public static Config_Dalvetor Inst
    {
        get
        {
            if (_buf == null)
            {
                _buf = Resources.Load<Config_Dalvetor>("Config_Dalvetor");
            }
            return _buf;
        }
    }
}
