/*
 * Positions and scales a hat's image differently for each place it is shown in. A serialized list
 * pairs a place with an offset and a scale, and InitializeImage applies the first entry for the
 * requested place to the image's RectTransform.
 */
using System;
using System.Collections.Generic;
using Zentenex.Helper;
using UnityEngine;

namespace Assets.Scripts.UI.Views.Lobby.Collections.Holders.Hats {
	public class HatParametersHolder : MonoBehaviour {
		
		[Serializable]
		public struct Parameters {
#region Fields

			[SerializeField]
			private float _x;

			[SerializeField]
			private float _y;

			[SerializeField]
			private float _scaleX;

			[SerializeField]
			private float _scaleY;

			[SerializeField]
			private PlaceType _place;

#endregion

			/// <summary>
			/// Scale defaults to 1 on both axes, so only the place and offset need giving.
			/// </summary>
			public Parameters(PlaceType place, float x, float y, float scaleX = 1, float scaleY = 1) {
				_x = x;
				_y = y;

				_scaleX = scaleX;
				_scaleY = scaleY;

				_place = place;
			}

			#region Properties

			public PlaceType Place => _place;
			public float X => _x;
			public float Y => _y;
			public float ScaleX => _scaleX;
			public float ScaleY => _scaleY;

			#endregion
		}

		[Serializable]
		public enum PlaceType {
			None,
			OwnAvatar,
			OponentAvatar,
			ProfileAvatar,
			Collection
		}

		#region Fields

		[SerializeField]
		private PlaceType _currentPlace;

		[SerializeField]
		private List<Parameters> _parameters = new List<Parameters>();

		[SerializeField]
		private RectTransform _imageTransform;

		#endregion



		public void InitializeImage(PlaceType placeType) {
			// When the image reference was not assigned in the inspector, it is looked up once by
			// name among the descendants and kept for later calls.
			if (_imageTransform == null) {
				_imageTransform = transform.FindChildDeep("Image").GetComponent<RectTransform>();
			}

			foreach (Parameters parameter in _parameters) {
				if (parameter.Place != placeType) {
					continue;
				}

				_imageTransform.anchoredPosition = new Vector2(parameter.X, parameter.Y);
				// The two-argument Vector3 leaves z at 0. If no entry matches the place, position
				// and scale stay as they were.
				_imageTransform.localScale = new Vector3(parameter.ScaleX, parameter.ScaleY);
				break;
			}
		}
	}
}
