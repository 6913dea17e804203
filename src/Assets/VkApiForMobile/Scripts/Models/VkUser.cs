/*
 * Holds a VK user profile as a Unity IUserProfile. Deserialize reads id, names, both photo URLs
 * and is_friend from the JSON. It picks one photo URL by the requested LoadIcon, and the
 * constructor starts an avatar load through AvatarsCache only when that URL is non-empty. The
 * image property then reads the texture from that load task.
 */
using Assets.Multiplayer.Service;
using Assets.Scripts.UI;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Assets.VkApiForMobile.Scripts.Models
{
	public struct VkUser : IUserProfile
	{
		public readonly AvatarsCache.LoadTextureTask AvatarLoadTask;

		public string userName { get; private set; }

		public string id { get; private set; }

		public bool isFriend { get; private set; }

		public UserState state { get; private set; }

		public Texture2D image
		{
			get
			{
				if (AvatarLoadTask == null)
				{
					return null;
				}

				return AvatarLoadTask.Texture;
			}
		}

		public string avatar100Url { get; private set; }

		public string avatar200Url { get; private set; }

		public static VkUser Deserialize(JToken jUser, LoadIcon typeLoadIcon)
		{
			string id = jUser["id"].SelfToString();
			string firstName = jUser["first_name"].SelfToString();
			string lastName = jUser["last_name"].SelfToString();
			string image100 = jUser["photo_100"].SelfToString();
			string image200 = jUser["photo_200"].SelfToString();

			string loadIcon = null;

			switch (typeLoadIcon)
			{
				case LoadIcon.Big:
					// Big prefers photo_200 and falls back to photo_100, and Small does the
					// reverse; None leaves loadIcon null, so no avatar is loaded.
					loadIcon = image200 ?? image100;
					break;
				case LoadIcon.Small:
					loadIcon = image100 ?? image200;
					break;
			}

			JToken jIsFriend = jUser["is_friend"];

			return new VkUser(id, firstName + " " + lastName, loadIcon)
			{
				avatar100Url = image100,
				avatar200Url = image200,
				isFriend = jIsFriend != null && jIsFriend.ToInt() == 1,
			};
		}

		public VkUser(string id, string userName, string loadIcon)
			: this()
		{
			this.id = id;
			this.userName = userName;

			this.state = UserState.Offline;

			if (!string.IsNullOrEmpty(loadIcon))
			{
				AvatarLoadTask = AvatarsCache.Load(loadIcon);
			}
		}

		public enum LoadIcon
		{
			None,
			Big,
			Small,
		}
	}
}
