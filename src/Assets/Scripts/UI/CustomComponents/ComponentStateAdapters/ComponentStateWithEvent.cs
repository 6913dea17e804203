/*
 * Empty state whose Apply only invokes the public _onActivated event, so an action wired in the
 * inspector runs when the state is activated.
 */
using ByteSheep.Events;

namespace Assets.Scripts.UI.CustomComponents.ComponentStateAdapters {
    public class ComponentStateWithEvent : EmptyComponentState {
        public AdvancedEvent _onActivated;
        public override void Apply() {
            base.Apply();
            _onActivated.Invoke();
        }
    }
}
