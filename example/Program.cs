// The host's part: makes the start scene's one object, runs the player loop, and feeds it the
// commands typed on standard input (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    static int Main(string[] args)
    {
        string scene = "main", save = null;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--scene") scene = args[++i];
            else if (args[i] == "--save") save = args[++i];
        }
        Host.Reset(save);
        if (scene == "sdk") MakeSdkPanel();
        else new GameObject("Main").AddComponent<global::Main>();
        Host.Step(); // the first frame, as a scene shows it

        string line;
        while ((line = Console.ReadLine()) != null) Run(line.Trim());
        return 0;
    }

    /// <summary>Runs one typed command: wait S, tap NAME, drag NAME DX DY, screen.</summary>
    public static void Run(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        var inv = CultureInfo.InvariantCulture;
        switch (w[0])
        {
            case "wait": Host.Run(float.Parse(w[1], inv)); break;
            case "tap": Host.Tap(w[1]); break;
            case "drag": Host.Drag(w[1], float.Parse(w[2], inv), float.Parse(w[3], inv)); break;
            case "screen": Console.WriteLine(Screen()); break;
            default: Console.WriteLine("unknown command: " + line); break;
        }
    }

    /// <summary>
    /// The canvases; in the game also the gold, level and best figures, the camera's effects that
    /// are on, and what the sound and the scene light are doing.
    /// </summary>
    public static string Screen()
    {
        string screen = Host.Screen();
        if (Game.Ui_Misc.Inst == null) return screen;
        var fx = new List<string>();
        foreach (Transform c in Camera.main.transform)
        {
            var particles = c.GetComponent<ParticleSystem>();
            if (particles != null ? particles.isPlaying : c.gameObject.activeInHierarchy) fx.Add(c.name);
        }
        var snd = CommonCode.SndMgr.Inst;
        AudioSource music = snd.GetComponents<AudioSource>()[0];
        return screen + string.Format("\ngold {0} | level {1} | best {2}\ncamera fx: {3}\nmusic {4} {5} | sound {6} | music {7} | low-pass {8} | light {9} | skybox {10}",
            Game.Game_SaveLoad.sGold, Game.Ui_Misc.Inst._currentOverLevels, Game.Game_SaveLoad.sHighLevel,
            fx.Count > 0 ? string.Join(" ", fx) : "none",
            music.clip != null ? music.clip.name : "none", music.isPlaying ? "playing" : "stopped",
            snd.SndMute ? "muted" : "on", snd.BgmMute ? "muted" : "on",
            snd.GetComponentInChildren<AudioLowPassFilter>(true).enabled ? "on" : "off",
            Game.Game_Env.Inst.rCurPackTag, RenderSettings.skybox != null ? RenderSettings.skybox.name : "none");
    }

    /// <summary>The SDK test panel's scene: a canvas with TestSDK, its two texts and a button.</summary>
    public static TestSDK MakeSdkPanel()
    {
        var root = new GameObject("SDK");
        root.SetActive(false);
        root.AddComponent<Canvas>();
        Text method = Child(root, "Method").AddComponent<Text>();
        Text receive = Child(root, "Receive").AddComponent<Text>();
        var sdk = root.AddComponent<TestSDK>();
        Set(sdk, "methodNames", new[] { "hasAdInter", "showAdInter", "hasAdReward", "showAdReward", "", "shareText" });
        Set(sdk, "method", method);
        Set(sdk, "receive", receive);
        Child(root, "Btn_Call").AddComponent<Button>().onClick.AddListener(sdk.onButtonClick);
        root.SetActive(true);
        return sdk;
    }

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    // What a scene file does for serialized fields.
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
}
