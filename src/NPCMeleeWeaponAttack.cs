/*
 * A melee weapon's contact handler. A trigger touching a unit on EnemyLayer deals Damage once and
 * then disables this collider, and a solid collision with that layer spawns impact particles from
 * the "Projectiles" pool and shakes the camera.
 */
using UnityEngine;

public class NPCMeleeWeaponAttack : MonoBehaviour {
    public float Damage;
    public GameObject ImpactParticles;
    public Collider Col;
    public int EnemyLayer = 31;
	// Use this for initialization
  void Start ()
    {
        Col = GetComponent<Collider>();
	}

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == EnemyLayer && other.GetComponent<NPCBehaviour>() != null)
        {
            other.GetComponent<NPCBehaviour>().ReceiveDamage(Damage);

            if(Col != null)
            {
                // Disabling the collider stops one swing from damaging again until something
                // re-enables it.
                Col.enabled = false;
            }
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.layer == EnemyLayer)
        {
            PathologicalGames.PoolManager.Pools["Projectiles"].Spawn(ImpactParticles, other.contacts[0].point, Quaternion.identity);

            CameraMovement.Instance.CameraShakeMelee();
        }
    }
}
