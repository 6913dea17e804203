namespace model {
    public class Model_Callback_115__Fun : global::haxe.lang.Function {
        
        public Model_Callback_115__Fun(global::logic.Deferred<bool> deferred) : 
                base(1, 0) {
            this.deferred = deferred;
        }
        
        
        /// <summary>
        /// Deferred that the caller of this operation waits on; resolving it is what completes the
        /// operation.
        /// </summary>
        public  global::logic.Deferred<bool> deferred;
        
        /// <summary>
        /// The single argument arrives either boxed in __fn_dyn1 or, when __fn_dyn1 is
        /// Runtime.undefined, as the double __fn_float1. Every callback in this document picks its
        /// value the same way before casting it. Here the value is cast to Array&lt;object&gt;, and
        /// a value that is not an Array makes the cast throw before the deferred is resolved.
        /// </summary>
        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
            global::haxe.root.Array<object> gameStateData = ((global::haxe.root.Array<object>) (((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? (global::haxe.root.Array<object>.__hx_cast<object>(((global::haxe.root.Array) ((object) (__fn_float1) )))) : (global::haxe.root.Array<object>.__hx_cast<object>(((global::haxe.root.Array) (__fn_dyn1)))))) );
            this.deferred.resolve(true);
            return true;
        }
        
    }
}


namespace model {
    /// <summary>
    /// Last step of the game setup chain. Once the TableSetupFinished notification settles, it
    /// resolves the setup deferred with true and then moves the model to GameState.GetAction.
    /// </summary>
    public class Model_SetupGameAsync_163__Fun : global::haxe.lang.Function {
        
        public Model_SetupGameAsync_163__Fun(global::logic.Deferred<bool> deferred, global::model.Model _gthis) : 
                base(1, 0) {
            this.deferred = deferred;
            this._gthis = _gthis;
        }
        
        
        public  global::logic.Deferred<bool> deferred;
        
        /// <summary>
        /// Model the chain works on; its State is written here.
        /// </summary>
        public  global::model.Model _gthis;
        
        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
            // hasErrors is read from the previous result but does not change the path, because the
            // deferred is resolved with true regardless.
            bool hasErrors = global::haxe.lang.Runtime.toBool(((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ((object) (__fn_float1) ) : __fn_dyn1));
            this.deferred.resolve(true);
            // This runs after resolve, so switching the state is the final act of setup.
            this._gthis.State = global::model.GameState.GetAction;
            return true;
        }
        
    }
}


namespace model {
    /// <summary>
    /// Fourth step of setup. It receives the prepared GameDataState, clears the model's
    /// _isCallbackSilence flag and announces TableSetupFinished.
    /// </summary>
    public class Model_SetupGameAsync_159__Fun : global::haxe.lang.Function {
        
        public Model_SetupGameAsync_159__Fun(global::logic.Deferred<bool> deferred, global::model.Model _gthis) : 
                base(1, 0) {
            this.deferred = deferred;
            this._gthis = _gthis;
        }
        
        
        public  global::logic.Deferred<bool> deferred;
        
        public  global::model.Model _gthis;
        
        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
            global::model.GameDataState gameDataState = ((global::model.GameDataState) (((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ((object) (__fn_float1) ) : __fn_dyn1)) );
            // The flag is cleared before Callback is invoked, so the TableSetupFinished
            // notification is made with the flag already false.
            this._gthis._isCallbackSilence = false;
            // The event args carry the game data state, with false and 0L as the other two
            // arguments. When the notification's promise settles, Model_SetupGameAsync_163__Fun
            // finishes setup with the same deferred and model.
            this._gthis.Callback(global::model.CallbackType.TableSetupFinished, new global::gameLogic.eventArgs.TableSetupFinishedEventArgs(gameDataState, false, 0L)).then<bool>(new global::model.Model_SetupGameAsync_163__Fun(this.deferred, this._gthis));
            return true;
        }
        
    }
}


namespace model {
    /// <summary>
    /// Third step of setup. Once the first deal has been set up, it asks the model to prepare game
    /// state data with an empty list of strings and hands the result to
    /// Model_SetupGameAsync_159__Fun.
    /// </summary>
    public class Model_SetupGameAsync_157__Fun : global::haxe.lang.Function {
        
        public Model_SetupGameAsync_157__Fun(global::logic.Deferred<bool> deferred, global::model.Model _gthis) : 
                base(1, 0) {
            this.deferred = deferred;
            this._gthis = _gthis;
        }
        
        
        public  global::logic.Deferred<bool> deferred;
        
