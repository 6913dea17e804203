/*
 * Three answers to a trump transfer prompt: transfer, move or cancel.
 */
namespace Assets.Scripts.GameTableUI.Helpers
{
    public enum AskTrumpTransferResult
    {
        Transfer,
        Move,
        Cancel
    }
}
