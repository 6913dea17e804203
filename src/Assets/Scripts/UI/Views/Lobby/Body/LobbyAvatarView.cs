using Assets.Scripts.UI.Views.BadNicknameTiket;
using Assets.Scripts.UI.Views.Lobby.Header;
using model;

namespace Assets.Scripts.UI.Views.Lobby.Body
{
	/// <summary>
	/// Seat of a lobby table: shows the player sitting there, or the waiting stub for a free seat.
	/// </summary>
	internal class LobbyAvatarView : AvatarViewWaiting
	{
		public void SetPlayerData(Player player)
		{
			if (player == null)
			{
				Wait();
				return;
			}

			string avatarUrl = null;
			if (player.Avatars != null)
				player.Avatars.TryGetValue(AvatarSizes.Small, out avatarUrl);

			string name = player.Name;
			// A player reported for a bad nickname or avatar is shown with the replacements.
			if (!string.IsNullOrEmpty(player.Id) && AbusedManager.IsInitialized)
			{
				var abused = AbusedManager.Instance.GetAbused(player.Id);
				name = abused.GetName(name);
				avatarUrl = abused.GetAvatarURL(avatarUrl);
			}

			SetPlayerData(name, avatarUrl);

			string hatId = null;
			if (player.SelectedItems != null)
				player.SelectedItems.TryGetValue("hat", out hatId);
			SetHat(hatId);
		}

		public void Wait()
		{
			SetWaitingStub();
		}
	}
}
