using System;
using model;

namespace Assets.DeckRules
{
    /// <summary>
    /// Card order of the durak rules: a trump outranks any other suit, otherwise the higher value
    /// ranks higher (2 lowest, ace highest). CompareCards gives -1 when the first card ranks higher,
    /// 1 when the second does and 0 for equal rank, as the rules' own comparison does.
    /// </summary>
    public class AscendingTrumpLeftSortingStrategy
    {
        private static readonly string[] Values = { "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A" };

        public int CompareCards(Element firstCard, Element secondCard, string trump)
        {
            string firstSuit = firstCard.Parameters.Get("Suit");
            string secondSuit = secondCard.Parameters.Get("Suit");
            bool isFirstTrump = !string.IsNullOrEmpty(trump) && firstSuit == trump;
            bool isSecondTrump = !string.IsNullOrEmpty(trump) && secondSuit == trump;

            if (isFirstTrump != isSecondTrump)
            {
                return isFirstTrump ? -1 : 1;
            }

            int firstValue = Array.IndexOf(Values, firstCard.Parameters.Get("Value"));
            int secondValue = Array.IndexOf(Values, secondCard.Parameters.Get("Value"));
            return firstValue == secondValue ? 0 : firstValue > secondValue ? -1 : 1;
        }
    }
}
