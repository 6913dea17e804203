using Newtonsoft.Json.Linq;

namespace Services.ServerNotifications
{
    /// <summary>
    /// A notice the server keeps for the player (a ladder reward, a referral event...) until the
    /// client reports it handled. Created is the server time (Unix, ms).
    /// </summary>
    public class ServerNotification
    {
        public ServerNotification(string id, string type, long created, JToken data)
        {
            Id = id;
            Type = type;
            Created = created;
            Data = data;
        }

        public string Id { get; private set; }
        public string Type { get; private set; }
        public long Created { get; private set; }
        public JToken Data { get; private set; }
    }
}
