/*
 * Sets a UI Text's content to the ResourcesService translation of a given key.
 */
using Assets.Scripts.Services.Resources;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Extensions
{
	[RequireComponent(typeof(Text))]
	public class TextLocalizer : MonoBehaviour
	{
		#region private variables
		private Text _textComponent;
		#endregion

		#region methods
		/// <summary>
		/// Finds the Text on first use, so SetText works without any Unity event having run on this
		/// component.
		/// </summary>
		private Text GetText()
		{
			if (this._textComponent == null)
				this._textComponent = GetComponent<Text>();

			return this._textComponent;
		}

		public void SetText(string text)
		{
			var component = this.GetText();

			component.text = ResourcesService.Translate(text);
		}
		#endregion
	}
}
