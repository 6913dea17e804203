/*
 * Serializable field group that sets a league icon through LadderManager and shows the rank. Any
 * rank of zero or below shows "-", so 0 displays "-" and 15 displays "15".
 */
using Zentenex.Architecture.BaseClasses;
using Services.Ladder;
using UnityEngine;
using UnityEngine.UI;

namespace UI.ProfileView.View
{
	[System.Serializable]
	public class PositionInRaiting
	{
		[SerializeField]
		private Image _icon;
		[SerializeField]
		private Text _position;

		public void SetData(string league, long position)
		{
			InstanceBase<LadderManager>.Instance.SetLeagueIcon(league, _icon);
			_position.text = position <= 0 ? "-" : position.ToString();
		}
	}
}
