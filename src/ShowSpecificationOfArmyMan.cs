/*
 * Fills the panel's six text fields from one unit's meta and makes the panel visible; the unit
 * button's click handler calls it with the meta it has just selected.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panel that shows the selected unit's name and attributes.
/// </summary>
public class ShowSpecificationOfArmyMan : MonoBehaviour
{
    public Text CharacterName;
    public Text Health;
    public Text Damage;
    public Text AttackRange;
    public Text Speed;
    public Text Price;

    public void ShowSpecification(CharacterMeta Meta)
    {
        // Switched on first, so a hidden panel opens on the first selection.
        gameObject.SetActive(true);

        CharacterName.text = Meta.CharacterName;
        Health.text = Meta.CharacterAttributes.Health.ToString();
        Damage.text = Meta.CharacterAttributes.Damage.ToString();
        AttackRange.text = Meta.CharacterAttributes.AttackRange.ToString();
        Speed.text = Meta.CharacterAttributes.Speed.ToString();
        Price.text = Meta.CharacterAttributes.CoinsPrice.ToString();
    }
}