        public  global::model.Model _gthis;
        
        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
            // dealHasErrors is returned as this function's result, but it does not stop the chain:
            // the prepare step runs for true and false alike.
            bool dealHasErrors = global::haxe.lang.Runtime.toBool(((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ((object) (__fn_float1) ) : __fn_dyn1));
            // A new empty list is built on each call, so no list is shared between setups.
            this._gthis.PrepareGameStateDataAsync(new global::logic.List<string>()).then<bool>(new global::model.Model_SetupGameAsync_159__Fun(this.deferred, this._gthis));
            return dealHasErrors;
        }
        
    }
}


namespace model {
    /// <summary>
    /// Second step of setup. After the game's InitAsync settles, it starts the first deal with the
    /// model's _manualSetup flag and lastFoolId, both carried from the start of setup.
    /// </summary>
    public class Model_SetupGameAsync_155__Fun : global::haxe.lang.Function {
        
        public Model_SetupGameAsync_155__Fun(string lastFoolId, global::logic.Deferred<bool> deferred, global::model.Model _gthis) : 
                base(1, 0) {
            this.lastFoolId = lastFoolId;
            this.deferred = deferred;
            this._gthis = _gthis;
        }
        
        
        /// <summary>
        /// Id handed to SetupFirstDealAsync; this class only carries it and does not read it
        /// otherwise.
        /// </summary>
        public  string lastFoolId;
        
        public  global::logic.Deferred<bool> deferred;
        
        public  global::model.Model _gthis;
        
        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
            bool initHasErrors = global::haxe.lang.Runtime.toBool(((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ((object) (__fn_float1) ) : __fn_dyn1));
            // The chain continues with the same deferred, so one deferred stands for the whole
            // setup, from load to GetAction.
            this._gthis._game.SetupFirstDealAsync(this._gthis._manualSetup, this.lastFoolId).then<bool>(new global::model.Model_SetupGameAsync_157__Fun(this.deferred, this._gthis));
            return initHasErrors;
        }
        
    }
}


namespace model {
    /// <summary>
    /// First step after game info has loaded: it starts _game.InitAsync with _manualSetup and
    /// carries lastFoolId forward. The setup steps run in this order, each waiting for the previous
    /// promise: InitAsync, SetupFirstDealAsync, PrepareGameStateDataAsync, the TableSetupFinished
    /// callback, and finally resolve plus the state change.
    /// </summary>
    public class Model_SetupGameAsync_153__Fun : global::haxe.lang.Function {
        
        public Model_SetupGameAsync_153__Fun(string lastFoolId, global::logic.Deferred<bool> deferred, global::model.Model _gthis) : 
                base(1, 0) {
            this.lastFoolId = lastFoolId;
            this.deferred = deferred;
            this._gthis = _gthis;
        }
        
        
        public  string lastFoolId;
        
        public  global::logic.Deferred<bool> deferred;
        
        public  global::model.Model _gthis;
        
        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
            // isSuccessLoadGameInfo is returned, but InitAsync is started whatever its value.
            bool isSuccessLoadGameInfo = global::haxe.lang.Runtime.toBool(((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ((object) (__fn_float1) ) : __fn_dyn1));
            this._gthis._game.InitAsync(this._gthis._manualSetup).then<bool>(new global::model.Model_SetupGameAsync_155__Fun(this.lastFoolId, this.deferred, this._gthis));
            return isSuccessLoadGameInfo;
        }
        
    }
}


namespace model {
    /// <summary>
    /// Mapping applied to each base zone promise. It casts the resolved value to Zone and returns
    /// that same zone.
    /// </summary>
    public class Model_LoadGameDataAsync_199__Fun : global::haxe.lang.Function {
        
        public Model_LoadGameDataAsync_199__Fun() : 
                base(1, 0) {
        }
        
        
        /// <summary>
        /// One shared instance, created on first use by the ?? in Model_LoadGameDataAsync_191__Fun
        /// and reused afterwards. The class has no instance fields, so every use behaves the same.
        /// </summary>
        public static global::model.Model_LoadGameDataAsync_199__Fun __hx_current;
        
        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
            global::model.Zone zone1 = ((global::model.Zone) (((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ((object) (__fn_float1) ) : __fn_dyn1)) );
            new global::logic.List<global::model.Zone>().Add(zone1);
            return zone1;
        }
        
    }
}


namespace model {
    /// <summary>
    /// Same mapping as Model_LoadGameDataAsync_199__Fun, used for the per-player zone promises and
    /// kept in its own shared __hx_current.
    /// </summary>
    public class Model_LoadGameDataAsync_217__Fun : global::haxe.lang.Function {
        
