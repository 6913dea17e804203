/*
 * Error code strings in lower snake case, unlike the PascalCase values in MessageType and
 * MultiplayerCallbackType, so a received code has to be compared against these exact constants.
 */
namespace Assets.Multiplayer
{
    internal static class ErrorType
    {
        public const string ExpiredAccessToken = "expired_access_token";
        public const string UserNotExist = "user_not_exist";
        public const string InvalidAccessToken = "invalid_access_token";
        public const string InvalidRefreshToken = "invalid_refresh_token";
        public const string BankruptChipsError = "bankrupt_chips_error";
        public const string AdvChipsError = "adv_chips_error";
        /// <summary>
        /// The constant's name says not active, but the value is "increase_prize_error";
        /// comparisons go by the value.
        /// </summary>
        public const string IncreasePrizeNotActive = "increase_prize_error";
        public const string RoomNotFound = "room_not_found";
        public const string NotEnoughChips = "not_enough_chips";
        public const string RoomIsFull = "room_is_full";
        public const string Unauthorized = "unauthorized";
        public const string RoomOutdated = "room_outdated";
        public const string WorksOnServer = "works_on_server";
        public const string Relog = "relog";    //Ошибка нет комнаты
        public const string RoomError = "room_error";
    }
}
