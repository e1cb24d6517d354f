using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One unit button. ButtonsInstantiateManager sets its fields before Start; OnClickButton is bound
/// to the button's onClick.
/// </summary>
public class ShowImageOnButtons : MonoBehaviour
{
    public Sprite picture;
    public int characterId;
    public int UpgradeId;
    public int EpicIndex;
    public int EpicStartingIndex;
    public ShowSpecificationOfArmyMan specification;
    public GameObject Locked;

    void Start()
    {
        GetComponent<Image>().sprite = picture;
    }

    public void OnClickButton()
    {
        // Only epic buttons are handed Locked. Epic units stay locked, so they show the lock and
        // select nothing.
        if (Locked != null)
        {
            Locked.SetActive(true);
            return;
        }

        GameManager.Instance.characterId = characterId;
        GameManager.Instance.UpgradeId = UpgradeId;
        GameManager.Instance.MetaOfPlayer = GameMeta.GetCharacterMeta(characterId, UpgradeId);
        GameManager.Instance.Prefab_to_Instantiate = GameManager.Instance.MetaOfPlayer.Prefab;
        GameManager.Instance.PriceOfObjectToInstantiate = GameManager.Instance.MetaOfPlayer.CharacterAttributes.CoinsPrice;

        specification.ShowSpecification(GameManager.Instance.MetaOfPlayer);
    }
}
