namespace Assets.Scripts.UI.Views.Chests
{
    /// <summary>
    /// The player's progress on one collection item: the pieces opened so far and whether the item
    /// is complete. The default value stands for an unknown item (no id, no pieces).
    /// </summary>
    public struct ProfileCollectionItem
    {
        public readonly string Id;
        public readonly int[] OpenedPieces;
        public readonly bool IsComplete;

        public ProfileCollectionItem(string id, int[] openedPieces, bool isComplete)
        {
            Id = id;
            OpenedPieces = openedPieces ?? new int[0];
            IsComplete = isComplete;
        }
    }
}
