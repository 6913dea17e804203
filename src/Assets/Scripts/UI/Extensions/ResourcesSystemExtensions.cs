/*
 * Gives a ResourcesSystem value a category lookup by name. The lookup forwards to the static
 * ResourcesSystem.GetCategory and returns its result.
 */
using Zentenex.Helper.PrefabsManager;
using Zentenex.Modules.ResourcesSystem;

namespace Assets.Scripts.UI.Extensions
{
	internal static class ResourcesSystemExtensions
	{
		public static CategoryBase GetCategoryAnyway(this ResourcesSystem system, string categoryName)
		{
			var category = ResourcesSystem.GetCategory(categoryName);

			return category;
		}
	}
}
