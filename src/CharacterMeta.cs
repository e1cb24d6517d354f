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

/// <summary>
/// AttackRange is compared with a squared distance, so it holds squared units. Speed is in units
/// per second.
/// </summary>
[System.Serializable]
public class CharacterAttributes
{
    public float Health;
    public float AttackRange;
    public float AttackDelay;
    public float Damage;
    public float Speed;
    public int CoinsPrice;
}
