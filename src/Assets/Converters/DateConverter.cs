using System;

namespace Assets.Converters
{
    /// <summary>
    /// Unix time in milliseconds, as the server sends it, to and from DateTime. Dates are read as
    /// UTC, so a span given in milliseconds reads back as the same span from the epoch.
    /// </summary>
    public static class DateConverter
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static DateTime FromUnixTimeMilliseconds(long milliseconds)
        {
            return Epoch.AddMilliseconds(milliseconds);
        }

        public static long ToUnixTimeMilliseconds(DateTime date)
        {
            return (long)(date.ToUniversalTime() - Epoch).TotalMilliseconds;
        }
    }
}
