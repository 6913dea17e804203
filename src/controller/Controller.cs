/*
 * Runs one card game as a polled state machine over a model.Model. Each Update call asks a table
 * of predicates whether a step is due and starts at most one asynchronous model call. Flags shared
 * between Controller and its callback classes gate the steps, and each callback sets them again
 * when the model's promise resolves. A finished CompleteAction arms CheckGameEnd, which then
 * reopens the action gate, and RoundEnded plus EndRoundPreparationsFinished enable EndRound.
 * Disconnect and turn-timeout calls close the gate, hand work to the model and reopen it
 * afterwards, while the reflection hooks expose fields and methods by hash.
 */
using System;

namespace controller
{
    /// <summary>
    /// All game state lives in the public fields below, which the callback classes read and write
    /// directly through their _gthis reference.
    /// </summary>
    public sealed class Controller : global::haxe.lang.HxObject
    {
        /// <summary>
        /// Holds the real constructor body, which the three-argument constructor calls. The model
        /// must be non-null because it is written to at once, and every bool flag not set here
        /// starts false.
        /// </summary>
        public static void __hx_ctor_controller_Controller(global::controller.Controller __hx_this, int playerTurnTimeout, string gameId, global::model.Model model)
        {
            __hx_this._model = model;
            // Gives the model a closure over this controller, so it can call PauseGameEndCheck.
            // The closure's hash matches the cases in __hx_getField and __hx_invokeField.
            __hx_this._model.PauseGameEndCheckAction = new global::haxe.lang.Closure(__hx_this, "PauseGameEndCheck", 1006016757);
            // A null reason means no round end is pending. NeedToCompleteAction and NeedToEndRound
            // both test for it.
            __hx_this._roundEndedReason = default;
            __hx_this._model.PlayerTurnTimeout = playerTurnTimeout;
            __hx_this._gameId = gameId;
            // Each entry maps a predicate closure to the action closure that Update runs when the
            // predicate returns true. The four pairs cover the game-end check, getting actions,
            // completing an action and ending a round.
            __hx_this._actions = new global::logic.Dictionary<global::haxe.lang.Function, global::haxe.lang.Function>();
            __hx_this._actions.Set(new global::haxe.lang.Closure(__hx_this, "NeedToCheckGameEnd", 1799575634), new global::haxe.lang.Closure(__hx_this, "CheckGameEnd", 1056853825));
            __hx_this._actions.Set(new global::haxe.lang.Closure(__hx_this, "NeedToGetActions", 637960440), new global::haxe.lang.Closure(__hx_this, "GetActions", 759205415));
            __hx_this._actions.Set(new global::haxe.lang.Closure(__hx_this, "NeedToCompleteAction", 375473344), new global::haxe.lang.Closure(__hx_this, "CompleteAction", 133895535));
            __hx_this._actions.Set(new global::haxe.lang.Closure(__hx_this, "NeedToEndRound", 1901736740), new global::haxe.lang.Closure(__hx_this, "EndRound", 1159022227));
            __hx_this._completedActions = new global::logic.Queue<global::model.ActionDescription>();
            // Action creation stays off until SetCreateActionsAvailability(true) is called once
            // the controller is initialized.
            __hx_this._canCreateActions = false;
        }

        /// <summary>
        /// Builds an instance without running __hx_ctor_controller_Controller. Every field keeps
        /// its default (null model, queue and table, false flags) until it is set, for example
        /// through __hx_setField.
        /// </summary>
        public Controller(global::haxe.lang.EmptyObject empty) : base(empty)
        {
            unchecked
            {
            }
        }

        public Controller(int playerTurnTimeout, string gameId, global::model.Model model) : base(global::haxe.lang.EmptyObject.EMPTY)
        {
            global::controller.Controller.__hx_ctor_controller_Controller(this, playerTurnTimeout, gameId, model);
        }

        public global::model.Model _model;

