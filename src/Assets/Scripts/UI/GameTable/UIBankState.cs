/*
 * Four display states for the table bank: empty, bet, empty bank and bank.
 */
namespace Assets.Scripts.UI.GameTable
{
    public enum UIBankState
    {
        Empty,
        Bet,
        EmptyBank,
        Bank
    }
}
