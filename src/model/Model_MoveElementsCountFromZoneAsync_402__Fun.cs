namespace model {
    /// <summary>
    /// Joins the single moves of MoveElementsCountFromZoneAsync: true only when every move
    /// reported true. An empty join gives true.
    /// </summary>
    public class Model_MoveElementsCountFromZoneAsync_402__Fun : global::haxe.lang.Function {
        
        public Model_MoveElementsCountFromZoneAsync_402__Fun() : 
                base(1, 0) {
        }
        
        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
            global::haxe.root.Array<bool> results = ((global::haxe.root.Array<bool>) (((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) ((object) (__fn_float1) )))) : (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) (__fn_dyn1)))))) );
            int i = 0;
            while (i < results.length) {
                if (!results[i++]) {
                    return false;
                }
            }
            return true;
        }
        
    }
}
