/*
 * Fixed game settings: the time-left behaviour is "simple", and no trump is added after a deal
 * that had none.
 */
namespace gameLogic.durak
{
    class Configs
    {
        public Configs() {}
    
        public static string GetPlayerTimeLeftBehaviourType() {
            return "simple";
        }
    
        public static bool GetAddTrumpIfThereWasNoTrumpInTheLastDeal() {
            return false;
        }
    }
}
