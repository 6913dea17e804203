namespace Assets.Scripts.UI.Views.Chests
{
    /// <summary>
    /// A chest the server has given the player and that is not opened yet; Alias names its kind.
    /// </summary>
    public class NewChest
    {
        public NewChest(string id, string alias)
        {
            Id = id;
            Alias = alias;
        }

        public string Id { get; private set; }
        public string Alias { get; private set; }
    }
}
