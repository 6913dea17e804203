/*
 * Serializable text smile. Name holds a translation key, and Message translates it again on every
 * read. It also carries the show position, color, message type and availability. When
 * CollectionItemId is set, availability can be refreshed from the player's collection.
 */
using System;
using Assets.Scripts.PlayerData;
using Assets.Scripts.Services.Resources;
using Assets.Scripts.UI.Views.Lobby.Collections;
using UnityEngine;

namespace Assets.Scripts.UI.Views.Table.Activity.SmaileActivity
{
	[Serializable]
	public class TextMessageModel : IMessageModel, ICollectionModel
	{
		public static class TextSmileModelKeys
		{
			public const string Position = "position";
			public const string Color = "color";
			public const string ShowInView = "show_in_view";
			public const string TypeMessage = "type_message";
			
		}
		
		public TextMessageModel(string name, Position position, bool isAvailable, TypeMessage type, Color color)
		{
			this.Name = name;
			this.Color = color;
			this.ShowPosition = position;
			this.IsAvailable = isAvailable;
			this.Type = type;
		}

		/// <summary>
		/// Defaults the color to white.
		/// </summary>
		public TextMessageModel(string name, Position position, bool isAvailable, TypeMessage type)
			: this(name, position, isAvailable, type, Color.white)
		{
		}

		public Position ShowPosition { get; private set; }

		public string Name { get; private set; }
		public string Message => ResourcesService.Translate(Name);
		public TypeMessage Type { get; private set; }
		public ShowType ShowType => ShowType.Only;
		public bool IsAvailable { get; private set; }
		public string CollectionItemId { get; set; }
		public Color Color { get; private set; }

		public enum Position
		{
			Top = 0,
			Bottom = 1,
		}

		public bool UpdateAvailability()
		{
			if (!string.IsNullOrEmpty(CollectionItemId))
			{
				// Stores the collection's answer in IsAvailable and also returns it.
				return IsAvailable = PlayerDataStorage.Collection.IsItemAvailable(CollectionItemId);
			}

			// With no item id, IsAvailable keeps its previous value but the method still returns
			// false.
			return false;
		}
	}
}