        public Model_LoadGameDataAsync_217__Fun() : 
                base(1, 0) {
        }
        
        
        public static global::model.Model_LoadGameDataAsync_217__Fun __hx_current;
        
        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
            global::model.Zone zone = ((global::model.Zone) (((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ((object) (__fn_float1) ) : __fn_dyn1)) );
            new global::logic.List<global::model.Zone>().Add(zone);
            return zone;
        }
        
    }
}


namespace model {
    /// <summary>
    /// Last step of loading game data. It runs once every zone promise has resolved and resolves
    /// the load deferred with true; the array of zones it receives is cast but not read.
    /// </summary>
    public class Model_LoadGameDataAsync_232__Fun : global::haxe.lang.Function {
        
        public Model_LoadGameDataAsync_232__Fun(global::logic.Deferred<bool> deferred) : 
                base(1, 0) {
            this.deferred = deferred;
        }
        
        
        public  global::logic.Deferred<bool> deferred;
        
        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
            global::haxe.root.Array<object> initData = ((global::haxe.root.Array<object>) (((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? (global::haxe.root.Array<object>.__hx_cast<object>(((global::haxe.root.Array) ((object) (__fn_float1) )))) : (global::haxe.root.Array<object>.__hx_cast<object>(((global::haxe.root.Array) (__fn_dyn1)))))) );
            this.deferred.resolve(true);
            return true;
        }
        
    }
}


namespace model {
    /// <summary>
    /// Creates all zones for a game once its player list is loaded: one zone per base zone
    /// description, then one per player for each player zone description. It resolves the deferred
    /// when every zone creation has resolved.
    /// </summary>
    public class Model_LoadGameDataAsync_191__Fun : global::haxe.lang.Function {
        
        public Model_LoadGameDataAsync_191__Fun(string gameId, global::logic.Deferred<bool> deferred, global::model.Model _gthis) : 
                base(1, 0) {
            this.gameId = gameId;
            this.deferred = deferred;
            this._gthis = _gthis;
        }
        
        
        /// <summary>
        /// Game id passed to every AddZoneAsync and UpdatePlayerAsync call below.
        /// </summary>
        public  string gameId;
        
        public  global::logic.Deferred<bool> deferred;
        
        public  global::model.Model _gthis;
        
        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
            // Players loaded for the game; an empty list means only base zones are created.
            global::logic.List<global::model.Player> players = ((global::logic.List<global::model.Player>) (((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ((object) (__fn_float1) ) : __fn_dyn1)) );
            // Collects one promise per zone, so the final step can wait for all of them together.
            global::logic.List<global::logic.Promise<global::model.Zone>> zonePromises = new global::logic.List<global::logic.Promise<global::model.Zone>>();
            // BaseZonesDescription maps a zone name to its ZoneParameters; that name is used
            // unchanged as the zone name.
            global::logic.DictionaryIterator<string, global::gameLogic.durak.ZoneParameters> baseKeys = this._gthis._game.BaseZonesDescription.iterator();
            while (baseKeys.hasNext()) {
                string baseZoneName = baseKeys.next();
                global::gameLogic.durak.ZoneParameters zoneParameters = this._gthis._game.BaseZonesDescription.Get(baseZoneName);
                // Each zone is created with the element type and visibility taken from its
                // description.
                zonePromises.Add(this._gthis.AddZoneAsync(baseZoneName, zoneParameters.ElementType, zoneParameters.ElementsVisibility, gameId).then<global::model.Zone>(global::model.Model_LoadGameDataAsync_199__Fun.__hx_current = (global::model.Model_LoadGameDataAsync_199__Fun.__hx_current) ?? (new global::model.Model_LoadGameDataAsync_199__Fun())));
            }
            
            global::logic.ListIterator<global::model.Player> playerIterator = players.iterator();
            while (playerIterator.hasNext()) {
                global::model.Player player = playerIterator.next();
                global::logic.DictionaryIterator<string, global::gameLogic.durak.ZoneParameters> playerKeys = this._gthis._game.PlayerZonesDescription.iterator();
                while (playerKeys.hasNext()) {
                    string playerZoneName = playerKeys.next();
                    global::gameLogic.durak.ZoneParameters zoneParameters1 = this._gthis._game.PlayerZonesDescription.Get(playerZoneName);
                    // Player zone names are the player Id followed directly by the description
                    // name, with no separator. For example, player Id "p1" and zone "Hand" give
                    // "p1Hand".
                    string creatingPlayerZoneName = global::haxe.lang.Runtime.concat(player.Id, playerZoneName);
                    zonePromises.Add(this._gthis.AddZoneAsync(creatingPlayerZoneName, zoneParameters1.ElementType, zoneParameters1.ElementsVisibility, gameId).then<global::model.Zone>(global::model.Model_LoadGameDataAsync_217__Fun.__hx_current = (global::model.Model_LoadGameDataAsync_217__Fun.__hx_current) ?? (new global::model.Model_LoadGameDataAsync_217__Fun())));
                    // player.Zones maps the description name to the concrete zone name, for
                    // example "Hand" to "p1Hand". Later lookups by description name therefore find
                    // this player's own zone.
                    player.Zones.Set(playerZoneName, creatingPlayerZoneName);
                    // The player is saved after each zone mapping, so with two player zones each
                    // player is written twice. These promises are not added to zonePromises, so
                    // the final resolve does not wait for them.
                    this._gthis._dataAccessLayer.UpdatePlayerAsync(((global::model.Player) (player) ), gameId);
                }
                
            }
            
            // For example, three base zones and two players with two player zones each give 3 + 2
            // × 2 = 7 promises; Model_LoadGameDataAsync_232__Fun runs when all seven have
            // resolved.
            global::logic.Promise<object>.all<global::model.Zone>(zonePromises).then<bool>(new global::model.Model_LoadGameDataAsync_232__Fun(this.deferred));
            return true;
        }
        
    }
}