        /// <summary>
        /// Set by PauseGameEndCheck. While it is true, NeedToCheckGameEnd returns false and a
        /// finished CompleteAction reopens the action gate directly instead of arming the check.
        /// The EndRound callback clears it.
        /// </summary>
        public bool _isGameEndCheckPaused;

        /// <summary>
        /// Set by EndRoundPreparationsFinished and cleared by RoundEnded. NeedToEndRound requires
        /// it to be true.
        /// </summary>
        public bool _canEndRound;

        /// <summary>
        /// One-shot trigger for CheckGameEnd. The callbacks of CompleteAction, EndRound,
        /// disconnects and turn timeouts set it, and CheckGameEnd clears it before calling the
        /// model so the check starts only once.
        /// </summary>
        public bool _canCheckGameEnd;

        /// <summary>
        /// Holds the reason passed to RoundEnded. While it is non-null, CompleteAction is blocked
        /// and EndRound can run. EndRound consumes it, and the CheckGameEnd callback clears it when
        /// the game has ended.
        /// </summary>
        public string _roundEndedReason;

        /// <summary>
        /// FIFO of actions reported through ActionCompleted. The head stays in the queue while
        /// CompleteAction's model call is in flight and is removed only in that call's callback.
        /// </summary>
        public global::logic.Queue<global::model.ActionDescription> _completedActions;

        /// <summary>
        /// Main gate. NeedToGetActions, NeedToCompleteAction and NeedToEndRound all require it, and
        /// Update clears it before running any action, so none of those three can start again until
        /// a callback sets it back to true. CheckGameEnd's predicate does not read it.
        /// </summary>
        public bool _canMakeOperationsWithActions;

        /// <summary>
        /// Stays false until the StartNewGameAsync chain finishes, and Update does nothing while it
        /// is false.
        /// </summary>
        public bool _isStateMachineAvailable;

        /// <summary>
        /// Reset at the start of StartNewGameAsync and set when setup finishes.
        /// SetCreateActionsAvailability can enable creation only while it is true.
        /// </summary>
        public bool _isInitialized;

        /// <summary>
        /// Passed to the model with player, action and round calls.
        /// </summary>
        public string _gameId;

        /// <summary>
        /// Required by NeedToGetActions and cleared by RoundEnded.
        /// </summary>
        public bool _canCreateActions;

        /// <summary>
        /// Predicate-to-action table polled by Update. The keys are the Need* closures and the
        /// values are the matching step closures.
        /// </summary>
        protected global::logic.Dictionary<global::haxe.lang.Function, global::haxe.lang.Function> _actions;

        /// <summary>
        /// Process entry point that runs Boot.init before the empty main.
        /// </summary>
        public static void Main()
        {
            global::cs.Boot.init();
            global::controller.Controller.main();
        }

        public static void main()
        {
        }

        /// <summary>
        /// Resets _isInitialized and starts AddPlayerAsync for every player before waiting on any
        /// of them. Once all have resolved, it runs SetupGameAsync(lastFoolId). The returned
        /// promise resolves with the setup result after the flags that enable Update have been set.
        /// </summary>
        public global::logic.Promise<bool> StartNewGameAsync(global::logic.List<global::model.Player> players, string lastFoolId)
        {
            global::controller.Controller _gthis = this;
            this._isInitialized = false;
            global::logic.Deferred<bool> deferred = new global::logic.Deferred<bool>();
            global::logic.List<global::logic.Promise<bool>> setupPromises = new global::logic.List<global::logic.Promise<bool>>();
            global::logic.ListIterator<global::model.Player> _g = players.iterator();
            while (_g.hasNext())
            {
                global::model.Player player = _g.next();
                setupPromises.Add(this._model.AddPlayerAsync(player, this._gameId));
            }

            // Continues in Controller_StartNewGameAsync_64__Fun once every AddPlayerAsync promise
            // has resolved. Their results are ignored.
            global::logic.Promise<object>.all<bool>(setupPromises).then<bool>(new global::controller.Controller_StartNewGameAsync_64__Fun(lastFoolId, deferred, _gthis));
            // The caller gets the deferred's promise, which is resolved only in
            // Controller_StartNewGameAsync_66__Fun.
            return deferred.promise();
        }

