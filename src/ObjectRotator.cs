using UnityEngine;

/// <summary>
/// Spins its transform while enabled, Speed degrees per second about RotationAxis.
/// </summary>
public class ObjectRotator : MonoBehaviour
{
    public Vector3 RotationAxis = Vector3.right;
    public float Speed = 360;

    void Update()
    {
        transform.Rotate(RotationAxis * Speed * Time.deltaTime);
    }
}
