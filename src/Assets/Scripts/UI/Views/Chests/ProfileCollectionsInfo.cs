using Collections;

namespace Assets.Scripts.UI.Views.Chests
{
    /// <summary>
    /// The player's collections as the server reports them, and the collection now being filled.
    /// </summary>
    public class ProfileCollectionsInfo
    {
        public ProfileCollectionsInfo(string currentCollections, ProfileCollection[] collections)
        {
            CurrentCollections = currentCollections;
            Collections = collections ?? new ProfileCollection[0];
        }

        public string CurrentCollections { get; private set; }
        public ProfileCollection[] Collections { get; private set; }
    }
}
