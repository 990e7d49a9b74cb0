// Stand-in for the Unity engine (not Unity's code): the host's handle on the engine (reset, frame stepping, output, lookup).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static partial class Host
    {
        public static Action<string> Output = Console.WriteLine;
        public static event Action Updating;
        public static event Action Resetting;
        internal static readonly string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static void Reset(string persistentDataPath = null)
        {
            SafeCall(() => Resetting?.Invoke());
            Engine.Reset();
            Loader.Cache.Clear();
            Time.Reset();
            Random.InitState(0);
            Application.ResetLog();
            RenderSettings.Reset();
            Application.persistentDataPath = persistentDataPath ?? Application.DefaultPersistentDataPath;
            PlayerPrefs.Load();
        }

        public static void Step() => Engine.Frame();

        public static void Run(float seconds)
        {
            int n = (int)Math.Round(seconds * 60f);
            for (int i = 0; i < n; i++) Step();
        }

        public static GameObject Find(string nameOrPath) => Engine.FindActive(nameOrPath, true);

        internal static IEnumerable<GameObject> SceneObjects => Engine.Scene.Where(g => !g._destroyed).ToArray();

        internal static void SafeCall(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void RaiseUpdating() => SafeCall(() => Updating?.Invoke());
    }
}
