/*
 * Loads the unit roster on first use and then serves it from memory. Load reads the Roster JSON
 * once and builds one array per character with one CharacterMeta per upgrade, all of a character's
 * upgrades sharing the icon, both team materials and the prefab. GetCharacterMeta looks a unit up
 * by roster index and upgrade index, and GetMetaList lists each character at upgrade 0.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The unit roster, read once from Resources/Roster on first use. The character id is the index
/// of a unit in the roster.
/// </summary>
public static class GameMeta
{
    [System.Serializable]
    private class Roster
    {
        public RosterCharacter[] Characters;
    }

    [System.Serializable]
    private class RosterCharacter
    {
        public string CharacterName;
        public CharacterTypes CharacterType;
        public CharacterAttributes[] Upgrades;
    }

    private static List<CharacterMeta[]> Characters;
    private static List<CharacterMeta> MetaList;

    /// <summary>
    /// One entry per character, at upgrade 0.
    /// </summary>
    public static List<CharacterMeta> GetMetaList()
    {
        Load();
        return MetaList;
    }

    public static CharacterMeta GetCharacterMeta(int character, int upgrade)
    {
        Load();
        // An id or upgrade outside the roster throws ArgumentOutOfRangeException or
        // IndexOutOfRangeException.
        return Characters[character][upgrade];
    }

    private static void Load()
    {
        // Characters and MetaList are filled together, so a non-null Characters means both are
        // ready.
        if (Characters != null)
            return;

        Roster roster = JsonUtility.FromJson<Roster>(Resources.Load<TextAsset>("Roster").text);
        Characters = new List<CharacterMeta[]>();
        MetaList = new List<CharacterMeta>();

        for (int i = 0; i < roster.Characters.Length; i++)
        {
            RosterCharacter character = roster.Characters[i];
            // Assets are found by CharacterName, so each name must match its files under Icons,
            // Materials and Characters.
            Sprite icon = Resources.Load<Sprite>("Icons/" + character.CharacterName);
            Material teamA = Resources.Load<Material>("Materials/" + character.CharacterName + "_TeamA");
            Material teamB = Resources.Load<Material>("Materials/" + character.CharacterName + "_TeamB");
            GameObject prefab = Resources.Load<GameObject>("Characters/" + character.CharacterName);

            CharacterMeta[] upgrades = new CharacterMeta[character.Upgrades.Length];
            for (int j = 0; j < upgrades.Length; j++)
            {
                upgrades[j] = new CharacterMeta();
                upgrades[j].CharacterName = character.CharacterName;
                upgrades[j].CharacterType = character.CharacterType;
                upgrades[j].CharacterAttributes = character.Upgrades[j];
                upgrades[j].Icon = icon;
                upgrades[j].TeamA = teamA;
                upgrades[j].TeamB = teamB;
                upgrades[j].Prefab = prefab;
            }

            Characters.Add(upgrades);
            // Every character needs at least one upgrade entry, or upgrades[0] throws.
            MetaList.Add(upgrades[0]);
        }
    }
}
