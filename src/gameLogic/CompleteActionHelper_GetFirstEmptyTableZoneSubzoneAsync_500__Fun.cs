/*
 * Callback that maps a zone to its Name string. The class also declares a static __hx_current
 * field of its own type.
 */
namespace gameLogic { namespace durak {
public class CompleteActionHelper_GetFirstEmptyTableZoneSubzoneAsync_500__Fun : global::haxe.lang.Function
{
	
	public CompleteActionHelper_GetFirstEmptyTableZoneSubzoneAsync_500__Fun() : base(1, 0)
	{
	}
	
	
	public static global::gameLogic.durak.CompleteActionHelper_GetFirstEmptyTableZoneSubzoneAsync_500__Fun __hx_current;
	
	public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
		global::model.Zone zone = ((global::model.Zone) (__fn_dyn1 == global::haxe.lang.Runtime.undefined ? ((global::model.Zone) (((object) (__fn_float1)) )) : ((global::model.Zone) (__fn_dyn1)) )) ;
		// Name is read with no null check, so a null zone throws here.
		return zone.Name;
	}
	
	
}


} // end namespace durak
} // end namespace gameLogic
