/*
 * Account method names built from the account. prefix, so Ban is account.ban.
 */
namespace Assets.VkApiForMobile.Scripts.Requests.Api
{
    public static class Account
    {
        private const string GroupUrl = "account.";

        public const string Ban = GroupUrl + "ban";
    }
}
