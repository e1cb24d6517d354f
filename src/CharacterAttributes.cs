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
