/*
 * Shows a smile sprite and a translated message in the extended connection panel. It repaints the
 * text and image only when the incoming status differs from the last one received. Good and Bad
 * each set their own text, sprite and color; Average and None leave the previous look in place.
 */
using Assets.Scripts.Services.Resources;
using Zentenex.Helper.PrefabsManager;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.GameTableUI.Components.Connection
{
	class ConnectionBarExtendedPanelComponent : MonoBehaviour
	{
		[SerializeField] private Image _smileImage=default;
		[SerializeField] private Text _statusText = default;
		[SerializeField] private SpriteCategory _sprites=default;
		/// <summary>
		/// Starts as None, the enum default, so the first Good or Bad call always repaints.
		/// </summary>
		private ConnectionStatusBarComponent.ConnectionStatus _currentStatus;

		public void UpdateStatus(ConnectionStatusBarComponent.ConnectionStatus status, ColorCategory colors)
		{
			if (_currentStatus != status)
			{
				if (status == ConnectionStatusBarComponent.ConnectionStatus.Good)
				{
					_statusText.text = ResourcesService.Translate("CONNECTION_GOOD_MESSAGE");
					_statusText.color = colors.Dictionary["GoodBars"];
					_smileImage.sprite = _sprites.Dictionary["GladSmile"];
					_smileImage.color = colors.Dictionary["GoodBars"];
				}
				else if (status == ConnectionStatusBarComponent.ConnectionStatus.Bad)
				{
					_statusText.text = ResourcesService.Translate("CONNECTION_BAD_MESSAGE");
					_statusText.color = colors.Dictionary["BadBars"];
					_smileImage.sprite = _sprites.Dictionary["SadSmile"];
					_smileImage.color = colors.Dictionary["BadBars"];
				}
			}

			// Stored even for Average or None, so a later return to Good or Bad repaints.
			_currentStatus = status;
		}
	}
}
