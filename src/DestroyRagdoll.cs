using UnityEngine;

/// <summary>
/// Sits on the unit; on death it hands the body over to its child rigidbodies and removes the
/// unit after DestroyTime seconds.
/// </summary>
public class DestroyRagdoll : MonoBehaviour
{
    public float DestroyTime = 5;

    public void ActiveRagdoll()
    {
        Rigidbody[] Bodies = GetComponentsInChildren<Rigidbody>();
        for (int i = 0; i < Bodies.Length; i++)
        {
            // The unit's own body belongs to NPCMovement; only the limbs go limp.
            if (Bodies[i].gameObject != gameObject)
            {
                Bodies[i].isKinematic = false;
                Bodies[i].useGravity = true;
            }
        }

        GetComponentInChildren<Animator>().enabled = false;

        Destroy(gameObject, DestroyTime);
    }
}
