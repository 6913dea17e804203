namespace Assets.Multiplayer.Service
{
    public static class BoolExtensions
    {
        /// <summary>
        /// The JSON spelling, "true" or "false", where bool.ToString gives "True" or "False".
        /// </summary>
        public static string ToStringBool(this bool value)
        {
            return value ? "true" : "false";
        }
    }
}
