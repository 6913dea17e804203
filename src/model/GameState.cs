/*
 * Names four game states as static readonly strings whose values equal their names: Idle,
 * GetAction, Wait and End. Instances of the class hold no state of their own.
 */
namespace model
{
    using haxe.lang;
    
    
    public class GameState : HxObject
    {
        
        public GameState(haxe.lang.EmptyObject empty)
        {
        }
        
        
        public GameState()
        {
            model.GameState.__hx_ctor_model_GameState(this);
        }
        
        
        public static void __hx_ctor_model_GameState(model.GameState __hx_this)
        {
        }
        
        
        /// <summary>
        /// These are strings, so a match needs the exact text, case included.
        /// </summary>
        public static readonly string Idle = "Idle";
        
        public static readonly string GetAction = "GetAction";
        
        public static readonly string Wait = "Wait";
        
        public static readonly string End = "End";
        
    }
}
