using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A panel of unit buttons of one type. It creates one button per entry of index, and
/// ButtonsInstantiateManager fills them in.
/// </summary>
public class InstantiateButtons : MonoBehaviour
{
    public CharacterTypes type;
    public List<int> index;
    public GameObject ButtonPrefab;

    public List<GameObject> InitiateObjects()
    {
        List<GameObject> Objs = new List<GameObject>();
        for (int i = 0; i < index.Count; i++)
        {
            Objs.Add(Instantiate(ButtonPrefab, transform));
        }
        return Objs;
    }
}
