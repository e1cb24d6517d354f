using System.Collections;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// Fires the unit's weapon at its current target: a melee swing, a pooled projectile, a short
/// burst of projectiles, or a heal.
/// </summary>
public class NPCWeapon : MonoBehaviour
{
    public NPCWeapons Weapon;

    [Header("Melee")]
    public NPCMeleeWeaponAttack MeleeWeapon;

    [Header("Projectile")]
    public GameObject Projectile;
    public Transform FirePoint;
    public float ProjectileSpeed = 20;

    [Header("Sequencial")]
    public int SequenceCount = 3;
    public float SequenceDelay = 0.1f;

    NPCBehaviour AI;
    Collider MeleeCollider;
    int EnemyLayer;

    public void Init(NPCBehaviour AI)
    {
        this.AI = AI;
        // Team A units are on layer 10 and team B units on layer 11.
        EnemyLayer = AI.Team == NPCTeams.TeamA ? 11 : 10;

        if (FirePoint == null)
        {
            FirePoint = transform;
        }
        if (MeleeWeapon == null)
        {
            MeleeWeapon = GetComponentInChildren<NPCMeleeWeaponAttack>();
        }
        if (MeleeWeapon != null)
        {
            MeleeWeapon.EnemyLayer = EnemyLayer;
            MeleeCollider = MeleeWeapon.GetComponent<Collider>();
            MeleeCollider.enabled = false;
        }
    }

    public void FireWeapon()
    {
        switch (Weapon)
        {
            case NPCWeapons.MELEE:
                StartCoroutine(Swing());
                break;
            case NPCWeapons.PROJECTILE:
                FireProjectile(AI.TargetAI_T);
                break;
            case NPCWeapons.SEQUENCIAL:
                StartCoroutine(FireSequence());
                break;
            case NPCWeapons.HEALER:
                GetComponent<NPCHealer>().GiveHealing();
                break;
        }
    }

    IEnumerator Swing()
    {
        MeleeWeapon.Damage = AI.Damage;
        MeleeWeapon.EnemyLayer = EnemyLayer;
        // The hitbox deals its damage once and switches itself off on the first enemy it touches.
        MeleeCollider.enabled = true;
        yield return new WaitForSeconds(0.2f);
        MeleeCollider.enabled = false;
    }

    IEnumerator FireSequence()
    {
        // The whole burst goes at the target it began on, though the unit may drop it meanwhile;
        // a shot is skipped only once that target is destroyed or dead.
        Transform Target = AI.TargetAI_T;
        NPCBehaviour TargetAI = AI.TargetAI_B;
        for (int i = 0; i < SequenceCount; i++)
        {
            if (Target != null && TargetAI != null && TargetAI.Health > 0)
            {
                FireProjectile(Target);
            }
            yield return new WaitForSeconds(SequenceDelay);
        }
    }

    void FireProjectile(Transform Target)
    {
        Transform Shot = PoolManager.Pools["Projectiles"].Spawn(Projectile, FirePoint.position, Quaternion.LookRotation(Target.position - FirePoint.position));

        NPCProjectileBullet Bullet = Shot.GetComponent<NPCProjectileBullet>();
        Bullet.BulletDamage = AI.Damage;
        Bullet.LayerIndex = EnemyLayer;
        Bullet.LayerMaskVal = 1 << EnemyLayer;
        Bullet.targetObject = Target.gameObject;
        Bullet.targetCollider = Target.GetComponent<Collider>();

        if (Bullet.type == NPCProjectileBullet.BulletType.Arrow_Rock || Bullet.type == NPCProjectileBullet.BulletType.Bomb)
        {
            Shot.GetComponent<Rigidbody>().velocity = LobVelocity(FirePoint.position, Target.position);
        }
    }

    /// <summary>
    /// Velocity of a throw that covers the ground distance at ProjectileSpeed and that gravity
    /// brings down on the target.
    /// </summary>
    Vector3 LobVelocity(Vector3 From, Vector3 To)
    {
        Vector3 Ground = new Vector3(To.x - From.x, 0, To.z - From.z);
        // A target straight below still takes a moment to reach.
        float FlightTime = Mathf.Max(Ground.magnitude / ProjectileSpeed, 0.1f);

        Vector3 Velocity = Ground / FlightTime;
        Velocity.y = (To.y - From.y) / FlightTime + 0.5f * 9.81f * FlightTime;
        return Velocity;
    }
}
