using UnityEngine;

/// <summary>
/// Game-wide state that lives for the whole run: the selected mode, level and unit to place.
/// </summary>
public class GameManager
{
    private static GameManager instance;

    public static GameManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameManager();
            }
            return instance;
        }
    }

    public bool Initialized;
    public bool Sandbox;
    public bool BattleStarted;
    public bool isPlacing;

    // Levels count from 1.
    public int CurrentLevel = 1;

    public GameObject Prefab_to_Instantiate;
    public int PriceOfObjectToInstantiate;
    public int characterId;
    public int UpgradeId;
    public CharacterMeta MetaOfPlayer;

    public void TaskComplete()
    {
        BattleStarted = false;

        // In story mode the next level opens, up to the last one the spawner has entries for.
        if (!Sandbox && CurrentLevel < NPCSpawner.Instance.LevelSpawnNumber.Length)
        {
            CurrentLevel++;
        }
    }

    public void GameLoose(int Reason)
    {
        BattleStarted = false;
    }
}
