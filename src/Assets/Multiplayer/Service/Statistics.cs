/*
 * Holds a player's game totals, fixed at construction, and formats them as one line of text.
 */
namespace Assets.Multiplayer.Service
{
    public class Statistics
    {
        public Statistics(int games, int wins, int loses, long moneyWin)
        {
            Games = games;
            Wins = wins;
            Loses = loses;
            MoneyWin = moneyWin;
        }

        public int Games { get; private set; }
        public int Wins { get; private set; }
        public int Loses { get; private set; }
        public long MoneyWin { get; private set; }

        public override string ToString()
        {
            // Example: (10, 6, 4, 500) gives "Games: 10, Wins: 6, Loses: 4, MoneyWin 500".
            return string.Format("Games: {0}, Wins: {1}, Loses: {2}, MoneyWin {3}", Games, Wins, Loses, MoneyWin);
        }
    }

}
