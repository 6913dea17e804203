/*
 * Drives the card subzones on the table each frame by comparing current subzone contents with the
 * last state the animation settled on. Update first builds a pool of merge requests from
 * GameTableSystem's subzone cache. The pool holds requests for subzones whose cards changed or are
 * still moving, extra requests that move the drop highlight, and requests that open an empty
 * transfer slot. Each request then goes to ZonesOnTableAnimationComponent, and the cards are
 * recorded only once the component reports the subzone settled, so unfinished zones are requested
 * again next frame. Each subzone holds two card indices, where -1 means an empty slot.
 */
using System.Collections.Generic;
using GameTableCore.Components;
using UnityEngine;

namespace GameTableCore.Systems
{
	public class ZonesOnTableSystem : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake, so the last instance to wake is the one kept.
		/// </summary>
		public static ZonesOnTableSystem Instance;

		public class MergeData
		{
			public string SubZoneName; //Имя сабзона, к которому отрабатывает данный MergeData
			public int[] Cards; //содержимое сабзона
			/// <summary>
			/// Marks the request for the empty slot opened for a transfer, as opposed to a regular
			/// subzone.
			/// </summary>
			public bool IsTransfer;
			/// <summary>
			/// Copied from GameTableSystem's IsSetCardsTransformInOneFrame for every request.
			/// </summary>
			public bool IsOneFrame;
			public bool NeedToHighlight; //Нужно ли подсвечивать сабзонт
			public float TransferClosedTimeout; //Через какое время должны закрыться переводные карты
		}

		private MergeDataPool<MergeData> _mergeDataPool;
		private ZonesOnTableAnimationComponent _subzoneAnimationComponent;
		/// <summary>
		/// The last cards per subzone that the animation settled on. The cache is compared against
		/// these to detect changes.
		/// </summary>
		private Dictionary<string, int[]> _subZonesData;
		/// <summary>
		/// Per subzone, the last result of SheduleMergeJob. A false value keeps the subzone being
		/// rescheduled.
		/// </summary>
		private Dictionary<string, bool> _subZoneDontMove;
		/// <summary>
		/// The number of occupied zones at the last settled request. When this differs from the
		/// current count, every subzone is rescheduled.
		/// </summary>
		private int _currentZonesCount;
		/// <summary>
		/// The subzone currently shown as the drop target, or empty for none.
		/// </summary>
		private string _highlightedSubzone;

		private void Awake()
		{
			Instance = this;

			var subZoneTransform = transform.Find("SubZoneAnimationEntity");

			if (subZoneTransform != null)
			{
				_subzoneAnimationComponent = subZoneTransform.GetComponent<ZonesOnTableAnimationComponent>();

				if (_subzoneAnimationComponent == null)
				{
					Debug.LogError("ZonesOnTableAnimationComponent in SubZoneAnimationEntity not found");
				}
			}
			else
			{
				Debug.LogError("SubZoneAnimationEntity not found");
			}

			_subZonesData = new Dictionary<string, int[]>();
			_subZoneDontMove = new Dictionary<string, bool>();

			foreach (var zone in _subzoneAnimationComponent.SubZone)
			{
				// Subzones start empty, with both slots at -1, and start settled.
				_subZonesData.Add(zone.name, new[] {-1, -1});
				_subZoneDontMove.Add(zone.name, true);
			}

			_mergeDataPool = new MergeDataPool<MergeData>(_subzoneAnimationComponent.CountZone);
			_currentZonesCount = 0;
			_highlightedSubzone = string.Empty;
		}

		private void Update()
		{
			// Requests are rebuilt from scratch every frame before they are scheduled.
			var newSlotCount = CreateMergeData(GameTableSystem.Instance.TableSubzonesCache);
			ScheduleMergeData(newSlotCount);
		}

