/*
 * State with nothing to apply, used when switching through MultiComponentState is enough.
 */
using UnityEngine;

namespace Assets.Scripts.UI.CustomComponents.ComponentStateAdapters {
    public class EmptyComponentState : ComponentStateAdapter {
        public override void Apply() {
        }
    }
}
