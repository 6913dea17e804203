namespace UI.Views.UI_Near
{
    /// <summary>
    /// Map names of views near the table, as the navigator knows them.
    /// </summary>
    public static class UIType
    {
        public const string ExitTableDialog = "ExitTableDialog";
    }
}
