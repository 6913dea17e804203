/*
 * Key strings for reading VK API JSON, with nested classes for user and group fields.
 */
namespace Assets.VkApiForMobile.Scripts.Helpers
{
    public static class VkFields
    {
        /// <summary>
        /// Top-level key under which VK API replies carry their payload.
        /// </summary>
        public const string Response = "response";

        /// <summary>
        /// User object keys, including two photo sizes and the friend flag.
        /// </summary>
        public static class UserFields
        {
            public const string Id = "id";
            public const string FirstName = "first_name";
            public const string LastName = "last_name";
            public const string Nickname = "nickname";
            public const string Photo200 = "photo_200";
            public const string Photo100 = "photo_100";
            public const string IsFriend = "is_friend";
        }

        public static class GroupsFields
        {
            /// <summary>
            /// Group membership key is member, without an is_ prefix.
            /// </summary>
            public const string IsMember = "member";
        }
    }
}
