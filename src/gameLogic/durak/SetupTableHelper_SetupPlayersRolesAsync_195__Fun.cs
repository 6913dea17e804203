/*
 * Callback that gets the starting attacker and gives every player a role and a state. It builds
 * two maps keyed by player id and fills them first with defaults, then with the attacker and the
 * defender. It then sends two writes per player: a role through the model and a state through
 * _gthis._main. The deferred resolves only after Promise.all over all writes reaches the 227
 * callback; for 4 players that is 8 writes.
 */
namespace gameLogic.durak{
	public class SetupTableHelper_SetupPlayersRolesAsync_195__Fun : haxe.lang.Function{
		public SetupTableHelper_SetupPlayersRolesAsync_195__Fun(logic.List<model.Player> players, logic.Deferred<bool> deferred, SetupTableHelper _gthis) : base(1, 0){
			this.players = players;
			this.deferred = deferred;
			this._gthis = _gthis;
		}
		
		public logic.List<model.Player> players;
		
		public logic.Deferred<bool> deferred;
		
		public gameLogic.durak.SetupTableHelper _gthis;
		
		public override object __hx_invoke1_o(double __fn_float1, object __fn_dyn1){
			// The player with the lowest trump attacks first and the next player in the game
			// defends. Everyone else waits as Pending with Pass state.
			model.Player attacker = ((__fn_dyn1 == global::haxe.lang.Runtime.undefined) ? ( ((model.Player) ((object) (__fn_float1)) )) : (( (model.Player) (__fn_dyn1) )));
			logic.Dictionary<string, string> map = new logic.Dictionary<string, string>();
			logic.Dictionary<string, string> z_map = new logic.Dictionary<string, string>();
			logic.List<logic.Promise<bool>> arrayTasks = new logic.List<logic.Promise<bool>>();
			{
				logic.ListIterator<model.Player> _g = players.iterator();
				while (_g.hasNext()){
					model.Player player = _g.next();
					if (!player.IsEnded){
						map.Set(player.Id, model.RoleType.Pending);
						z_map.Set(player.Id, model.StateType.Pass);
					}
				}
			}
			// These entries come after the default loop so they override Pending and Pass; players
			// with IsEnded get no default entry.
			map.Set(attacker.Id, model.RoleType.Attacker);
			z_map.Set(attacker.Id, model.StateType.InGame);
			model.Player defender = this._gthis._main.GetFirstNextPlayerInGame(attacker, players);
			// With no next player in game, only the attacker is InGame.
			if (( defender != null )){
				map.Set(defender.Id, model.RoleType.Defender);
				z_map.Set(defender.Id, model.StateType.InGame);
			}
			{
				logic.ListIterator<model.Player> _g1 = players.iterator();
				while (_g1.hasNext()){
					model.Player player1 = _g1.next();
					arrayTasks.Add(this._gthis._model.SetPlayerRoleAsync(player1, map.Get(player1.Id), this._gthis._main.GameId));
					arrayTasks.Add(this._gthis._main.SetPlayerStateAsync(player1, z_map.Get(player1.Id), default(haxe.lang.Null<bool>)));
				}
			}
			logic.Promise<object>.all<bool>(arrayTasks).then<bool>(((haxe.lang.Function) (new gameLogic.durak.SetupTableHelper_SetupPlayersRolesAsync_227__Fun(deferred)) ));
			return default(object);
		}
		
	}
}