namespace model {
    /// <summary>
    /// Finishes adding a zone. When the preceding step settles, it resolves the deferred with the
    /// zone object it was given, not with the boolean it receives.
    /// </summary>
    public class Model_AddZoneAsync_255__Fun : global::haxe.lang.Function {
        
        public Model_AddZoneAsync_255__Fun(global::model.Zone zone, global::logic.Deferred<global::model.Zone> deferred) : 
                base(1, 0) {
            this.zone = zone;
            this.deferred = deferred;
        }
        
        
        public  global::model.Zone zone;
        
        public  global::logic.Deferred<global::model.Zone> deferred;
        
        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
            // The boolean is read but not checked; the zone is delivered either way.
            bool a = global::haxe.lang.Runtime.toBool(((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ((object) (__fn_float1) ) : __fn_dyn1));
            this.deferred.resolve(this.zone);
            return true;
        }
        
    }
}


namespace model {
    /// <summary>
    /// Final step of a role change: it resolves the deferred with true once the role change
    /// notification has settled.
    /// </summary>
    public class Model_SetPlayerRoleAsync_293__Fun : global::haxe.lang.Function {
        
        public Model_SetPlayerRoleAsync_293__Fun(global::logic.Deferred<bool> deferred) : 
                base(1, 0) {
            this.deferred = deferred;
        }
        
        
        public  global::logic.Deferred<bool> deferred;
        
        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
            bool a = global::haxe.lang.Runtime.toBool(((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ((object) (__fn_float1) ) : __fn_dyn1));
            this.deferred.resolve(true);
            return default(object);
        }
        
    }
}


namespace model {
    /// <summary>
    /// Decides whether to announce a role change. When the preceding step reports true, it raises a
    /// per-player PlayerRoleChanged notification before resolving; otherwise it resolves at once.
    /// </summary>
    public class Model_SetPlayerRoleAsync_289__Fun : global::haxe.lang.Function {
        
        public Model_SetPlayerRoleAsync_289__Fun(global::model.Player player, global::logic.Deferred<bool> deferred, global::model.Model _gthis) : 
                base(1, 0) {
            this.player = player;
            this.deferred = deferred;
            this._gthis = _gthis;
        }
        
        
        /// <summary>
        /// Player whose role changed; its Id forms the notification name, and the player itself is
        /// passed in the event args.
        /// </summary>
        public  global::model.Player player;
        
        public  global::logic.Deferred<bool> deferred;
        
        public  global::model.Model _gthis;
        
        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
            bool a = global::haxe.lang.Runtime.toBool(((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ((object) (__fn_float1) ) : __fn_dyn1));
            if (a) {
                // The callback type is the PlayerRoleChanged name with the player Id appended, so
                // each player gets its own notification name; Id "p1" appends "p1".
                this._gthis.Callback(global::haxe.lang.Runtime.concat(global::model.CallbackType.PlayerRoleChanged, this.player.Id), new global::gameLogic.eventArgs.PlayerRoleChangedEventArgs(((global::model.Player) (this.player) ))).then<object>(new global::model.Model_SetPlayerRoleAsync_293__Fun(this.deferred));
            }
             else {
                // A false result skips the notification, yet the deferred still resolves with
                // true, so the caller cannot tell from the value whether the role event was
                // raised.
                this.deferred.resolve(true);
            }
            
            return default(object);
        }
        
    }
}


