/*
 * Holds a 3x3 correction matrix together with a copy of the matrix it was built from, and rescales
 * the working matrix in place. Columns are summed per channel, and the peak balance divides every
 * entry by the largest column sum. The white balance passes each column with a target of 1 to
 * SolveForXYZ and scales each row by one of the results. Matrix returns the live array, so callers
 * can change it directly, while the original is handed out only as a copy.
 */
using System;
using System.Linq;
using Cal.CalIO;


namespace FactoryCalCLI
{
    public class MatrixCMS
    {
        /// <summary>
        /// Starts as identity; constructors fill it by copying because the field itself is
        /// readonly.
        /// </summary>
        private readonly double[,] _Matrix = new double[ , ] { { 1.000, 0.0, 0.0, },
                                                              { 0.0, 1.0, 0.0,},
                                                              { 0.0, 0.0, 1.0,}, };

        public double[,] Matrix { get { return this._Matrix; } }
        private readonly double[,] origMatrix;

        public MatrixCMS()
        {
            this.origMatrix = new double[,] { { 1.000, 0.0, 0.0, },
                                              { 0.0, 1.0, 0.0,},
                                              { 0.0, 0.0, 1.0,}, };
        }
        
        public MatrixCMS(double[,] matrix)
        {
            // The input is cloned before the size check, so a non-3x3 input still throws.
            // Array.Copy walks the 2D arrays in row-major order.
            this.origMatrix = (double[,])matrix.Clone();
            if (matrix.GetLength(0) == 3 && matrix.GetLength(1) == 3)
                Array.Copy(matrix, 0, this.Matrix, 0, matrix.Length);
            else
                throw new ArgumentException("matrix is not 3x3");
        }

        public double[,] GetOrigMatix()
        {
            double[,] matrix = new double[3, 3];
            Array.Copy(this.origMatrix, 0, matrix, 0, this.origMatrix.Length);
            return matrix;
        }

        public void BalanceMatrixPeak()
        {
            // Column sums: each channel's total across the three rows.
            var redSum = this.Matrix[0, 0] + this.Matrix[1, 0] + this.Matrix[2, 0];
            var greenSum = this.Matrix[0, 1] + this.Matrix[1, 1] + this.Matrix[2, 1];
            var blueSum = this.Matrix[0, 2] + this.Matrix[1, 2] + this.Matrix[2, 2];

            // find the largest value of the three sums, this will
            // be the correction to be applied to all the values
            var max = Math.Max(redSum, Math.Max(greenSum, blueSum));

            // 1 / x where x is the max correction value found above
            var normalizer = 1 / max;

            // Scaling puts the largest column sum at 1, then each entry is clamped to 0..1.
            // Example: sums 1.2, 1.0 and 0.8 give a normalizer of 0.8333, so they become 1.0,
            // 0.833 and 0.667.
            for (int column = 0; column < 3; column++)
                for (int row = 0; row < 3; row++)
                    this.Matrix[row, column] = Math.Max(0, Math.Min(this.Matrix[row, column] * normalizer, 1));
        }

        public double RedSumCheck { get { return this.Matrix[0, 0] + this.Matrix[1, 0] + this.Matrix[2, 0]; } }
        public double GreenSumCheck { get { return this.Matrix[0, 1] + this.Matrix[1, 1] + this.Matrix[2, 1]; } }
        public double BlueSumCheck { get { return this.Matrix[0, 2] + this.Matrix[1, 2] + this.Matrix[2, 2]; } }

        public void BalanceMatrixWhite()
        {
            double w1 = 1f;
            double a1 = this.Matrix[0, 0];
            double b1 = this.Matrix[1, 0];
            double c1 = this.Matrix[2, 0];

            double w2 = 1f;
            double a2 = this.Matrix[0, 1];
            double b2 = this.Matrix[1, 1];
            double c2 = this.Matrix[2, 1];

            double w3 = 1f;
            double a3 = this.Matrix[0, 2];
            double b3 = this.Matrix[1, 2];
            double c3 = this.Matrix[2, 2];
            GamutCalculator.SolveForXYZ(w1, a1, b1, c1,
                                        w2, a2, b2, c2,
                                        w3, a3, b3, c3,
                                        out var x_result, out var y_result, out var z_result);

            // A NaN result falls back to 1, leaving that row unchanged.
            if (double.IsNaN(x_result)) x_result = 1;
            if (double.IsNaN(y_result)) y_result = 1;
            if (double.IsNaN(z_result)) z_result = 1;

            // Row r is scaled by the r-th result across all three columns.
            this.Matrix[0, 0] *= x_result;
            this.Matrix[0, 1] *= x_result;
            this.Matrix[0, 2] *= x_result;

            this.Matrix[1, 0] *= y_result;
            this.Matrix[1, 1] *= y_result;
            this.Matrix[1, 2] *= y_result;

            this.Matrix[2, 0] *= z_result;
            this.Matrix[2, 1] *= z_result;
            this.Matrix[2, 2] *= z_result;
        }
    }
}
