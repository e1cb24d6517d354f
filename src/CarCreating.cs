using UnityEngine;

/// <summary>
/// Holds a vehicle's wheels; each wheel carries an ObjectRotator.
/// </summary>
public class CarCreating : MonoBehaviour
{
    public GameObject[] Wheels;
}
