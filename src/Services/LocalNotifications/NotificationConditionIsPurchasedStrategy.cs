/*
 * Allows a push only while PlayerDataStorage reports that the double purchase has not been used.
 */
using Assets.Scripts.PlayerData;

namespace Services.LocalNotifications
{
    public class NotificationConditionIsPurchasedStrategy : INotificationConditionStrategy
    {
        public bool Condition()
        {
            return !PlayerDataStorage.IsDoublePurchaseUsed;
        }
    }
}
