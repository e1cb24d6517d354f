using System.Collections;
using UnityEngine;

/// <summary>
/// Battle camera: shakes on explosions and, more lightly, on melee impacts.
/// </summary>
public class CameraMovement : MonoBehaviour
{
    public static CameraMovement Instance;

    Vector3 RestPosition;
    int Shakes;

    void Awake()
    {
        Instance = this;
    }

    public void CameraShake()
    {
        StartCoroutine(Shake(0.3f, 0.25f));
    }

    public void CameraShakeMelee()
    {
        StartCoroutine(Shake(0.1f, 0.1f));
    }

    // The action camera switches this camera off, which ends its shakes half-way; settle it here.
    void OnDisable()
    {
        StopAllCoroutines();
        if (Shakes > 0)
        {
            Shakes = 0;
            transform.localPosition = RestPosition;
        }
    }

    IEnumerator Shake(float Amount, float Duration)
    {
        // Shakes can overlap; the rest position is taken by the first and restored by the last.
        if (Shakes == 0)
        {
            RestPosition = transform.localPosition;
        }
        Shakes++;

        while (Duration > 0)
        {
            transform.localPosition = RestPosition + new Vector3(Random.Range(-Amount, Amount), Random.Range(-Amount, Amount), Random.Range(-Amount, Amount));
            Duration -= Time.deltaTime;
            yield return null;
        }

        Shakes--;
        if (Shakes == 0)
        {
            transform.localPosition = RestPosition;
        }
    }
}
