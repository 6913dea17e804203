using System;

namespace UI.Views.Chests
{
    /// <summary>
    /// The grid an item's pieces are laid out on: as square as possible, filled row by row. Cell
    /// value 1 marks an owned piece and 0 a missing one.
    /// </summary>
    public static class CollectionItemsHelper
    {
        /// <summary>
        /// An empty grid for the given number of pieces, e.g. 4 gives 2x2 and 6 gives 2x3.
        /// </summary>
        public static int[,] GetMatrix(int parts)
        {
            parts = Math.Max(parts, 1);
            var columns = (int)Math.Ceiling(Math.Sqrt(parts));
            var rows = (parts + columns - 1) / columns;
            return new int[rows, columns];
        }

        /// <summary>
        /// Marks the listed pieces as owned; indexes outside the grid are ignored.
        /// </summary>
        public static void SetMatrixValues(int[,] matrix, int[] indexes)
        {
            if (indexes == null)
            {
                return;
            }

            int columns = matrix.GetLength(1);
            foreach (int index in indexes)
            {
                if (index >= 0 && index < matrix.Length)
                {
                    matrix[index / columns, index % columns] = 1;
                }
            }
        }
    }
}
