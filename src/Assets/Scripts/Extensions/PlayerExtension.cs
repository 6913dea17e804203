/*
 * Helpers for Player: a compact JObject with id, name, first role, state and room index, and a
 * Role accessor that gives the first role or an empty string when Roles is null or empty.
 */
using Newtonsoft.Json.Linq;
using model;
using Extensions.JsonSerializers;

namespace Assets.Scripts.Extensions
{
    static class PlayerExtension
    {
        public static JObject ToJson(this Player player)
        {
            // Only the first role is kept; any further roles are left out of this JSON.
            return new JObject
            {
                {"id", player.Id},
                {"name", player.Name},
                { "role", (player.Roles != null && player.Roles.Count > 0) ? player.Roles[0] : string.Empty},
                {"state", player.State},
                {"roomIndex", player.RoomIndex}
            };
        }

        /// <summary>
        /// Первая роль игрока
        /// </summary>
        public static string Role(this Player player)
        {
            return (player.Roles != null && player.Roles.Count > 0) ? player.Roles[0] : string.Empty;
        }
        
    }
}
