/*
 * Parses a "major.minor.maintenance" string into three numbers; for example, "1.4.2" gives 1, 4
 * and 2.
 */
namespace Assets.Scripts.Config
{
    internal struct AppVersion
    {
        public AppVersion(string version) : this()
        {
            // Fewer than three parts throw IndexOutOfRangeException, and a non-numeric part throws
            // FormatException.
            string[] parts = version.Split('.');
            Major = int.Parse(parts[0]);
            Minor = int.Parse(parts[1]);
            Maintenance = int.Parse(parts[2]);
        }

        public int Major { get; private set; }
        public int Minor { get; private set; }
        public int Maintenance { get; private set; }
    }
}
