using UnityEngine;

/// <summary>
/// Added to a dead unit: it sinks slowly into the ground and is destroyed after time seconds,
/// handing its death particle back to the pool.
/// </summary>
public class DeathMovement : MonoBehaviour
{
    public float time = 3;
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
