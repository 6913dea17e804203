/*
 * Handles the defender in a Transfer game. Given the next player's hand, it adds a table subzone
 * when that hand holds more elements than the table has subzones and the last subzone holds a
 * card. Otherwise it resolves addSubzoneDeferred true.
 */
namespace gameLogic { namespace durak {
using System;
public class CompleteActionHelper_MoveCard_236__Fun : global::haxe.lang.Function
{
	
	public CompleteActionHelper_MoveCard_236__Fun(global::model.Zone tableZone1, global::logic.Deferred<bool> addSubzoneDeferred, global::gameLogic.durak.CompleteActionHelper _gthis) : base(1, 0)
	{
		this.tableZone1 = tableZone1;
		this.addSubzoneDeferred = addSubzoneDeferred;
		this._gthis = _gthis;
	}
	
	
	public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
		global::model.Zone zone = ((global::model.Zone) (__fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((global::model.Zone) (((object) (__fn_float1)) )) : ((global::model.Zone) (__fn_dyn1)) )) ;
		// Example: a hand of 4, 3 subzones, last one holding a card adds a fourth subzone. A hand
		// of 3 leaves the table unchanged.
		if ((( zone.Elements.Count > tableZone1.Subzones.Count ) && ( tableZone1.Subzones.Get(( tableZone1.Subzones.Count - 1 )).Elements.Count != 0 ) )) {
			this._gthis._main.AddSubzoneToTableAsync(this.tableZone1).then<object>(((global::haxe.lang.Function) (((global::haxe.lang.Function) (new global::gameLogic.durak.CompleteActionHelper_MoveCard_241__Fun(this.addSubzoneDeferred)) )) ));
		}
		 else {
			this.addSubzoneDeferred.resolve(true);
		}
		
		return default(object);
	}
	
	
	public global::model.Zone tableZone1;
	
	public global::logic.Deferred<bool> addSubzoneDeferred;
	
	public global::gameLogic.durak.CompleteActionHelper _gthis;
	
}


} // end namespace durak
} // end namespace gameLogic
