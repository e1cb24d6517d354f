/*
 * Flies a projectile forward; on reaching its range or entering any trigger, it spawns ExploPtcl
 * at its own position and rotation and destroys itself.
 */
using UnityEngine;

[System.Serializable]
public class Ball : MonoBehaviour
{
    public float speed = 200f;
    public float range = 400.0f;
    public GameObject ExploPtcl;

    float dist;

    public virtual void Update()
    {
        transform.Translate(Vector3.forward * Time.deltaTime * speed);

        // dist grows by the same step as the move, so at speed 200 and range 400 the ball explodes
        // after about two seconds.
        dist += Time.deltaTime * speed;
        if (dist >= range)
        {
            Instantiate(ExploPtcl, transform.position, transform.rotation);
            Destroy(gameObject);
        }
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        Instantiate(ExploPtcl, transform.position, transform.rotation);
        Destroy(gameObject);
    }

    public virtual void Main()
    {
    }
}
