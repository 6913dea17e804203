using Zentenex.Helper.PrefabsManager;

namespace Zentenex.Modules.ResourcesUI.Interfaces
{
    /// <summary>
    /// A UI element that draws sprites from a resource category: the ids of the sprites it shows
    /// and the category object, when it holds one.
    /// </summary>
    public interface IResourceSpriteUiContainer
    {
        SpriteCategory GetSpriteCategory();

        void SetSpriteCategory(SpriteCategory category);

        string[] GetImageIds();
    }
}
