/*
 * Callback that gets the hand and deck zones and, when it can, exchanges a deck trump for a
 * non-trump card of that hand. It changes the zones in memory, then saves both through the model
 * with the game id of _gthis._main. The constructor's deferred resolves false at once, or true
 * through the 418 callback after both saves.
 */
namespace gameLogic.durak{
	public class SetupTableHelper_CheatTrumpCardForUltraLoser_395__Fun : haxe.lang.Function{
		public SetupTableHelper_CheatTrumpCardForUltraLoser_395__Fun(string trumpSuit, logic.Deferred<bool> deferred, SetupTableHelper _gthis) : base(1, 0){
			this.trumpSuit = trumpSuit;
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		public string trumpSuit;
		
		public logic.Deferred<bool> deferred;
		
		public gameLogic.durak.SetupTableHelper _gthis;
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			// The zones come as one array, in the dynamic slot or, when that is undefined, boxed
			// in the float slot; index 0 must be the hand and index 1 the deck.
			global::haxe.root.Array<object> zones = ((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ( ((global::haxe.root.Array<object>) (global::haxe.root.Array<object>.__hx_cast<object>(((global::haxe.root.Array) ((object) (__fn_float1)) )))) ) : ( ((global::haxe.root.Array<object>) (global::haxe.root.Array<object>.__hx_cast<object>(((global::haxe.root.Array) (__fn_dyn1) )))) ));
			model.Zone handZone = ((model.Zone) (zones[0]) );
			model.Zone deckZone = ((model.Zone) (zones[1]) );
			// The first trump in the deck swaps places with the lowest card of another suit in the
			// hand, so the hand keeps its size. With no trump left in the deck, or a hand of trumps
			// only, nothing changes and the result is false.
			model.Element deckTrump = null;
			{
				logic.ListIterator<model.Element> _g = deckZone.Elements.iterator();
				while (_g.hasNext()){
					model.Element element = _g.next();
					if (global::System.String.Equals(element.Parameters.Get("Suit"), trumpSuit)){
						deckTrump = element;
						break;
					}
				}
			}
			model.Element handCard = null;
			{
				logic.ListIterator<model.Element> _g1 = handZone.Elements.iterator();
				while (_g1.hasNext()){
					model.Element element1 = _g1.next();
					// Trumps are skipped; the kept card is replaced only when
					// CompareCardsByValue(kept, candidate) returns -1, so any other result keeps
					// the earlier card.
					if (( !global::System.String.Equals(element1.Parameters.Get("Suit"), trumpSuit) && ( ( handCard == null ) || ( this._gthis._main.CompareCardsByValue(handCard, element1) == -1 ) ) )){
						handCard = element1;
					}
				}
			}
			if (( ( deckTrump == null ) || ( handCard == null ) )){
				deferred.resolve(false);
				return false;
			}
			int deckIndex = deckZone.Elements.IndexOf(deckTrump);
			int handIndex = handZone.Elements.IndexOf(handCard);
			// Writing into the two found slots keeps both zone sizes: a trump at deck index 3 and
			// the chosen card at hand index 1 end as deck[3] holding that card and hand[1] the
			// trump.
			deckZone.Elements.Set(deckIndex, handCard);
			handZone.Elements.Set(handIndex, deckTrump);
			logic.Logger.WriteLine(haxe.lang.Runtime.concat("Trump added to the hand: ", handZone.Name));
			logic.Promise<object>.all<bool>(new logic.List<logic.Promise<bool>>(){this._gthis._model.UpdateZoneAsync(deckZone, this._gthis._main.GameId), this._gthis._model.UpdateZoneAsync(handZone, this._gthis._main.GameId)}).then<object>(((haxe.lang.Function) (new gameLogic.durak.SetupTableHelper_CheatTrumpCardForUltraLoser_418__Fun(deferred)) ));
			return true;
		}
		
	}
}
