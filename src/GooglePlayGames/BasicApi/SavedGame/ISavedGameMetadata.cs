/*
 * Describes saved game metadata and how a save conflict is resolved: the callback gets both
 * versions' metadata and bytes, and hands the choice back through the resolver.
 */
using System;

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Gives the original and unmerged versions side by side, so the handler can compare their data
    /// before it chooses one.
    /// </summary>
    public delegate void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData);

    public interface IConflictResolver
    {
        void ChooseMetadata(ISavedGameMetadata chosenMetadata);
    }

    public interface ISavedGameMetadata
    {
        bool IsOpen
        {
            get;
        }

        string Filename
        {
            get;
        }

        string Description
        {
            get;
        }

        string CoverImageURL
        {
            get;
        }

        TimeSpan TotalTimePlayed
        {
            get;
        }

        DateTime LastModifiedTimestamp
        {
            get;
        }

    }
}
