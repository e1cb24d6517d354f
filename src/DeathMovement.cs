using UnityEngine;

/// <summary>
/// Added to a dead unit: it sinks slowly into the ground and is destroyed after time seconds,
/// handing its death particle back to the pool.
/// </summary>
public class DeathMovement : MonoBehaviour
{
    // Animation deaths set 3; the others keep the 5 s their wrecks are given elsewhere.
    public float time = 5;
    public Rigidbody body;
    public Transform Particle;

    // Start, not Awake: the caller sets body and Particle right after AddComponent.
    void Start()
    {
        if (body != null)
        {
            body.isKinematic = true;
        }
    }

    void Update()
    {
        transform.position += Vector3.down * 0.5f * Time.deltaTime;

        time -= Time.deltaTime;
        if (time <= 0)
        {
            if (Particle != null)
            {
                PathologicalGames.PoolManager.Pools["Projectiles"].Despawn(Particle);
            }
            Destroy(gameObject);
        }
    }
}
