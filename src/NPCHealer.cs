/*
 * Heals nearby units on a timer: each GiveHealing call advances a counter by 0.1, and when the
 * counter reaches TotalHealDealy every NPCBehaviour on this object's layer inside HealingRadius is
 * healed and the counter resets.
 */
using UnityEngine;

public class NPCHealer : MonoBehaviour
{
    public GameObject obj;
    private float HealDealy;

    public float HealingRadius = 10;
    public float TotalHealDealy = 2;

    // Use this for initialization
    void Start ()
    {
        // Starting the counter at the full delay makes the first GiveHealing call heal at once;
        // after that, with the default of 2, it takes about 20 calls.
        HealDealy = TotalHealDealy;
        
    }
	
    public void HealingRadiusUpdate()
    {
        // Radius is the unit's AttackRange divided by 100, so an AttackRange of 1000 gives a
        // radius of 10.
        HealingRadius = GetComponent<NPCBehaviour>().AttackRange/100;
    }

	public void GiveHealing()
    {
        HealDealy += .1f;

        if (HealDealy >= TotalHealDealy)
        {
            // The mask 1 << layer finds only colliders on this object's own layer, which includes
            // the healer itself if its collider carries an NPCBehaviour.
            Collider[] Hits = Physics.OverlapSphere(transform.position, HealingRadius, 1 << gameObject.layer);

            for (int i = 0; i < Hits.Length; i++)
            {
                if (Hits[i].GetComponent<NPCBehaviour>() != null)
                {
                    NPCBehaviour Target = Hits[i].GetComponent<NPCBehaviour>();
                    Target.ReceiveHeal(Target.GetHealth() / 100 * 50,obj);
                }
            }

            HealDealy = 0;
        }
    }
}
