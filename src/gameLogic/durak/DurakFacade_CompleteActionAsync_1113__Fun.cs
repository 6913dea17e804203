/*
 * Checks a pending action against the player's hand zone, then either completes or rejects it. The
 * action must be among those stored for its player in _actions, with a matching ActionId and a
 * Round equal to CurrentRound or 0. If it moves a card out of this hand, the card must still be
 * there. Valid actions go through CompleteActionHelper and the 1136 step. Invalid actions that
 * carry a card are sent back through ReturnElementAsync before the 1167 step runs.
 */
using System;
using haxe.lang;
using logic;
using model;

namespace gameLogic.durak {
	public class DurakFacade_CompleteActionAsync_1113__Fun : Function {
		public DurakFacade_CompleteActionAsync_1113__Fun(bool resetTurnsMissed, Player player, Deferred<bool> deferred, ActionDescription action, DurakFacade _gthis) : base(1, 0) {
			this.resetTurnsMissed = resetTurnsMissed;
			this.player = player;
			this.deferred = deferred;
			this.action = action;
			this._gthis = _gthis;
		}

		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
			Zone zone = __fn_dyn1 == Runtime.undefined ? ((Zone) ((object) (__fn_float1))) : ((Zone) (__fn_dyn1));
			List<ActionDescription> actions = this._gthis._actions.Get(this.action.PlayerId);
			bool success = false;
			if (this.player != null) {
				ListIterator<ActionDescription> to = actions.iterator();
				while (to.hasNext()) {
					if (string.Equals(to.next().ActionId, this.action.ActionId)) {
						// Round 0 matches any round. For example, with CurrentRound 3, actions
						// tagged 3 or 0 pass and an action tagged 2 does not.
						if (this.action.Round == this._gthis.CurrentRound || this.action.Round == 0) {
							success = true;
							break;
						}
					}
				}
			}

			// The card check runs only when the action's source zone is this hand; actions from
			// other zones skip it.
			if (success && string.Equals(this.action.ZoneFrom, zone.Name)) {
				success = zone.Elements.Contains(this.action.ElementToMove);
			}

			if (success) {
				new CompleteActionHelper(this._gthis, this._gthis._model).CompleteActionAsync(this.action, this.resetTurnsMissed).then<object>(new DurakFacade_CompleteActionAsync_1136__Fun(actions, this.deferred, this.action));
			} else {
				// An already resolved promise, so the 1167 step runs the same way when there is no
				// card to return.
				Promise<bool> promise = Promise<object>.resolve<bool>(true);
				if (!this.action.ElementToMove.IsEmpty) {
					logic.Logger.WriteLine(Runtime.concat("Can`t move card: ", this.action.ElementToMove.ToString()));
					// ZoneTo is overwritten before ReturnElementAsync, so the action passed back
					// no longer names its original target.
					this.action.ZoneTo = "InvalidZoneTo";
					promise = this._gthis._model.ReturnElementAsync(this.action);
				}

				promise.then<object>(new DurakFacade_CompleteActionAsync_1167__Fun(this.deferred, this._gthis));
			}

			return null;
		}
		public bool resetTurnsMissed;
		public Player player;
		public Deferred<bool> deferred;
		public ActionDescription action;
		public DurakFacade _gthis;
	}
}
