using UnityEngine;

/// <summary>
/// One unit of the roster at one upgrade: its name, type, attributes and the assets it is shown and
/// spawned with.
/// </summary>
[System.Serializable]
public class CharacterMeta
{
    public string CharacterName;
    public CharacterTypes CharacterType;
    public CharacterAttributes CharacterAttributes;
    public Sprite Icon;
    public Material TeamA;
    public Material TeamB;
    public GameObject Prefab;
}
