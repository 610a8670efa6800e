namespace Cal.CalIO
{
    public static class Formulas
    {
        /// <summary>
        /// Chromaticity coordinates of tristimulus values: each value over their sum.
        /// </summary>
        public static void xyz(double X, double Y, double Z, out double x, out double y, out double z)
        {
            double sum = X + Y + Z;
            x = X / sum;
            y = Y / sum;
            z = Z / sum;
        }

        /// <summary>
        /// Tristimulus X and Z of a colour given as x, y and Y.
        /// </summary>
        public static void XZ(double x, double y, double Y, out double X, out double Z)
        {
            X = x / y * Y;
            Z = (1 - x - y) / y * Y;
        }

        /// <summary>
        /// Inverts the 3x3 matrix whose rows are given, keeping each row's colour.
        /// </summary>
        public static void CreateInverseMatrix(RGBMatrixRow[] sourceMatrix, out RGBMatrixRow[] targetMatrix)
        {
            targetMatrix = new RGBMatrixRow[3];
            double[][] columns = new double[3][];
            for (int column = 0; column < 3; column++)
            {
                // column j of the inverse solves M * v = e(j)
                GamutCalculator.SolveForXYZ(column == 0 ? 1 : 0, sourceMatrix[0].X, sourceMatrix[0].Y, sourceMatrix[0].Z,
                                            column == 1 ? 1 : 0, sourceMatrix[1].X, sourceMatrix[1].Y, sourceMatrix[1].Z,
                                            column == 2 ? 1 : 0, sourceMatrix[2].X, sourceMatrix[2].Y, sourceMatrix[2].Z,
                                            out var x, out var y, out var z);
                columns[column] = new[] { x, y, z };
            }

            for (int row = 0; row < 3; row++)
            {
                targetMatrix[row] = new RGBMatrixRow(sourceMatrix[row].Color, columns[0][row], columns[1][row], columns[2][row]);
            }
        }
    }
}
