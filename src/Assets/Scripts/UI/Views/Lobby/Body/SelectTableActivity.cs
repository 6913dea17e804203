using Assets.Scripts.Helpers;
using Assets.Scripts.UI.Dialogs;
using Assets.Scripts.UI.Views.Shared;

namespace Assets.Scripts.UI.Views.Lobby.Body
{
	/// <summary>
	/// The lobby's root screen: the table list, the league slider and the play button live in its
	/// hierarchy. Being the root, it is never closed by the back key; the key asks whether to quit
	/// the app instead.
	/// </summary>
	public class SelectTableActivity : BaseUIView
	{
		protected override void Close()
		{
			UINavigationHelper.ShowUnique(DialogMapName.ExitAppDialog);
		}
	}
}
