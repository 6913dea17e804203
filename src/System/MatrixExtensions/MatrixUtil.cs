/*
 * Reads and writes a 2D array at a Point, with x as the first index and y as the second. An
 * out-of-range point throws IndexOutOfRangeException.
 */
namespace System.MatrixExtensions
{
    public static class MatrixUtil
    {
        public static T GetMatrixValue<T>(this T[,] matrix, Point p)
        {
            return matrix[p.x, p.y];
        }

        public static void SetMatrixValue<T>(this T[,] matrix, Point p, T value)
        {
            matrix[p.x, p.y] = value;
        }
    }
}
