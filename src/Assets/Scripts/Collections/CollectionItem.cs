/*
 * An immutable value for one collectible item: its key, a rank (filled from the config's "level"),
 * a type and a star count.
 */
namespace Assets.Scripts.Collections
{
	public struct CollectionItem
	{
		public readonly string Key;
		public readonly int Rank;
		public readonly string Type;
		public readonly int Stars;


		public CollectionItem(string key, int rank, string type, int stars)
		{
			Key = key;
			Rank = rank;
			Type = type;
			Stars = stars;
		}
	}
}
