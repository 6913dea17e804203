/*
 * Holds the zone names used by the Durak logic as static strings. Code elsewhere in this group
 * writes the same literals, such as "Hand" and "Table", directly.
 */
using haxe.lang;
using logic;

namespace gameLogic.durak {
	public sealed class DurakZoneName : HxObject {
		public DurakZoneName(EmptyObject empty) {
		}

		public DurakZoneName() {
			gameLogic.durak.DurakZoneName.__hx_ctor_gameLogic_durak_DurakZoneName(this);
		}

		public static void __hx_ctor_gameLogic_durak_DurakZoneName(DurakZoneName __hx_this) {
		}

		public static readonly string Deck = "Deck";

		public static readonly string Trump = "Trump";

		public static readonly string PlayerHand = "Hand";

		public static readonly string Trash = "Trash";

		public static readonly string Table = "Table";
	}
}
