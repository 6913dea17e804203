/*
 * Picks a game-logic facade by game name: GetGame builds a DurakFacade only when the name equals
 * "durak", and returns null otherwise.
 */
namespace model
{
    using gameLogic;
    using gameLogic.durak;
    using haxe.lang;
    
    
    public sealed class GameFactory : HxObject
    {
        
        public GameFactory(haxe.lang.EmptyObject empty)
        {
        }
        
        
        public GameFactory()
        {
            model.GameFactory.__hx_ctor_model_GameFactory(this);
        }
        
        
        public static void __hx_ctor_model_GameFactory(model.GameFactory __hx_this)
        {
        }
        
        
        /// <summary>
        /// The ordinal, case-sensitive match means "Durak" returns null; for "durak" the parameters
        /// must be DurakParameters, or the cast throws InvalidCastException.
        /// </summary>
        public static gameLogic.GameLogicFacade GetGame(Model model1, gameLogic.GameParameters parameters)
        {
            if (string.Equals(parameters.GameName, "durak"))
            {
                return new gameLogic.durak.DurakFacade(((Model) (model1) ), ((gameLogic.durak.DurakParameters) ((object) (parameters) )));
            }
            
            return null;
        }
    }
}
