/*
 * Mutable record of a touch gesture's length and angle, with optional time, minimum time and
 * maximum time values that default to zero.
 */
namespace Assets.Scripts.GameTableCore.Helpers
{
    public class TouchInfo
    {
        public TouchInfo(
            float length,
            float angle,
            double time = 00,
            double minTime = 00,
            double maxTime = 00)
        {
            Length = length;
            Angle = angle;
            Time = time;
            MinTime = minTime;
            MaxTime = maxTime;
        }

        public float Length { get; set; }

        public double MinTime { get; set; }

        public double MaxTime { get; set; }

        public double Time { get; set; }

        public float Angle { get; set; }
    }
}
