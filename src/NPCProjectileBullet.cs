using UnityEngine;

/// <summary>
/// Pooled projectile: it is reset in OnEnable and OnDespawned instead of being created and
/// destroyed. It can be guided, straight or physics-driven.
/// </summary>
public class NPCProjectileBullet : MonoBehaviour
{
    public enum BulletType
    {
        None,
        Arrow_Rock,
        Caster,
        Bomb,
    }

    #region Member_Variables
    [Header("Bullet Properties")]
    public float BulletDamage = 10;
    public float DestroyTime = 2;
    public string CollisionMask;
    public int LayerMaskVal;

    public int LayerIndex;
    public AudioClip FireSound;
    public BulletType type;

    //External Inputs
    protected Transform tr;
    protected float lifeDistance; //keep track of how far the bullet has traveled

    //Internal Variables
    private Vector3 dir;
    private float currentSpeed;
    public float acceleration = 1f;
    public float seekPrecision = 1.3f;
    public float speed = 10f;
    public float dist = 10f;
    #endregion

    [Header("Guided Missile")]
    public MissleType missileType;
    public float noise;
    public GameObject targetObject;
    public Collider targetCollider;

    #region Collisions

    [Header("Explosion Properties")]
    public bool isExplosive;
    public GameObject ExplosionEffect;
    public float ExplosionRadius;
    public AudioClip ExplosionSound;

    private Transform Self;
    private Rigidbody RB;
    private AudioSource Audio;
    private bool Exploded;
    private Transform particle;
    #endregion

    #region Initialization

    /// <summary>
    /// A good place for one-time initialization
    /// </summary>
    void Awake()
    {
        Self = GetComponent<Transform>();
        RB = GetComponent<Rigidbody>();
        Audio = GetComponent<AudioSource>();
        tr = transform;
    }

    /// <summary>
    /// A good place for things that need to be reset to their defaults. 
    /// Objects in pools don't get destroyed and recreated; they are deactivated and reactivated.
    /// </summary>
	void OnEnable()
    {
        if (Audio != null)
        {
            Audio.PlayOneShot(FireSound);
        }

        // Guided steering starts from the facing direction given at spawn time, and the speed
        // ramps up from zero.
        dir = transform.forward;
        currentSpeed = 0;
    }

    void Start()
    {
        if (type == BulletType.Caster)
        {

        }
    }

    #endregion

    void ActivateExplosion()
    {
        Vector3 center = Self.position;

        // Damages every unit on the mask layers within the radius, each collider once, even when
        // it is not the one that was hit.
        Collider[] cols = Physics.OverlapSphere(center, ExplosionRadius, LayerMaskVal);

        for (int i = 0; i < cols.Length; i++)
        {
            if (cols[i].GetComponent<NPCBehaviour>())
            {
                cols[i].GetComponent<NPCBehaviour>().ReceiveDamage(BulletDamage);
            }
        }

        if (Audio != null)
        {
            Audio.PlayOneShot(ExplosionSound);
        }

        DespawnObject(DestroyTime);
    }


    void Update()
    {
        // Arrow and rock projectiles are left to physics; every other type moves itself every
        // frame.
        if (type != BulletType.Arrow_Rock)
        {
            Move();
        }
    }

