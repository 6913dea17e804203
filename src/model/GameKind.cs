/*
 * Declares the two game-kind names, "Transfer" and "Throwing", as static readonly strings;
 * instances carry no state.
 */
namespace model
{
    using haxe.lang;
    
    
    public class GameKind : HxObject
    {
        
        public GameKind(haxe.lang.EmptyObject empty)
        {
        }
        
        
        public GameKind()
        {
            model.GameKind.__hx_ctor_model_GameKind(this);
        }
        
        
        public static void __hx_ctor_model_GameKind(model.GameKind __hx_this)
        {
        }
        
        
        /// <summary>
        /// The value equals the member name.
        /// </summary>
        public static readonly string Transfer = "Transfer";
        
        public static readonly string Throwing = "Throwing";
        
    }
}
