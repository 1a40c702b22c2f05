using CytaVan.Editor.Data;

namespace CytaVan.Editor.Adapters
{
    /// <summary>
    /// One entry of the list of tracks that can be added to the scene (SceneCircuit.AddableTracks):
    /// the kind of track, its cast and the text shown for it.
    /// </summary>
    public sealed class AddTrackDataList
    {
        public UnitCategory Category { get; private set; }

        public string CastId { get; private set; }

        public string Title { get; private set; }

        public AddTrackDataList(UnitCategory category, string castId, string title)
        {
            this.Category = category;
            this.CastId = castId;
            this.Title = title;
        }
    }
}