namespace model {
    /// <summary>
    /// Last step of adding a subzone: after the parent zone has been saved, it resolves the
    /// deferred with the subzone itself.
    /// </summary>
    public class Model_AddSubzoneAsync_429__Fun : global::haxe.lang.Function {
        
        public Model_AddSubzoneAsync_429__Fun(global::model.Zone subzone, global::logic.Deferred<global::model.Zone> deferred) : 
                base(1, 0) {
            this.subzone = subzone;
            this.deferred = deferred;
        }
        
        
        public  global::model.Zone subzone;
        
        public  global::logic.Deferred<global::model.Zone> deferred;
        
        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
            bool a = global::haxe.lang.Runtime.toBool(((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ((object) (__fn_float1) ) : __fn_dyn1));
            this.deferred.resolve(this.subzone);
            return default(object);
        }
        
    }
}


namespace model {
    /// <summary>
    /// Third step of adding a subzone. After the SubzonesChanged notification settles, it saves the
    /// parent zone under gameId; the parent's Subzones list already contains the new subzone.
    /// </summary>
    public class Model_AddSubzoneAsync_427__Fun : global::haxe.lang.Function {
        
        public Model_AddSubzoneAsync_427__Fun(global::model.Zone zoneTo, global::model.Zone subzone, string gameId, global::logic.Deferred<global::model.Zone> deferred, global::model.Model _gthis) : 
                base(1, 0) {
            this.zoneTo = zoneTo;
            this.subzone = subzone;
            this.gameId = gameId;
            this.deferred = deferred;
            this._gthis = _gthis;
        }
        
        
        public  global::model.Zone zoneTo;
        
        /// <summary>
        /// Kept only to pass on to the final step, which resolves with it.
        /// </summary>
        public  global::model.Zone subzone;
        
        public  string gameId;
        
        public  global::logic.Deferred<global::model.Zone> deferred;
        
        public  global::model.Model _gthis;
        
        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
            bool a = global::haxe.lang.Runtime.toBool(((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ((object) (__fn_float1) ) : __fn_dyn1));
            this._gthis._dataAccessLayer.UpdateZoneAsync(((global::model.Zone) (this.zoneTo) ), this.gameId).then<object>(new global::model.Model_AddSubzoneAsync_429__Fun(this.subzone, this.deferred));
            return default(object);
        }
        
    }
}


namespace model {
    /// <summary>
    /// Second step of adding a subzone. It receives the created subzone, attaches it to the target
    /// zone in memory, announces the change and then moves on to saving. The order is: memory
    /// change, notification, save, resolve.
    /// </summary>
    public class Model_AddSubzoneAsync_419__Fun : global::haxe.lang.Function {
        
        public Model_AddSubzoneAsync_419__Fun(global::model.Zone zoneTo, string gameId, global::logic.Deferred<global::model.Zone> deferred, global::model.Model _gthis) : 
                base(1, 0) {
            this.zoneTo = zoneTo;
            this.gameId = gameId;
            this.deferred = deferred;
            this._gthis = _gthis;
        }
        
        
        public  global::model.Zone zoneTo;
        
        public  string gameId;
        
        public  global::logic.Deferred<global::model.Zone> deferred;
        
        public  global::model.Model _gthis;
        
        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
            global::model.Zone subzone = ((global::model.Zone) (((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ((object) (__fn_float1) ) : __fn_dyn1)) );
            // The subzone is added before the notification, so any handler that reads
            // zoneTo.Subzones already sees it.
            this.zoneTo.Subzones.Add(subzone);
            global::logic.List<global::model.Zone> subzonesAdded = new global::logic.List<global::model.Zone>();
            subzonesAdded.Add(subzone);
            // The event args list the one added subzone, null for the removed list, and the name
            // of the zone that changed.
            this._gthis.Callback(global::model.CallbackType.SubzonesChanged, new global::gameLogic.eventArgs.SubzonesChangedEventArgs(((global::logic.List<global::model.Zone>) (subzonesAdded) ), default(global::logic.List<global::model.Zone>), this.zoneTo.Name)).then<object>(new global::model.Model_AddSubzoneAsync_427__Fun(this.zoneTo, subzone, this.gameId, this.deferred, this._gthis));
            return default(object);
        }
        
    }
}


namespace model {
    /// <summary>
    /// Final step of clearing subzones: it resolves with true after the emptied zone has been
    /// saved.
    /// </summary>
    public class Model_ClearZoneSubzones_459__Fun : global::haxe.lang.Function {
        
