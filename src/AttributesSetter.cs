using UnityEngine;

/// <summary>
/// Holds the attributes a spawner hands to a unit, and gives them to the unit's scripts.
/// </summary>
public class AttributesSetter : MonoBehaviour
{
    [System.Serializable]
    public class Attributes
    {
        public float Health;
        public float AttackRange;
        public float AttackDelay;
        public float Damage;
        public float MoveTorque;
    }

    public Attributes att;
    public int characterID;
    public int upgradeID;
    public NPCTeams Team;

    // The main menu's background units stand in the scene and set themselves up.
    void Start()
    {
        if (GetComponent<NPCBehaviour>().IsForMainMenu)
        {
            OverwriteAttributes();
        }
    }

    /// <summary>
    /// Everything must be set before InitializeNPCBehaviour, which registers the unit with
    /// NPCManager under its Team.
    /// </summary>
    public void OverwriteAttributes()
    {
        NPCBehaviour behaviour = GetComponent<NPCBehaviour>();
        behaviour.Health = att.Health;
        behaviour.AttackRange = att.AttackRange;
        behaviour.AttackDelay = att.AttackDelay;
        behaviour.Damage = att.Damage;
        behaviour.CharacterId = characterID;
        behaviour.UpgradeId = upgradeID;
        behaviour.Team = Team;

        // The meta's Speed arrives as MoveTorque.
        GetComponent<NPCMovement>().MoveSpeed = att.MoveTorque;

        // Layer 10 holds team A units and layer 11 team B units.
        if (Team == NPCTeams.TeamA)
            SetLayer(transform, 10);
        else
            SetLayer(transform, 11);

        behaviour.InitializeNPCBehaviour();
    }

    void SetLayer(Transform obj, int layer)
    {
        obj.gameObject.layer = layer;
        for (int i = 0; i < obj.childCount; i++)
        {
            SetLayer(obj.GetChild(i), layer);
        }
    }
}
