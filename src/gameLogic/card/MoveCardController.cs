using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Multiplayer;
using Assets.Multiplayer.Service;
using gameLogic.eventArgs;
using model;
using UnityEngine;

namespace gameLogic.card
{
    /// <summary>
    /// Applies the server's card moves and subzone changes to the online model's zones, one frame
    /// at a time and in arrival order. A change tagged with a round later than the model's current
    /// round waits, with everything after it, until that round has started. Each applied move is
    /// reported through the element-moved callback.
    /// </summary>
    public class MoveCardController : MonoBehaviour
    {
        private readonly Queue<Response> _responses = new Queue<Response>();
        private Action<EventArgs> _elementMoved;

        /// <summary>
        /// True while moves or subzone changes wait to be applied.
        /// </summary>
        public bool IsResponsesProcessing
        {
            get { return _responses.Count > 0; }
        }

        public void SetElementMovedCallback(Action<EventArgs> callback)
        {
            _elementMoved = callback;
        }

        /// <summary>
        /// Queues an ElementMoved message.
        /// </summary>
        public void AddCardMoving(Response response)
        {
            _responses.Enqueue(response);
        }

        /// <summary>
        /// Queues a SubZonesCreated or SubZonesRemoved message.
        /// </summary>
        public void AddSubzoneChanging(Response response)
        {
            _responses.Enqueue(response);
        }

        /// <summary>
        /// Drops everything not yet applied.
        /// </summary>
        public void Clear()
        {
            _responses.Clear();
        }

        private void Update()
        {
            if (!MultiplayerModel.IsInitialized)
            {
                return;
            }

            MultiplayerModel model = MultiplayerModel.Instance;
            while (_responses.Count > 0)
            {
                Response response = _responses.Peek();
                if (response.Data.ContainsKey("Round") && (int)response.Data["Round"] > model.Round)
                {
                    return;
                }

                _responses.Dequeue();
                if (response.MessageType == "ElementMoved")
                {
                    MoveElement(model, response.Data);
                }
                else
                {
                    ChangeSubzones(model, response.MessageType == "SubZonesCreated", response.Data);
                }
            }
        }

        private void MoveElement(MultiplayerModel model, Dictionary<string, object> data)
        {
            string zoneFromName = data["ZoneFrom"].ToString();
            string zoneToName = data["ZoneTo"].ToString();
            var element = (Element)data["Element"];

            Zone zoneFrom = model.GetZoneByName(zoneFromName);
            if (zoneFrom != null)
            {
                int index = zoneFrom.Elements.FindIndex(e => e.Equals(element));
                if (index >= 0)
                {
                    zoneFrom.Elements.RemoveAt(index);
                }
            }

            Zone zoneTo = model.GetZoneByName(zoneToName);
            if (zoneTo != null)
            {
                zoneTo.Elements.Add(element);
            }

            _elementMoved?.Invoke(new ElementMovedEventArgs(zoneFromName, zoneToName, element,
                data.ContainsKey("Author") ? data["Author"].ToString() : null));
        }

        private static void ChangeSubzones(MultiplayerModel model, bool isCreated, Dictionary<string, object> data)
        {
            Zone zone = model.GetZoneByName(data["ZoneName"].ToString());
            var subzones = data["Subzones"] as List<Zone>;
            if (zone == null || subzones == null)
            {
                return;
            }

            foreach (Zone subzone in subzones)
            {
                Zone existing = zone.Subzones.FirstOrDefault(z => z.Name == subzone.Name);
                if (isCreated && existing == null)
                {
                    zone.Subzones.Add(subzone);
                }
                else if (!isCreated && existing != null)
                {
                    zone.Subzones.Remove(existing);
                }
            }
        }
    }
}