        public Model_ClearZoneSubzones_459__Fun(global::logic.Deferred<bool> deferred) : 
                base(1, 0) {
            this.deferred = deferred;
        }
        
        
        public  global::logic.Deferred<bool> deferred;
        
        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
            bool a = global::haxe.lang.Runtime.toBool(((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ((object) (__fn_float1) ) : __fn_dyn1));
            this.deferred.resolve(true);
            return default(object);
        }
        
    }
}


namespace model {
    /// <summary>
    /// Second step of clearing subzones. After the deletes of the subzone records, it empties the
    /// zone's Subzones list in memory and saves the zone.
    /// </summary>
    public class Model_ClearZoneSubzones_455__Fun : global::haxe.lang.Function {
        
        public Model_ClearZoneSubzones_455__Fun(global::model.Zone zone, string gameId, global::logic.Deferred<bool> deferred, global::model.Model _gthis) : 
                base(1, 0) {
            this.zone = zone;
            this.gameId = gameId;
            this.deferred = deferred;
            this._gthis = _gthis;
        }
        
        
        public  global::model.Zone zone;
        
        public  string gameId;
        
        public  global::logic.Deferred<bool> deferred;
        
        public  global::model.Model _gthis;
        
        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
            // The array of delete results is cast but not checked, so a false result does not stop
            // the clear.
            global::haxe.root.Array<bool> results = ((global::haxe.root.Array<bool>) (((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) ((object) (__fn_float1) )))) : (global::haxe.root.Array<object>.__hx_cast<bool>(((global::haxe.root.Array) (__fn_dyn1)))))) );
            // Clearing happens only here, after the deletes, because
            // Model_ClearZoneSubzones_448__Fun builds its deletes by iterating this same list;
            // clearing earlier would leave nothing to delete.
            this.zone.Subzones.Clear();
            this._gthis._dataAccessLayer.UpdateZoneAsync(((global::model.Zone) (this.zone) ), this.gameId).then<object>(new global::model.Model_ClearZoneSubzones_459__Fun(this.deferred));
            return default(object);
        }
        
    }
}


namespace model {
    /// <summary>
    /// First step of clearing subzones. It starts one delete per subzone of the zone, by subzone
    /// name and game id, and waits for all of them with Promise.all.
    /// </summary>
    public class Model_ClearZoneSubzones_448__Fun : global::haxe.lang.Function {
        
        public Model_ClearZoneSubzones_448__Fun(global::model.Zone zone, string gameId, global::logic.Deferred<bool> deferred, global::model.Model _gthis) : 
                base(1, 0) {
            this.zone = zone;
            this.gameId = gameId;
            this.deferred = deferred;
            this._gthis = _gthis;
        }
        
        
        public  global::model.Zone zone;
        
        public  string gameId;
        
        public  global::logic.Deferred<bool> deferred;
        
        public  global::model.Model _gthis;
        
        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
            // The incoming boolean is not checked; the deletes start either way.
            bool a = global::haxe.lang.Runtime.toBool(((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ((object) (__fn_float1) ) : __fn_dyn1));
            global::logic.List<global::logic.Promise<bool>> promises = new global::logic.List<global::logic.Promise<bool>>();
            global::logic.ListIterator<global::model.Zone> subzones = this.zone.Subzones.iterator();
            while (subzones.hasNext()) {
                global::model.Zone subzone = subzones.next();
                // With three subzones, three delete promises end up in the list passed to
                // Promise.all.
                promises.Add(this._gthis._dataAccessLayer.DeleteZoneAsync(subzone.Name, this.gameId));
            }
            
            // The same zone, game id, deferred and model are passed on, so the next step clears
            // and saves this zone.
            global::logic.Promise<object>.all<bool>(promises).then<object>(new global::model.Model_ClearZoneSubzones_455__Fun(this.zone, this.gameId, this.deferred, this._gthis));
            return default(object);
        }
        
    }
}


namespace model {
    /// <summary>
    /// Final step of completing an action: it resolves the deferred with the result captured before
    /// the ActionCompleted notification.
    /// </summary>
    public class Model_CompleteActionAsync_489__Fun : global::haxe.lang.Function {
        
        public Model_CompleteActionAsync_489__Fun(bool isCompleted, global::logic.Deferred<bool> deferred) : 
                base(1, 0) {
            this.isCompleted = isCompleted;
            this.deferred = deferred;
        }
        
        
        /// <summary>
        /// Always true here, because Model_CompleteActionAsync_486__Fun builds this object only in
        /// its true branch.
        /// </summary>
        public  bool isCompleted;
        
        public  global::logic.Deferred<bool> deferred;
        
        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
            bool a = global::haxe.lang.Runtime.toBool(((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ((object) (__fn_float1) ) : __fn_dyn1));
            this.deferred.resolve(this.isCompleted);
            return default(object);
        }
        
    }
}


