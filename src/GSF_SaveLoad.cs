using System.IO;
using UnityEngine;

public static class GSF_SaveLoad
{
    private static string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, "SaveData.json"); }
    }

    public static void LoadProgress()
    {
        if (File.Exists(SavePath))
        {
            JsonUtility.FromJsonOverwrite(File.ReadAllText(SavePath), SaveData.Instance);
        }
        else
        {
            SaveProgress();                                      // First run: store the new player's save.
        }

        // The gems are kept under "fenshu", which every payout writes; this file is never
        // rewritten after it is made, so its own Gems value is not used.
        SaveData.Instance.Gems = PlayerPrefs.GetInt("fenshu");
    }

    public static void DeleteProgress()
    {
        File.Delete(SavePath);
    }

    private static void SaveProgress()
    {
        File.WriteAllText(SavePath, JsonUtility.ToJson(SaveData.Instance));
    }
}