		private void ScheduleMergeData(int newSlotCount)
		{
			if (_mergeDataPool.Length <= 0)
			{
				return;
			}

			for (var i = 0; i < _mergeDataPool.Length; i++)
			{
				var mergeData = _mergeDataPool.Pool[i];

				// Requests run in the order they were added. When one subzone appears twice, the
				// later request's result is the one kept.
				_subZoneDontMove[mergeData.SubZoneName] = _subzoneAnimationComponent.SheduleMergeJob
				(
					newSlotCount,
					mergeData.SubZoneName,
					mergeData.Cards,
					mergeData.IsTransfer,
					mergeData.IsOneFrame,
					Time.deltaTime,
					mergeData.NeedToHighlight,
					mergeData.TransferClosedTimeout
				);

				if (!_subZoneDontMove[mergeData.SubZoneName])
				{
					continue;
				}

				// Values are copied into this class's own arrays, because a request's Cards can be
				// the same array the cache holds, and that array would then always compare equal.
				_subZonesData[mergeData.SubZoneName][0] = mergeData.Cards[0];
				_subZonesData[mergeData.SubZoneName][1] = mergeData.Cards[1];
				// The zone count is recorded only after some subzone settles.
				_currentZonesCount = newSlotCount;
			}
		}

		public void SetNewPlayerId(string id)
		{
			_subzoneAnimationComponent.SetNewPlayerIds(id);
		}