        /// <summary>
        /// Each call walks the table in its iterator's order and runs the action of the first
        /// predicate that returns true, then stops. One call therefore starts at most one step, and
        /// the steps advance only as long as Update keeps being called.
        /// </summary>
        public void Update()
        {
            // Nothing runs before StartNewGameAsync completes, because _isStateMachineAvailable
            // starts false.
            if ((( this._isStateMachineAvailable ) && (( this._actions != default(object) ))))
            {
                if (( this._actions.Count > 0 ))
                {
                    global::logic.DictionaryIterator<global::haxe.lang.Function, global::haxe.lang.Function> _g = this._actions.iterator();
                    while (_g.hasNext())
                    {
                        global::haxe.lang.Function f = _g.next();
                        global::haxe.lang.Function f1 = f;
                        // The predicate is invoked through a wrapper that converts its result to
                        // bool.
                        if (global::haxe.lang.Runtime.toBool(new global::controller.Controller_Update_91__Fun(f1).__hx_invoke0_o()))
                        {
                            // The gate is closed before the step starts, so the gated predicates
                            // stay false until that step's callback reopens it. Without this, the
                            // next Update could start GetActions again while the first call is
                            // still pending, since the queue and model state have not changed yet.
                            this._canMakeOperationsWithActions = false;
                            global::haxe.lang.Function action = this._actions.Get(f);
                            new global::controller.Controller_Update_94__Fun(action).__hx_invoke0_o();
                            // Stops the loop so only one step starts per Update call.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Empties the completed-action queue and the model's state. The flags are left as they
        /// are.
        /// </summary>
        public void Clear()
        {
            this._completedActions.Clear();
            this._model.Clear();
        }

        /// <summary>
        /// Creation is enabled only when the game is initialized. For example, passing true before
        /// StartNewGameAsync resolves stores false, and it stays false until this method is called
        /// again.
        /// </summary>
        public void SetCreateActionsAvailability(bool canCreate)
        {
            this._canCreateActions = global::haxe.lang.Runtime.toBool(( canCreate && this._isInitialized ));
        }

        /// <summary>
        /// True only when the gate is open, the model is in GetAction state, creation is enabled
        /// and no completed actions are waiting. A non-empty queue holds GetActions back until
        /// CompleteAction has drained it.
        /// </summary>
        public bool NeedToGetActions()
        {
            if (( ( ( this._canMakeOperationsWithActions && string.Equals(this._model.State, global::model.GameState.GetAction) ) && this._canCreateActions ) ))
            {
                return ( this._completedActions.Count == 0 );
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Asks the model to set up the available actions. The callback reopens the gate whatever
        /// the result.
        /// </summary>
        public void GetActions()
        {
            global::controller.Controller _gthis = this;
            this._model.SetupAvailableActionsAsync().then<bool>(new global::controller.Controller_GetActions_120__Fun(_gthis));
        }

        /// <summary>
        /// Queues the action exactly as given, duplicates included, and CompleteAction handles the
        /// queued actions one at a time in arrival order.
        /// </summary>
        public void ActionCompleted(global::model.ActionDescription action)
        {
            this._completedActions.Enqueue(action);
        }

        /// <summary>
        /// True when the gate is open, an action is waiting, the game is not in End state and no
        /// round end is pending. A pending RoundEnded reason therefore freezes the queue until
        /// EndRound consumes it.
        /// </summary>
        public bool NeedToCompleteAction()
        {
            if ((( ( ( this._canMakeOperationsWithActions && ( this._completedActions.Count > 0 ) ) && !(string.Equals(this._model.State, global::model.GameState.End)) ) && ( this._roundEndedReason == default(object) ) )))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Completes the oldest queued action with the model, passing true as the second argument,
        /// without dequeuing it. Removal waits for Controller_CompleteAction_149__Fun.
        /// </summary>
        public void CompleteAction()
        {
            global::controller.Controller _gthis = this;
            if (( this._completedActions.Count == 0 ))
            {
                return;
            }
            global::model.ActionDescription action = this._completedActions.Peek();
            if (( action != default(object) ))
            {
                this._model.CompleteActionAsync(action, true, this._gameId).then<bool>(new global::controller.Controller_CompleteAction_149__Fun(action, _gthis));
            }
        }

        /// <summary>
        /// True when the check is armed, the game is not in End state and checks are not paused.
        /// </summary>
        public bool NeedToCheckGameEnd()
        {
            if (( ( this._canCheckGameEnd && !(string.Equals(this._model.State, global::model.GameState.End)) ) ))
            {
                return !(this._isGameEndCheckPaused);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Disarms the trigger before the async check, so later Update calls do not start a second
        /// check. The callback then either clears the round-end reason when the game is over or
        /// reopens the gate.
        /// </summary>
        public void CheckGameEnd()
        {
            global::controller.Controller _gthis = this;
            this._canCheckGameEnd = false;
            this._model.CheckGameEndAsync().then<bool>(new global::controller.Controller_CheckGameEnd_178__Fun(_gthis));
        }

        /// <summary>
        /// Stores the round-end reason and stops action creation. EndRound cannot run until
        /// EndRoundPreparationsFinished is called, and CompleteAction stays blocked until the
        /// reason is consumed.
        /// </summary>
        public void RoundEnded(string reason)
        {
            this._canCreateActions = false;
            this._canEndRound = false;
            this._roundEndedReason = reason;
        }

        /// <summary>
        /// Lets NeedToEndRound fire once a reason is also pending.
        /// </summary>
        public void EndRoundPreparationsFinished()
        {
            this._canEndRound = true;
        }

        /// <summary>
        /// True when the gate is open, a reason is pending, preparations are finished and the game
        /// is not in End state.
        /// </summary>
        public bool NeedToEndRound()
        {
            if (( ( ( this._canMakeOperationsWithActions && !(string.Equals(this._roundEndedReason, default(object))) ) && this._canEndRound ) ))
            {
                return !(string.Equals(this._model.State, global::model.GameState.End));
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Takes the pending reason and clears it before calling the model, so NeedToEndRound turns
        /// false and queued actions may proceed once the gate reopens. The callback lifts any pause
        /// and arms the game-end check, and that check's callback reopens the gate.
        /// </summary>
        public void EndRound()
        {
            global::controller.Controller _gthis = this;
            string str = this._roundEndedReason;
            this._roundEndedReason = default;
            this._model.EndRoundAsync(str, this._gameId).then<bool>(new global::controller.Controller_EndRound_217__Fun(_gthis));
        }

        /// <summary>
        /// Closes the gate and drains the whole completed-action queue. Each MoveCard action goes
        /// to ReturnElementAsync and every other action is dropped. After all returns finish, it
        /// calls the model's PlayerDisconnectedAsync. For example, a queue of MoveCard, another
        /// action, MoveCard gives two ReturnElementAsync calls and leaves the queue empty.
        /// </summary>
        public global::logic.Promise<bool> PlayerDisconnectedAsync(string playerId, bool isLeave)
        {
            global::controller.Controller _gthis = this;
            global::logic.Deferred<bool> deferred = new global::logic.Deferred<bool>();
            this._canMakeOperationsWithActions = false;
            // The count is taken up front, so the loop dequeues exactly the actions present at
            // this moment.
            int actionsQueueSize = this._completedActions.Count;
            global::logic.List<global::logic.Promise<bool>> promises = new global::logic.List<global::logic.Promise<bool>>();
            if (( actionsQueueSize > 0 ))
            {
                int _g = 0;
                while (( _g < actionsQueueSize ))
                {
                    _g++;
                    global::model.ActionDescription action = this._completedActions.Dequeue();
                    if (string.Equals(action.ActionType, "MoveCard"))
                    {
                        promises.Add(this._model.ReturnElementAsync(action));
                    }
                }
            }

            // Continues in Controller_PlayerDisconnectedAsync_247__Fun, and the caller's promise
            // resolves with true at the end of that chain.
            global::logic.Promise<object>.all<bool>(promises).then<bool>(new global::controller.Controller_PlayerDisconnectedAsync_247__Fun(playerId, isLeave, deferred, _gthis));
            return deferred.promise();
        }

        public global::logic.Promise<bool> NeedToStartPlayerTimeoutAsync(string playerId)
        {
            return this._model.NeedToStartPlayerTimeoutAsync(playerId);
        }

        /// <summary>
        /// isNoPrizeCalculation may lack a value, and a missing value becomes false before it is
        /// passed to the model. The gate is closed for the duration. The returned promise carries
        /// the model's result after the callback has armed the game-end check and reopened the
        /// gate.
        /// </summary>
        public global::logic.Promise<bool> PlayerTurnTimeLeftAsync(string playerId, bool isSurrender, global::haxe.lang.Null<bool> isNoPrizeCalculation)
        {
            bool isNoPrizeCalc = ( ( !(isNoPrizeCalculation.hasValue) ) ? (false) : (isNoPrizeCalculation.@value) );
            global::controller.Controller _gthis = this;
            this._canMakeOperationsWithActions = false;
            return this._model.PlayerTurnTimeLeftAsync(playerId, isSurrender, new global::haxe.lang.Null<bool>(isNoPrizeCalc, true)).then<bool>(new global::controller.Controller_PlayerTurnTimeLeftAsync_274__Fun(_gthis));
        }

        public global::logic.Promise<bool> IsPlayerFinished(string playerId)
        {
            return this._model.IsPlayerFinished(playerId);
        }

        /// <summary>
        /// Reached through the closure given to the model in the constructor, and stays in effect
        /// until the EndRound callback clears it.
        /// </summary>
        public void PauseGameEndCheck()
        {
            this._isGameEndCheckPaused = true;
        }

        /// <summary>
        /// Sets a field chosen by its hash for dynamic access, converting bool fields through
        /// Runtime.toBool and string fields through Runtime.toString. Unlisted hashes go to the
        /// base class.
        /// </summary>
        public override object __hx_setField(string field, int hash, object value, bool handleProperties)
        {
            unchecked
            {
                switch (hash)
                {
                    case 138373866:
                    {
                        this._model = ((global::model.Model) (value) );
                        return value;
                    }

                    case 1470162806:
                    {
                        this._isGameEndCheckPaused = global::haxe.lang.Runtime.toBool(value);
                        return value;
                    }

                    case 18151588:
                    {
                        this._canEndRound = global::haxe.lang.Runtime.toBool(value);
                        return value;
                    }

                    case 59694546:
                    {
                        this._canCheckGameEnd = global::haxe.lang.Runtime.toBool(value);
                        return value;
                    }

                    case 1215674639:
                    {
                        this._roundEndedReason = global::haxe.lang.Runtime.toString(value);
                        return value;
                    }

                    case 485199889:
                    {
                        this._completedActions = ((global::logic.Queue<global::model.ActionDescription>) (value) );
                        return value;
                    }

                    case 1905500524:
                    {
                        this._canMakeOperationsWithActions = global::haxe.lang.Runtime.toBool(value);
                        return value;
                    }

                    case 1645098154:
                    {
                        this._isStateMachineAvailable = global::haxe.lang.Runtime.toBool(value);
                        return value;
                    }

                    case 2122724747:
                    {
                        this._isInitialized = global::haxe.lang.Runtime.toBool(value);
                        return value;
                    }

                    case 1064347148:
                    {
                        this._gameId = global::haxe.lang.Runtime.toString(value);
                        return value;
                    }

                    case 1364024464:
                    {
                        this._canCreateActions = global::haxe.lang.Runtime.toBool(value);
                        return value;
                    }

                    case 551968126:
                    {
                        this._actions = ((global::logic.Dictionary<global::haxe.lang.Function, global::haxe.lang.Function>) (value) );
                        return value;
                    }

                    default:
                    {
                        return base.__hx_setField(field, hash, value, handleProperties);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new Closure for a method hash, or the current value for a field hash. Field
        /// hashes match those in __hx_setField, and unlisted hashes go to the base class.
        /// </summary>
        public override object __hx_getField(string field, int hash, bool throwErrors, bool isCheck, bool handleProperties)
        {
            unchecked
            {
                switch (hash)
                {
                    case 1006016757:
                    {
                        return new global::haxe.lang.Closure(this, "PauseGameEndCheck", 1006016757);
                    }

                    case 191829405:
                    {
                        return new global::haxe.lang.Closure(this, "IsPlayerFinished", 191829405);
                    }

                    case 978366826:
                    {
                        return new global::haxe.lang.Closure(this, "PlayerTurnTimeLeftAsync", 978366826);
                    }

                    case 1634308429:
                    {
                        return new global::haxe.lang.Closure(this, "NeedToStartPlayerTimeoutAsync", 1634308429);
                    }

                    case 1335712960:
                    {
                        return new global::haxe.lang.Closure(this, "PlayerDisconnectedAsync", 1335712960);
                    }

                    case 1159022227:
                    {
                        return new global::haxe.lang.Closure(this, "EndRound", 1159022227);
                    }

                    case 1901736740:
                    {
                        return new global::haxe.lang.Closure(this, "NeedToEndRound", 1901736740);
                    }

                    case 901798273:
                    {
                        return new global::haxe.lang.Closure(this, "EndRoundPreparationsFinished", 901798273);
                    }

                    case 270920172:
                    {
                        return new global::haxe.lang.Closure(this, "RoundEnded", 270920172);
                    }

                    case 1056853825:
                    {
                        return new global::haxe.lang.Closure(this, "CheckGameEnd", 1056853825);
                    }

                    case 1799575634:
                    {
                        return new global::haxe.lang.Closure(this, "NeedToCheckGameEnd", 1799575634);
                    }

                    case 133895535:
                    {
                        return new global::haxe.lang.Closure(this, "CompleteAction", 133895535);
                    }

                    case 375473344:
                    {
                        return new global::haxe.lang.Closure(this, "NeedToCompleteAction", 375473344);
                    }

                    case 555951829:
                    {
                        return new global::haxe.lang.Closure(this, "ActionCompleted", 555951829);
                    }

                    case 759205415:
                    {
                        return new global::haxe.lang.Closure(this, "GetActions", 759205415);
                    }

                    case 637960440:
                    {
                        return new global::haxe.lang.Closure(this, "NeedToGetActions", 637960440);
                    }

                    case 1879857914:
                    {
                        return new global::haxe.lang.Closure(this, "SetCreateActionsAvailability", 1879857914);
                    }

                    case 1535697261:
                    {
                        return new global::haxe.lang.Closure(this, "Clear", 1535697261);
                    }

                    case 999946793:
                    {
                        return new global::haxe.lang.Closure(this, "Update", 999946793);
                    }

                    case 914128076:
                    {
                        return new global::haxe.lang.Closure(this, "StartNewGameAsync", 914128076);
                    }

                    case 138373866:
                    {
                        return this._model;
                    }

                    case 1470162806:
                    {
                        return this._isGameEndCheckPaused;
                    }

                    case 18151588:
                    {
                        return this._canEndRound;
                    }

                    case 59694546:
                    {
                        return this._canCheckGameEnd;
                    }

                    case 1215674639:
                    {
                        return this._roundEndedReason;
                    }

                    case 485199889:
                    {
                        return this._completedActions;
                    }

                    case 1905500524:
                    {
                        return this._canMakeOperationsWithActions;
                    }

                    case 1645098154:
                    {
                        return this._isStateMachineAvailable;
                    }

                    case 2122724747:
                    {
                        return this._isInitialized;
                    }

                    case 1064347148:
                    {
                        return this._gameId;
                    }

                    case 1364024464:
                    {
                        return this._canCreateActions;
                    }

                    case 551968126:
                    {
                        return this._actions;
                    }

                    default:
                    {
                        return base.__hx_getField(field, hash, throwErrors, isCheck, handleProperties);
                    }
                }
            }
        }

        /// <summary>
        /// Calls a method chosen by its hash, converting the entries of dynargs to the parameter
        /// types. Void methods break out of the switch and return null, and the others return their
        /// result.
        /// </summary>
        public override object __hx_invokeField(string field, int hash, global::haxe.root.Array dynargs)
        {
            unchecked
            {
                switch (hash)
                {
                    case 1006016757:
                    {
                        this.PauseGameEndCheck();
                        break;
                    }

                    case 191829405:
                    {
                        return this.IsPlayerFinished(global::haxe.lang.Runtime.toString(dynargs[0]));
                    }

                    case 978366826:
                    {
                        return this.PlayerTurnTimeLeftAsync(global::haxe.lang.Runtime.toString(dynargs[0]), global::haxe.lang.Runtime.toBool(dynargs[1]), global::haxe.lang.Null<object>.ofDynamic<bool>(dynargs[2]));
                    }

                    case 1634308429:
                    {
                        return this.NeedToStartPlayerTimeoutAsync(global::haxe.lang.Runtime.toString(dynargs[0]));
                    }

                    case 1335712960:
                    {
                        return this.PlayerDisconnectedAsync(global::haxe.lang.Runtime.toString(dynargs[0]), global::haxe.lang.Runtime.toBool(dynargs[1]));
                    }

                    case 1159022227:
                    {
                        this.EndRound();
                        break;
                    }

                    case 1901736740:
                    {
                        return this.NeedToEndRound();
                    }

                    case 901798273:
                    {
                        this.EndRoundPreparationsFinished();
                        break;
                    }

                    case 270920172:
                    {
                        this.RoundEnded(global::haxe.lang.Runtime.toString(dynargs[0]));
                        break;
                    }

                    case 1056853825:
                    {
                        this.CheckGameEnd();
                        break;
                    }

                    case 1799575634:
                    {
                        return this.NeedToCheckGameEnd();
                    }

                    case 133895535:
                    {
                        this.CompleteAction();
                        break;
                    }

                    case 375473344:
                    {
                        return this.NeedToCompleteAction();
                    }

                    case 555951829:
                    {
                        this.ActionCompleted(((global::model.ActionDescription) (dynargs[0]) ));
                        break;
                    }

                    case 759205415:
                    {
                        this.GetActions();
                        break;
                    }

                    case 637960440:
                    {
                        return this.NeedToGetActions();
                    }

                    case 1879857914:
                    {
                        this.SetCreateActionsAvailability(global::haxe.lang.Runtime.toBool(dynargs[0]));
                        break;
                    }

                    case 1535697261:
                    {
                        this.Clear();
                        break;
                    }

                    case 999946793:
                    {
                        this.Update();
                        break;
                    }

                    case 914128076:
                    {
                        return this.StartNewGameAsync(((global::logic.List<global::model.Player>) (dynargs[0]) ), global::haxe.lang.Runtime.toString(dynargs[1]));
                    }

                    default:
                    {
                        return base.__hx_invokeField(field, hash, dynargs);
                    }
                }

                return default(object);
            }
        }

        /// <summary>
        /// Adds the twelve field names in declaration order, before the base class adds its own.
        /// </summary>
        public override void __hx_getFields(global::haxe.root.Array<object> baseArr)
        {
            baseArr.push("_model");
            baseArr.push("_isGameEndCheckPaused");
            baseArr.push("_canEndRound");
            baseArr.push("_canCheckGameEnd");
            baseArr.push("_roundEndedReason");
            baseArr.push("_completedActions");
            baseArr.push("_canMakeOperationsWithActions");
            baseArr.push("_isStateMachineAvailable");
            baseArr.push("_isInitialized");
            baseArr.push("_gameId");
            baseArr.push("_canCreateActions");
            baseArr.push("_actions");
            base.__hx_getFields(baseArr);
        }
    }
}
