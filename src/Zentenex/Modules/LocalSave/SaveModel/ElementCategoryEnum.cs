namespace Zentenex.Modules.LocalSave.SaveModel
{
    /// <summary>
    /// Resource category names, for use with nameof when an ElementCategory is built.
    /// </summary>
    public enum ElementCategoryEnum
    {
        activity_chests
    }
}
