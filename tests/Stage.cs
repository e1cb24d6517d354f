using System;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A fresh start for each test: no objects, a new save folder, the game's statics as at launch,
/// and the scenes registered as the start registers them.
/// </summary>
public static class Stage
{
    public static void Fresh(NPCSpawner.PlacingType placing = NPCSpawner.PlacingType.PerCell)
    {
        Host.Reset();
        Host.Echo = false;
        Host.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "bsim-tests", Guid.NewGuid().ToString("N")));
        GameScenes.Placing = placing;
        GameScenes.Register();
        typeof(GameManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(GSF_AdsManager).GetField("Initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        SaveData.Instance = new SaveData();
        GSF_SplashScreen.Num = "2";
        GSF_SplashScreen.IsDayShow = GSF_SplashScreen.IsUpdateShow = false;
    }

    public static void Open(string scene)
    {
        Host.LoadScene(scene);
        Host.Step();
    }

    public static T Find<T>(string name) where T : Component { return Host.Find(name).GetComponent<T>(); }
    public static string Text(string name) { return Find<UnityEngine.UI.Text>(name).text; }
}