namespace model {
    /// <summary>
    /// Decides the action result. True raises ActionCompleted with empty event args and resolves
    /// true after that settles; false resolves false at once, with no notification.
    /// </summary>
    public class Model_CompleteActionAsync_486__Fun : global::haxe.lang.Function {
        
        public Model_CompleteActionAsync_486__Fun(global::logic.Deferred<bool> deferred, global::model.Model _gthis) : 
                base(1, 0) {
            this.deferred = deferred;
            this._gthis = _gthis;
        }
        
        
        public  global::logic.Deferred<bool> deferred;
        
        public  global::model.Model _gthis;
        
        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
            bool a = global::haxe.lang.Runtime.toBool(((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ((object) (__fn_float1) ) : __fn_dyn1));
            if (a) {
                this._gthis.Callback(global::model.CallbackType.ActionCompleted, global::logic.EventArgs.Empty).then<object>(new global::model.Model_CompleteActionAsync_489__Fun(a, this.deferred));
            }
             else {
                // Here the result is passed through, so the caller sees false when the action was
                // not completed.
                this.deferred.resolve(a);
            }
            
            return default(object);
        }
        
    }
}


namespace model {
    /// <summary>
    /// Final step of ending a round: it resolves with true after the RoundEndingFinished
    /// notification settles.
    /// </summary>
    public class Model_EndRoundAsync_556__Fun : global::haxe.lang.Function {
        
        public Model_EndRoundAsync_556__Fun(global::logic.Deferred<bool> deferred) : 
                base(1, 0) {
            this.deferred = deferred;
        }
        
        
        public  global::logic.Deferred<bool> deferred;
        
        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
            bool a = global::haxe.lang.Runtime.toBool(((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ((object) (__fn_float1) ) : __fn_dyn1));
            this.deferred.resolve(true);
            return default(object);
        }
        
    }
}


namespace model {
    /// <summary>
    /// Announces the end of a round with empty event args, whatever the preceding result, and then
    /// hands off to Model_EndRoundAsync_556__Fun.
    /// </summary>
    public class Model_EndRoundAsync_554__Fun : global::haxe.lang.Function {
        
        public Model_EndRoundAsync_554__Fun(global::logic.Deferred<bool> deferred, global::model.Model _gthis) : 
                base(1, 0) {
            this.deferred = deferred;
            this._gthis = _gthis;
        }
        
        
        public  global::logic.Deferred<bool> deferred;
        
        public  global::model.Model _gthis;
        
        public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1) {
            // hasErrors is read but not used; the notification is raised for true and false alike.
            bool hasErrors = global::haxe.lang.Runtime.toBool(((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ((object) (__fn_float1) ) : __fn_dyn1));
            this._gthis.Callback(global::model.CallbackType.RoundEndingFinished, global::logic.EventArgs.Empty).then<object>(new global::model.Model_EndRoundAsync_556__Fun(this.deferred));
            return default(object);
        }
        
    }
}


namespace model {
    /// <summary>
    /// Структура для хранения информации для перемещения карта (Element)
    /// </summary>
    public sealed class MoveCardInfo : global::haxe.lang.HxObject {
        
        /// <summary>
        /// Constructor that takes an EmptyObject and sets nothing, leaving every field at its
        /// default.
        /// </summary>
        public MoveCardInfo(global::haxe.lang.EmptyObject empty) {
        }
        
        
        /// <summary>
        /// Parameterless constructor. It delegates to the static initializer, which is empty, so
        /// here too every field starts at its default.
        /// </summary>
        public MoveCardInfo() {
            global::model.MoveCardInfo.__hx_ctor_model_MoveCardInfo(this);
        }
        
        
        public static void __hx_ctor_model_MoveCardInfo(global::model.MoveCardInfo __hx_this) {
        }
        
        
        public string GameId;
        
        public global::model.Element Element;
        
        /// <summary>
        /// Target and source zones of the move.
        /// </summary>
        public global::model.Zone ZoneTo;
        
        public global::model.Zone ZoneFrom;
        
        public string Author;
        
        public string ElementPosition;
        
        /// <summary>
        /// The only numeric field, so it alone also has the float-typed get and set paths below.
        /// </summary>
        public int ElementIndex;
        
        /// <summary>
        /// Function object carried along with the move data; nothing in this class invokes it.
        /// </summary>
        public global::haxe.lang.Function Callback;
        
        /// <summary>
        /// Deferred carried with the move data; nothing in this class resolves it.
        /// </summary>
        public global::logic.Deferred<bool> Deferred;
        
