/*
 * Fills in the character buttons of every panel at start: each panel creates its buttons, then
 * each button's ShowImageOnButtons gets an icon, a character id, an upgrade and the shared
 * specification. Normal panels find the saved character through the panel's index list, while the
 * Epic panel reads EpicCharacters by button position. Objs, indices, characterID and upgrade are
 * scratch fields that are overwritten for every button.
 */
using UnityEngine;
using System.Collections.Generic;
public class ButtonsInstantiateManager : MonoBehaviour
{
    public InstantiateButtons[] AllPanels;
    public ShowSpecificationOfArmyMan specification;
    public GameObject Locked;
    private List<GameObject> Objs;
    private List<int> indices;
    private ClassContainer Container;
    private int characterID;
    private int upgrade;
    private bool checkCountOfEpic=false;
    private int EpicNumber;
    void Start()
    {
        // Finds the first i for which GetCharacterMeta(i, 0) is Epic, and the flag stops later
        // Epic entries from replacing it. With types Normal, Normal, Epic, Epic this gives 2, and
        // EpicNumber stays 0 if there is no Epic entry.
        for (int i = 0; i < GameMeta.GetMetaList().Count; i++)
        {
            if (GameMeta.GetCharacterMeta(i, 0).CharacterType == CharacterTypes.Epic && checkCountOfEpic==false)
            {
                EpicNumber = i;
                checkCountOfEpic = true;
            }
        }

        Container = GetComponent<ClassContainer>();
        for (int i = 0; i < AllPanels.Length; i++)
        {
            Objs = AllPanels[i].InitiateObjects();
            indices = AllPanels[i].index;
            // Button j takes its save slot from indices[j], so indices needs at least as many
            // entries as Objs.
            for (int j = 0; j < Objs.Count; j++)
            {
                if (AllPanels[i].type != CharacterTypes.Epic)
                {
                    try
                    {
                        characterID = SaveData.Instance.CharacterIDs[indices[j]].CharacterID;
                    }
                    catch (System.Exception ex)
                    {
                        // A failing slot lookup is written to the console and then rethrown, so
                        // Start still stops at that button.
                        System.Console.WriteLine(ex);
                        throw;
                    }

                    upgrade = SaveData.Instance.CharacterIDs[indices[j]].UpgradeID;
                    Objs[j].GetComponent<ShowImageOnButtons>().picture = GameMeta.GetMetaList()[characterID].Icon;
                    Objs[j].GetComponent<ShowImageOnButtons>().characterId = characterID;
                    Objs[j].GetComponent<ShowImageOnButtons>().UpgradeId = upgrade;
                    Objs[j].GetComponent<ShowImageOnButtons>().specification = specification;
                    Objs[j].GetComponent<ShowImageOnButtons>().EpicStartingIndex = EpicNumber;
                }
                else
                {
                    // Epic buttons map one to one onto EpicCharacters by position, keep upgrade 0,
                    // and also receive EpicIndex and the Locked object.
                    characterID = SaveData.Instance.EpicCharacters[j].CharacterID;
                    Objs[j].GetComponent<ShowImageOnButtons>().picture = GameMeta.GetMetaList()[characterID].Icon;
                    Objs[j].GetComponent<ShowImageOnButtons>().characterId = characterID;
                    Objs[j].GetComponent<ShowImageOnButtons>().UpgradeId = 0;
                    Objs[j].GetComponent<ShowImageOnButtons>().EpicIndex = j;
                    Objs[j].GetComponent<ShowImageOnButtons>().specification = specification;
                    Objs[j].GetComponent<ShowImageOnButtons>().Locked = Locked;
                    Objs[j].GetComponent<ShowImageOnButtons>().EpicStartingIndex = EpicNumber;

                }
            }

        }
    }

}
