using UnityEngine;

/// <summary>
/// Resolves the parent unit at Start; Init can also be called directly to run the same lookup.
/// </summary>
public class NPCMaterial : MonoBehaviour {

    private NPCBehaviour NPC_Main;
    // Use this for initialization
    void Start ()
    {

        Init();
		
	}
	
    public void Init()
    {
        NPC_Main = GetComponentInParent<NPCBehaviour>();
    }
}