        /// <summary>
        /// Float-typed setter. Only ElementIndex is handled here: the double is cast to int, which
        /// drops the fraction toward zero, so 2.9 becomes 2 and -2.9 becomes -2. Any other hash
        /// goes to the base class.
        /// </summary>
        public override double __hx_setField_f(string @field, int hash, double value, bool handleProperties) {
            if (( hash == 1717616342 )) {
                this.ElementIndex = ((int) (value) );
                return value;
            }
             else {
                return base.__hx_setField_f(@field, hash, value, handleProperties);
            }
             
        }
        
        
        /// <summary>
        /// Sets a field by its name hash. Each case converts the value to the field's type and
        /// returns the value it was given. Reference fields use direct casts, so a value of the
        /// wrong type throws InvalidCastException. Strings go through Runtime.toString and
        /// ElementIndex through Runtime.toInt. Unknown hashes fall back to the base class.
        /// </summary>
        public override object __hx_setField(string @field, int hash, object value, bool handleProperties) {
            switch (hash) {
                case 1424931647:
                {
                    this.Deferred = ((global::logic.Deferred<bool>) (value) );
                    return value;
                }
                
                
                case 1488475621:
                {
                    this.Callback = ((global::haxe.lang.Function) (value) );
                    return value;
                }
                
                
                case 1717616342:
                {
                    this.ElementIndex = global::haxe.lang.Runtime.toInt(value);
                    return value;
                }
                
                
                case 2117349221:
                {
                    this.ElementPosition = global::haxe.lang.Runtime.toString(value);
                    return value;
                }
                
                
                case 672161451:
                {
                    this.Author = global::haxe.lang.Runtime.toString(value);
                    return value;
                }
                
                
                case 1960883670:
                {
                    this.ZoneFrom = ((global::model.Zone) (value) );
                    return value;
                }
                
                
                case 781927143:
                {
                    this.ZoneTo = ((global::model.Zone) (value) );
                    return value;
                }
                
                
                case 1403377308:
                {
                    this.Element = ((global::model.Element) (value) );
                    return value;
                }
                
                
                case 93194381:
                {
                    this.GameId = global::haxe.lang.Runtime.toString(value);
                    return value;
                }
                
                
                default:
                {
                    return base.__hx_setField(@field, hash, value, handleProperties);
                }
                
            }
            
        }
        
        
        /// <summary>
        /// Reads a field using the same hashes as __hx_setField, so a field written through one can
        /// be read back through the other. ElementIndex comes back boxed as an object on this path,
        /// and unknown hashes go to the base class with every flag passed unchanged.
        /// </summary>
        public override object __hx_getField(string @field, int hash, bool throwErrors, bool isCheck, bool handleProperties) {
            switch (hash) {
                case 1424931647:
                {
                    return this.Deferred;
                }
                
                
                case 1488475621:
                {
                    return this.Callback;
                }
                
                
                case 1717616342:
                {
                    return this.ElementIndex;
                }
                
                
                case 2117349221:
                {
                    return this.ElementPosition;
                }
                
                
                case 672161451:
                {
                    return this.Author;
                }
                
                
                case 1960883670:
                {
                    return this.ZoneFrom;
                }
                
                
                case 781927143:
                {
                    return this.ZoneTo;
                }
                
                
                case 1403377308:
                {
                    return this.Element;
                }
                
                
                case 93194381:
                {
                    return this.GameId;
                }
                
                
                default:
                {
                    return base.__hx_getField(@field, hash, throwErrors, isCheck, handleProperties);
                }
                
            }
            
        }
        
        
        /// <summary>
        /// Float path of the reader: ElementIndex is returned as a double, so 5 comes back as 5.0.
        /// </summary>
        public override double __hx_getField_f(string @field, int hash, bool throwErrors, bool handleProperties) {
            if (( hash == 1717616342 )) {
                return ((double) (this.ElementIndex) );
            }
            
            return base.__hx_getField_f(@field, hash, throwErrors, handleProperties);
        }
        
        
        /// <summary>
        /// Appends the nine field names of this class in reverse declaration order and then lets
        /// the base class add its own, so the base names follow these in the array.
        /// </summary>
        public override void __hx_getFields(global::haxe.root.Array<object> baseArr) {
            baseArr.push("Deferred");
            baseArr.push("Callback");
            baseArr.push("ElementIndex");
            baseArr.push("ElementPosition");
            baseArr.push("Author");
            baseArr.push("ZoneFrom");
            baseArr.push("ZoneTo");
            baseArr.push("Element");
            baseArr.push("GameId");
            {
                base.__hx_getFields(baseArr);
            }
            
        }
        
    }
}
