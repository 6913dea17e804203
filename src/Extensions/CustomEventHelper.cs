/*
 * Holds inspector-set pairs of an id and an AdvancedEvent and lets callers, such as UI or
 * animation hooks, fire one by its id string.
 */
using ByteSheep.Events;
using UnityEngine;

namespace Extensions
{
    public class CustomEventHelper: MonoBehaviour
    {
        [System.Serializable]
        private class CustomEvent
        {
            [SerializeField]
            private string _id;
            [SerializeField]
            private AdvancedEvent _event;
            
            
            public string Id
            {
                get { return _id; }
            }

            public void Invoke()
            {
                if (_event != null)
                {
                    _event.Invoke();
                }
            }
        }
        
        
        [SerializeField]
        private CustomEvent[] _events;

        /// <summary>
        /// Linear search: only the first entry whose id matches fires, an unknown id does nothing,
        /// and a matching entry with no event set is found but fires nothing.
        /// </summary>
        public void CallCustomEvent(string idEvent)
        {
            for(var i = 0; i < _events.Length; i++)
            {
                var evnt = _events[i];
                if (evnt.Id == idEvent)
                {
                    evnt.Invoke();
                    return;
                }
            }
        }
    }
}
