/*
 * Three-by-three matrix stored as three rows. It offers a product, an inverse built from the
 * adjugate and determinant, and the Bradford matrix with its inverse. MatrixMult and
 * CreateInverseMatrix read their inputs and write results into a new XYZ_Matrix.
 * GetBradfordMa_InverseMatrix recomputes the inverse on every call.
 */
namespace ClientPlatform
{
    public class XYZ_Matrix
    {
        public MatrixRow RowX;
        public MatrixRow RowY;
        public MatrixRow RowZ;

        #region matrixOps

        /// <summary>
        /// Element (i, j) is row i of Left times column j of Right, so Left × Right generally
        /// differs from Right × Left and argument order matters.
        /// </summary>
        public static XYZ_Matrix MatrixMult(XYZ_Matrix Left, XYZ_Matrix Right)
        {
            XYZ_Matrix MatrixProduct = new XYZ_Matrix();
            MatrixProduct.RowX.X = Left.RowX.X * Right.RowX.X + Left.RowX.Y * Right.RowY.X + Left.RowX.Z * Right.RowZ.X;
            MatrixProduct.RowX.Y = Left.RowX.X * Right.RowX.Y + Left.RowX.Y * Right.RowY.Y + Left.RowX.Z * Right.RowZ.Y;
            MatrixProduct.RowX.Z = Left.RowX.X * Right.RowX.Z + Left.RowX.Y * Right.RowY.Z + Left.RowX.Z * Right.RowZ.Z;

            MatrixProduct.RowY.X = Left.RowY.X * Right.RowX.X + Left.RowY.Y * Right.RowY.X + Left.RowY.Z * Right.RowZ.X;
            MatrixProduct.RowY.Y = Left.RowY.X * Right.RowX.Y + Left.RowY.Y * Right.RowY.Y + Left.RowY.Z * Right.RowZ.Y;
            MatrixProduct.RowY.Z = Left.RowY.X * Right.RowX.Z + Left.RowY.Y * Right.RowY.Z + Left.RowY.Z * Right.RowZ.Z;

            MatrixProduct.RowZ.X = Left.RowZ.X * Right.RowX.X + Left.RowZ.Y * Right.RowY.X + Left.RowZ.Z * Right.RowZ.X;
            MatrixProduct.RowZ.Y = Left.RowZ.X * Right.RowX.Y + Left.RowZ.Y * Right.RowY.Y + Left.RowZ.Z * Right.RowZ.Y;
            MatrixProduct.RowZ.Z = Left.RowZ.X * Right.RowX.Z + Left.RowZ.Y * Right.RowY.Z + Left.RowZ.Z * Right.RowZ.Z;

            return MatrixProduct;
        }

        /// <summary>
        /// Builds a new matrix on every call, so callers may change the result without affecting
        /// later calls.
        /// </summary>
        public static XYZ_Matrix GetBradfordMa_Matrix()
        {
            return new XYZ_Matrix()
            {
                RowX = new MatrixRow()
                {
                    X = 0.8951,
                    Y = 0.2664,
                    Z = -0.1614
                },
                RowY = new MatrixRow()
                {
                    X = -0.7502,
                    Y = 1.7135,
                    Z = 0.0367
                },
                RowZ = new MatrixRow()
                {
                    X = 0.0389,
                    Y = -0.0685,
                    Z = 1.0296
                },
            };
        }

        /// <summary>
        /// Inverts a freshly built Bradford matrix each time rather than storing a precomputed
        /// inverse.
        /// </summary>
        public static XYZ_Matrix GetBradfordMa_InverseMatrix()
        {
            XYZ_Matrix M;
            XYZ_Matrix.CreateInverseMatrix(XYZ_Matrix.GetBradfordMa_Matrix(), out M);
            return M;
        }

        /// <summary>
        /// The determinant comes from the rule of Sarrus, and each output element is the cofactor
        /// at the transposed position divided by it. Example: a diagonal matrix 2, 4, 5 has
        /// determinant 40 and RowX.X = (5 × 4 − 0) / 40 = 0.5. A singular matrix gives a zero
        /// determinant, and double division then yields infinities or NaN rather than an exception.
        /// </summary>
        internal static void CreateInverseMatrix(XYZ_Matrix sourceMatrix, out XYZ_Matrix targetMatrix)
        {
            double determinant = sourceMatrix.RowX.X * sourceMatrix.RowY.Y * sourceMatrix.RowZ.Z
                + sourceMatrix.RowX.Y * sourceMatrix.RowY.Z * sourceMatrix.RowZ.X
                + sourceMatrix.RowX.Z * sourceMatrix.RowY.X * sourceMatrix.RowZ.Y
                - (sourceMatrix.RowX.Z * sourceMatrix.RowY.Y * sourceMatrix.RowZ.X
                + sourceMatrix.RowX.Y * sourceMatrix.RowY.X * sourceMatrix.RowZ.Z
                + sourceMatrix.RowX.X * sourceMatrix.RowY.Z * sourceMatrix.RowZ.Y);

            targetMatrix = new XYZ_Matrix();
            targetMatrix.RowX.X = (sourceMatrix.RowZ.Z * sourceMatrix.RowY.Y - sourceMatrix.RowZ.Y * sourceMatrix.RowY.Z) / determinant;
            targetMatrix.RowX.Y = -(sourceMatrix.RowZ.Z * sourceMatrix.RowX.Y - sourceMatrix.RowZ.Y * sourceMatrix.RowX.Z) / determinant;
            targetMatrix.RowX.Z = (sourceMatrix.RowY.Z * sourceMatrix.RowX.Y - sourceMatrix.RowY.Y * sourceMatrix.RowX.Z) / determinant;

            targetMatrix.RowY.X = -(sourceMatrix.RowZ.Z * sourceMatrix.RowY.X - sourceMatrix.RowZ.X * sourceMatrix.RowY.Z) / determinant;
            targetMatrix.RowY.Y = (sourceMatrix.RowZ.Z * sourceMatrix.RowX.X - sourceMatrix.RowZ.X * sourceMatrix.RowX.Z) / determinant;
            targetMatrix.RowY.Z = -(sourceMatrix.RowY.Z * sourceMatrix.RowX.X - sourceMatrix.RowY.X * sourceMatrix.RowX.Z) / determinant;

            targetMatrix.RowZ.X = (sourceMatrix.RowZ.Y * sourceMatrix.RowY.X - sourceMatrix.RowZ.X * sourceMatrix.RowY.Y) / determinant;
            targetMatrix.RowZ.Y = -(sourceMatrix.RowZ.Y * sourceMatrix.RowX.X - sourceMatrix.RowZ.X * sourceMatrix.RowX.Y) / determinant;
            targetMatrix.RowZ.Z = (sourceMatrix.RowY.Y * sourceMatrix.RowX.X - sourceMatrix.RowY.X * sourceMatrix.RowX.Y) / determinant;
        }

        #endregion
    }
}
