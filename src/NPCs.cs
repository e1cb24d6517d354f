using UnityEngine;

/// <summary>
/// One roster entry: a unit's behaviour together with the transform that is measured and aimed at.
/// </summary>
[System.Serializable]
public class NPCs
{
    public NPCBehaviour AI;
    public Transform AITransform;

    public NPCs(NPCBehaviour AI, Transform AITransform)
    {
        this.AI = AI;
        this.AITransform = AITransform;
    }
}
