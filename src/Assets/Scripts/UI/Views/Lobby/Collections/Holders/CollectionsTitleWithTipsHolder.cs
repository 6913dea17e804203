/*
 * Shows or hides a collection title's completion mark by setting its canvas group alpha to 1 or 0.
 */
using UI.Views.Holders;
using UnityEngine;

namespace Assets.Scripts.UI.Views.Lobby.Collections.Holders {
	public class CollectionsTitleWithTipsHolder : TitleWithTipsHolder {
		
		[SerializeField]
		private CanvasGroup _isComplete;

		public void SetCompleteStatus(bool isComplete) {
			_isComplete.alpha = isComplete ? 1f : 0f;
		}
	}
}