		private int CreateMergeData(Dictionary<string, int[]> zones)
		{
			_mergeDataPool.Clear();

			var currentZonesCount = 0;

			foreach (var zone in zones)
			{
				// A subzone counts as occupied when either of its slots holds a card.
				if (zone.Value[0] >= 0 || zone.Value[1] >= 0)
				{
					currentZonesCount++;
				}
			}

			if (currentZonesCount == 0)
			{
				// With nothing on the table, no requests are added and 0 is returned.
				_subzoneAnimationComponent.ClearZonesEffects(0);
				return 0;
			}

			var dropZoneName = string.Empty;
			
			// Highlighting is considered only while cards are being dragged. A missing
			// "playerDrag" entry leaves the count at 0.
			GameTableSystem.Instance.CardsCountInPlaces.TryGetValue("playerDrag", out var cardsCount);
			
			if (PlayerInputSystem.PlayerCanDropData != null && PlayerInputSystem.PlayerCanDropData.Count > 0  && cardsCount>0)
			{
				// Only the first entry's value is used as the drop zone.
				foreach (var canDropData in PlayerInputSystem.PlayerCanDropData)
				{
					dropZoneName = canDropData.Value;
					break;
				}
			}

			var subzoneSetChanged = currentZonesCount != _currentZonesCount;

			for (var i = 0; i < _subzoneAnimationComponent.CountZone; i++)
			{
				var zoneName = _subzoneAnimationComponent.SubZone[i].name;

				if (!_subZonesData.ContainsKey(zoneName) || !zones.ContainsKey(zoneName))
				{
					continue;
				}

				MergeData md = null;

				// A subzone is rescheduled when either card differs from the settled snapshot,
				// when the number of occupied zones changed, or when its previous job has not
				// settled.
				if (_subZonesData[zoneName][0] != zones[zoneName][0] ||
					_subZonesData[zoneName][1] != zones[zoneName][1] ||
					subzoneSetChanged ||
					!_subZoneDontMove[zoneName])
				{
					md = _mergeDataPool.GetNext();
					md.IsOneFrame = GameTableSystem.Instance.IsSetCardsTransformInOneFrame;
					md.Cards = zones[zoneName];
					md.SubZoneName = zoneName;
					md.IsTransfer = false;
					md.NeedToHighlight = dropZoneName == zoneName;
				}
			}
			
			// When the drop target changes, the old target is rescheduled without a highlight and
			// the new one is added below. A stale name that is missing from the cache is cleared
			// first.
			if (dropZoneName != _highlightedSubzone)
			{
				if (!zones.ContainsKey(_highlightedSubzone))
				{
					_highlightedSubzone = string.Empty;
				}

				if (zones.ContainsKey(_highlightedSubzone))
				{
					var md = _mergeDataPool.GetNext();
					md.IsOneFrame = GameTableSystem.Instance.IsSetCardsTransformInOneFrame;
					md.Cards = zones[_highlightedSubzone];
					md.SubZoneName = _highlightedSubzone;
					md.IsTransfer = false;
					md.NeedToHighlight = false;
				}

				var player = Assets.GameMode.GameLogicSelector.IsModelInitialized
					? Assets.GameMode.GameLogicSelector.Model.GetPlayerById(
						Assets.Scripts.PlayerData.PlayerDataStorage.PlayerId)
					: null;

				var role = player != null && player.Roles.Count > 0 ? player.Roles[0] : string.Empty;

				if (zones.ContainsKey(dropZoneName))
				{
					var md = _mergeDataPool.GetNext();
					md.IsOneFrame = GameTableSystem.Instance.IsSetCardsTransformInOneFrame;
					md.Cards = zones[dropZoneName];
					md.SubZoneName = dropZoneName;
					md.IsTransfer = false;
					// The new target lights up only when it still has a free slot and the local
					// player's first role is Defender.
					md.NeedToHighlight = ((md.Cards[0] == -1 || md.Cards[1] == -1) &&
										  role == model.RoleType.Defender);
					_highlightedSubzone = dropZoneName;
				}
			}

			// Dragging back to the hand, to nowhere, or to NoMoveZone clears the remembered
			// target.
			if (dropZoneName.Equals("player") || string.IsNullOrEmpty(dropZoneName) || dropZoneName.Equals("NoMoveZone"))
			{
				_highlightedSubzone = string.Empty;
			}

			var haveTransfer = GameTableSystem.Instance.HaveTransfer();

			if (currentZonesCount < 6) //not show transfer zone for durak (subzone1-subzone5)
			{
				// The transfer slot is the first subzone, by index, after the occupied ones. With
				// 2 occupied it is SubZone[2].
				var transferZoneName = _subzoneAnimationComponent.SubZone[currentZonesCount].name;

				if (haveTransfer && currentZonesCount > 0 && currentZonesCount < _subzoneAnimationComponent.CountZone)
				{
					var md = _mergeDataPool.GetNext();
					md.IsOneFrame = GameTableSystem.Instance.IsSetCardsTransformInOneFrame;
					md.Cards = new int[] {-1, -1};
					md.SubZoneName = transferZoneName;
					md.IsTransfer = true;
					md.NeedToHighlight = dropZoneName == "Table";
					// The time left until TransferZoneAppearTimeout, measured in unscaled time.
					md.TransferClosedTimeout =
						GameTableSystem.Instance.TransferZoneAppearTimeout - Time.unscaledTime;
				}

				// if a transfer zone is open, and the card can return to the transfer zone (where it lies now), then
				// hide this transfer zone and the subzone
				if (haveTransfer && _highlightedSubzone != dropZoneName)
				{
					var md1 = _mergeDataPool.GetNext();
					md1.IsOneFrame = GameTableSystem.Instance.IsSetCardsTransformInOneFrame;
					md1.Cards = new int[] {-1, -1};
					md1.SubZoneName = transferZoneName;
					md1.IsTransfer = true;
					md1.NeedToHighlight = dropZoneName == "Table";
					md1.TransferClosedTimeout =
						GameTableSystem.Instance.TransferZoneAppearTimeout - Time.unscaledTime;

					if (_subZonesData.ContainsKey(_highlightedSubzone))
					{
						var md2 = _mergeDataPool.GetNext();
						md2.IsOneFrame = GameTableSystem.Instance.IsSetCardsTransformInOneFrame;
						md2.Cards = zones[_highlightedSubzone];
						md2.SubZoneName = _highlightedSubzone;
						// The old target is rescheduled as a transfer slot when it is that slot.
						md2.IsTransfer = transferZoneName == _highlightedSubzone;
						md2.NeedToHighlight = false;
						md2.TransferClosedTimeout =
							GameTableSystem.Instance.TransferZoneAppearTimeout - Time.unscaledTime;
					}

					_highlightedSubzone = dropZoneName;
				}
			}

			if (haveTransfer)
			{
				//Увеличиваем количество зон на поле, это не повредит дальнейшим алгоритмам
				currentZonesCount += 1;
			}

			// The count passed here and returned includes an open transfer slot. For example, 3
			// occupied zones with a transfer give 4.
			_subzoneAnimationComponent.ClearZonesEffects(currentZonesCount);

			return currentZonesCount;
		}

		/// <summary>
		/// The number of subzones found on the animation component in Awake.
		/// </summary>
		public int GetMaxSubzonesOnTable()
		{
			return _subZonesData.Count;
		}
	}
}
