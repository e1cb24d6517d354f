using System.Collections.Generic;

[System.Serializable]
public class SaveData
{
    public static SaveData Instance = new SaveData();

    public int Gems;
    public List<CharacterData> CharacterIDs = new List<CharacterData>();
    public List<EpicData> EpicCharacters = new List<EpicData>();

    /// <summary>
    /// A new player's save: every unit of the roster in roster order, each at upgrade 0. Epic
    /// units go to their own list.
    /// </summary>
    public SaveData()
    {
        for (int i = 0; i < GameMeta.GetMetaList().Count; i++)
        {
            if (GameMeta.GetMetaList()[i].CharacterType == CharacterTypes.Epic)
            {
                EpicData epic = new EpicData();
                epic.CharacterID = i;
                EpicCharacters.Add(epic);
            }
            else
            {
                CharacterData character = new CharacterData();
                character.CharacterID = i;
                character.UpgradeID = 0;
                CharacterIDs.Add(character);
            }
        }
    }

    [System.Serializable]
    public class CharacterData
    {
        public int CharacterID;
        public int UpgradeID;
    }

    [System.Serializable]
    public class EpicData
    {
        public int CharacterID;
    }
}
