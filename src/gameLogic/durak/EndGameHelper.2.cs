/*
 * Finishes a game by computing prizes and then statistics. After the bet value is read
 * asynchronously, the players are scanned for one who left. Prize calculation then starts for the
 * last two entries of FinishedPlayers. Only when all those promises resolve does the statistics
 * update run, and its completion resolves the returned promise with true.
 */
using System;
using logic;
using model;

namespace gameLogic.durak
{
    public class EndGameHelper
    {
        private DurakFacade _main;
        private Model _model;

        public EndGameHandlerDealer _endGameHandler;

        public EndGameHelper(DurakFacade main, Model model)
        {
            _main = main;
            _model = model;
            _endGameHandler = new EndGameHandlerDealer(main, model);
        }

        public Promise<bool> SetGameEndedAsync()
        {
            var deferred = new Deferred<bool>();

            var players = _main.Players;
            // Stays "Deuce" unless a player leaves; compared below to set the deuce flag passed to
            // prize calculation.
            var reason = "Deuce";

            _model.GetGameDataAsync("Bet", _main.GameId).then<object>(bet =>
            {
                var isPlayerLeaved = false;

                // The first player found in Leave state sets the flag and names the reason; the
                // loop stops there, so later leavers are not reported.
                for (var iterator = players.iterator(); iterator.hasNext();)
                {
                    var player = iterator.next();
                    if (player.State == StateType.Leave)
                    {
                        isPlayerLeaved = true;
                        reason = player.Name + " leaved";
                        break;
                    }
                }

                var promises = new List<Promise<bool>>();

                // Starts two from the end, so with five finished players indices 3 and 4 are
                // passed to prize calculation.
                var i = _main.FinishedPlayers.Count - 2;
                var length = _main.FinishedPlayers.Count;

                while (i < length)
                {
                    var winner = _main.FinishedPlayers.Get(i++);
                    var promise = _endGameHandler.CalculatePrize(winner, haxe.root.Std.parseInt(Convert.ToString(bet)).value, reason == "Deuce", _main.FinishedPlayers.Count, isPlayerLeaved, _model.IsNoPrizeCalculation);
                    promises.Add(promise);
                }

                Promise<object>.all<bool>(promises).then<object>(results =>
                {
                    _endGameHandler.ImproveStatisticsAsync(_main.FinishedPlayers, _model.IsNoPrizeCalculation).then<object>(improved =>
                    {
                        deferred.resolve(true);
                        return null;
                    });
                    return null;
                });

                return null;
            });

            return deferred.promise();
        }
    }
}