    /// <summary>
    /// Moves the projectile towards its target
    /// </summary>
    void Move()
    {
        if (missileType == MissleType.Guided)
        {
            if (targetCollider != null)
            {
                // Add noise to the target position
                Vector3 adjustedTargetPos = targetCollider.bounds.center;
                // PingPong over 1 second minus 0.5 sweeps the aim point from -0.5 to +0.5 times
                // noise along the projectile's right axis.
                adjustedTargetPos += (transform.right * (Mathf.PingPong(Time.time, 1f) - .5f) * noise);

                //Seek the target position
                Vector3 vectorToTarget = adjustedTargetPos - tr.position;
                float distToTarget = vectorToTarget.magnitude;
                // Normalises the vector by hand, reusing the magnitude that was already computed.
                vectorToTarget /= distToTarget;

                //Make the vertical approach to the target higher--easier to hit
                if (distToTarget < 1f)
                {
                    vectorToTarget += (Vector3.down * .25f);
                }

                // The doubled rate applies to turns of 90 degrees or less, despite the inline
                // note.
                int slerpPower = Vector3.Angle(transform.forward, vectorToTarget) <= 90f ? 2 : 1; //faster slerp for obtuse turns

                dir = Vector3.Slerp(dir, vectorToTarget, Time.deltaTime * seekPrecision * slerpPower);
                tr.rotation = Quaternion.LookRotation(dir);

                //Accelerate over time when seeking
                currentSpeed = Mathf.Lerp(currentSpeed, speed, Time.deltaTime * acceleration);
                tr.position += dir * currentSpeed * Time.deltaTime;

                lifeDistance += currentSpeed * Time.deltaTime; //keep track of how far the missile goes, you may want it to explode after a specific distance

            }
            else
            {
                DespawnObject(0);
            }
        }
        else if (missileType == MissleType.Straight)
        {
            if (targetCollider != null)
            {
                transform.position = Vector3.MoveTowards(transform.position, targetObject.transform.position, speed * Time.deltaTime);
            }
            else
            {
                DespawnObject(0);
            }
        }
    }

    private void OnCollisionEnter(Collision Col)
    {
        // A hit on the target layer can deal damage twice: once from the explosion and again
        // directly if the hit object is itself a unit. A projectile hits once: until it despawns
        // after DestroyTime it touches nothing more.
        if (Exploded)
        {
            return;
        }
        if(Col.gameObject.layer == LayerIndex)
        {
            if(isExplosive)
            {
                if (CameraMovement.Instance != null)
                {
                    CameraMovement.Instance.CameraShake();
                }

                if (ExplosionEffect != null)
                {
                    particle = PathologicalGames.PoolManager.Pools["Projectiles"].Spawn(ExplosionEffect, Col.contacts[0].point, Quaternion.identity);
                }

                ActivateExplosion();
            }

            if(Col.gameObject.GetComponent<NPCBehaviour>() != null)
            {
                Col.gameObject.GetComponent<NPCBehaviour>().ReceiveDamage(BulletDamage);
            }

            Exploded = true;
            DespawnObject(DestroyTime);
        }
        else if(Col.gameObject.layer == 12)
        {
            if(type == BulletType.Bomb || type == BulletType.Arrow_Rock)
            {
                if (isExplosive)
                {
                    if (CameraMovement.Instance != null)
                    {
                        CameraMovement.Instance.CameraShake();
                    }

                    if (ExplosionEffect != null)
                    {
                        particle = PathologicalGames.PoolManager.Pools["Projectiles"].Spawn(ExplosionEffect, Col.contacts[0].point, Quaternion.identity);
                    }

                    ActivateExplosion();
                }

                Exploded = true;
                DespawnObject(DestroyTime);
            }
            else
            {
                Exploded = true;
                DespawnObject(DestroyTime);
            }

        }
    }

    //since these objects don't use destruction, put their destroy code here i.e. things that should happen when they deactivate
    void DespawnObject(float Timer)
    {
        // Despawning on a timer keeps the object, including its audio, alive for Timer seconds
        // before it returns to the pool.
        PathologicalGames.PoolManager.Pools["Projectiles"].Despawn(gameObject.transform, Timer);
    }

    void OnDespawned()
    {
        // Clears leftover physics so a reused projectile does not inherit the previous flight.
        RB.velocity = Vector3.zero;
        RB.angularVelocity = Vector3.zero;
        Exploded = false;

        if(particle != null)
        {
            // The explosion effect returns to the pool after one playback duration of the prefab's
            // particle system.
            PathologicalGames.PoolManager.Pools["Projectiles"].Despawn(particle, ExplosionEffect.GetComponent<ParticleSystem>().duration);
            particle = null;
        }
    }

    #region Guided Missle
    /// <summary>
    /// Enum 
    /// </summary>
    public enum MissleType
    {
        Guided, Straight
    }

    #endregion
}
