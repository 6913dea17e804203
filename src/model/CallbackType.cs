/*
 * Names the callback events of the model as public static strings whose values match their field
 * names; for example, ElementMoved holds "ElementMoved". The class has no instance state, and its
 * constructors set nothing.
 */
namespace model {
    public sealed class CallbackType : haxe.lang.HxObject {
        public CallbackType(haxe.lang.EmptyObject empty) {
        }
        
        public CallbackType() {
            global::model.CallbackType.__hx_ctor_model_CallbackType(this);
        }
        
        public static void __hx_ctor_model_CallbackType(global::model.CallbackType __hx_this) {
        }
        
        
        /// <summary>
        /// These fields are static readonly rather than const, so other assemblies read each value
        /// from this class at run time instead of copying it into their own build. Checking an
        /// event name against them is an ordinary string comparison.
        /// </summary>
        public static readonly string TableSetupFinished = "TableSetupFinished";
        
        
        public static readonly string ResetAndStopPlayerTimer = "ResetAndStopPlayerTimer";
        
        
        public static readonly string ElementCreated = "ElementCreated";
        
        
        public static readonly string ElementMoved = "ElementMoved";
        
        
        public static readonly string ElementReturned = "ElementReturned";
        
        
        public static readonly string ZonesChanged = "ZonesChanged";
        
        
        public static readonly string SubzonesChanged = "SubzonesChanged";
        
        
        public static readonly string PlayerRoleChanged = "PlayerRoleChanged";
        
        
        public static readonly string ActionCompleted = "ActionCompleted";
        
        
        public static readonly string ActionsSetupCompleted = "ActionsSetupCompleted";
        
        
        public static readonly string RoundStarted = "RoundStarted";
        
        
        public static readonly string RoundEnded = "RoundEnded";
        
        
        public static readonly string RoundEndingFinished = "RoundEndingFinished";
        
        
        public static readonly string PlayerLeaveTheGame = "PlayerLeaveTheGame";
        
        
        public static readonly string GameEnded = "GameEnded";
        
        
        public static readonly string MessageSended = "MessageSended";
        
        
        public static readonly string Error = "Error";
        
        
        public static readonly string PlayerFinishedGame = "PlayerFinishedGame";
    }
}
