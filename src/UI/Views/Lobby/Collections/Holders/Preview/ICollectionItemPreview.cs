using UnityEngine;

namespace UI.Views.Lobby.Collections.Holders.Preview
{
	/// <summary>
	/// Picture of one collection item (a hat, a smile, a phrase) that collection cells, the
	/// profile and the chest screen put in their icon slot and pool by Type.
	/// </summary>
	public interface ICollectionItemPreview
	{
		/// <summary>
		/// Kind of item the preview draws, e.g. "hat"; previews are pooled by it.
		/// </summary>
		string Type { get; }

		/// <summary>
		/// Id of the item shown, or null before SetData.
		/// </summary>
		string Id { get; }

		void SetData(string id);

		GameObject gameObject { get; }

		Transform transform { get; }
	}
}
