using UnityEngine;

/// <summary>
/// The placement view. NPCManager disables it and fades out Group when the battle starts.
/// </summary>
public class PlacementCamera : MonoBehaviour
{
    public CanvasGroup Group;
}
