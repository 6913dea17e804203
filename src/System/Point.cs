/*
 * Immutable pair of integer coordinates; ToString on (3,4) returns "{x:3 y:4}".
 */
namespace System
{
    public struct Point
    {
        public readonly int x;
        public readonly int y;

        public Point(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public override string ToString()
        {
            return "{x:" + this.x + " y:" + this.y+'}';
        }
    }
}
