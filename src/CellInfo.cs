using UnityEngine;

/// <summary>
/// One grid cell: whether a unit stands on it, and which one.
/// </summary>
public class CellInfo : MonoBehaviour
{
    private bool Occupied;
    private GameObject ObjectOccupied;

    public bool GetBoolOccupied()
    {
        return Occupied;
    }

    public void SetBoolOccupied(bool value)
    {
        Occupied = value;
    }

    public GameObject GetObjectOccupied()
    {
        return ObjectOccupied;
    }

    public void SetObjectOccupied(GameObject obj)
    {
        ObjectOccupied = obj;
    }
}
