/*
 * Builds the enemy side of a story level. Awake publishes the component as Instance.
 * InstantiateLevel reads GameManager's CurrentLevel, creates each listed unit from its roster
 * entry, parents it under TeamBObjects and raises flying units. It then fills in the unit's
 * AttributesSetter and calls OverwriteAttributes, which finishes the setup.
 */
using UnityEngine;

/// <summary>
/// The story levels: the enemy team of each level. Levels are numbered from 1, so level n is
/// Levels[n - 1].
/// </summary>
public class LevelManager : MonoBehaviour
{
    [System.Serializable]
    public class Level
    {
        public LevelUnit[] Units;
    }

    [System.Serializable]
    public class LevelUnit
    {
        public int CharacterId;
        public int UpgradeId;
        public Vector3 Position;
    }

    /// <summary>
    /// The last LevelManager to run Awake is the one Instance returns.
    /// </summary>
    public static LevelManager Instance { get; private set; }

    public Level[] Levels;
    public Transform TeamBObjects;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Spawns the current level's team B, set up as NPCSpawner sets up a placed unit.
    /// </summary>
    public void InstantiateLevel()
    {
        // CurrentLevel 1 reads Levels[0]; a level of 0 or one above Levels.Length throws.
        Level level = Levels[GameManager.Instance.CurrentLevel - 1];
        for (int i = 0; i < level.Units.Length; i++)
        {
            CharacterMeta meta = GameMeta.GetCharacterMeta(level.Units[i].CharacterId, level.Units[i].UpgradeId);
            GameObject Obj = Instantiate(meta.Prefab, level.Units[i].Position, Quaternion.Euler(new Vector3(0f, 0f, 0f)));
            Obj.GetComponent<NPCBehaviour>().Team = NPCTeams.TeamB;
            Obj.transform.SetParent(TeamBObjects);
            // Both air types start 8 units above their listed position, with gravity off so they
            // stay up.
            if (Obj.GetComponent<NPCBehaviourType>().Type == NPCTypes.AirWithContinueFire || Obj.GetComponent<NPCBehaviourType>().Type == NPCTypes.AirWithStaticFire)
            {
                Obj.transform.position = new Vector3(Obj.transform.position.x, Obj.transform.position.y + 8, Obj.transform.position.z);
                Obj.GetComponent<Rigidbody>().useGravity = false;
            }
            Obj.name = meta.CharacterName;

            AttributesSetter attriGiver = Obj.GetComponent<AttributesSetter>();
            // Enemies get two and a half times the roster health: 100 becomes 250.
            attriGiver.att.Health = meta.CharacterAttributes.Health + (meta.CharacterAttributes.Health * 1.5f);
            attriGiver.att.AttackRange = meta.CharacterAttributes.AttackRange;
            attriGiver.att.AttackDelay = meta.CharacterAttributes.AttackDelay;
            attriGiver.att.Damage = meta.CharacterAttributes.Damage;
            attriGiver.characterID = level.Units[i].CharacterId;
            attriGiver.upgradeID = level.Units[i].UpgradeId;
            attriGiver.Team = NPCTeams.TeamB;
            // Speed travels in MoveTorque, which OverwriteAttributes hands on to
            // NPCMovement.MoveSpeed.
            attriGiver.att.MoveTorque = meta.CharacterAttributes.Speed;
            // This comes last because it copies every value set above and then calls
            // InitializeNPCBehaviour.
            attriGiver.OverwriteAttributes();
        }
    }
}
