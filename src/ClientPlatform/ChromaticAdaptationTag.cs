/*
 * Holds a measured white point and turns it into a 3x3 chromatic adaptation matrix that maps that
 * white onto D50, written out as a tag body. GetCurrentMatrix and RawTagData both rebuild the
 * matrix from the current MeasuredWhite_X/Y/Z through BuildBradfordMatrix. Nothing is cached, so
 * the white must be set before either is called.
 */
using System.Collections.Generic;
using System.Linq;
using Cal.CalIO;

namespace ClientPlatform
{
    public class ChromaticAdaptationTag : ICC_Tag
    {
        private const uint tagType = 0x73663332;

        //measured white
        public float MeasuredWhite_X { get; set; }
        public float MeasuredWhite_Y { get; set; }
        public float MeasuredWhite_Z { get; set; }

        /// <summary>
        /// Computed on every read by passing the stored XYZ white to Formulas.xyz and keeping its
        /// first output; MeasuredWhite_y does the same with the second output.
        /// </summary>
        public float MeasuredWhite_x
        {
            get
            {
                double xres;
                double yres;
                double zres;
                Formulas.xyz(MeasuredWhite_X, MeasuredWhite_Y, MeasuredWhite_Z, out xres, out yres, out zres);
                return (float)xres;
            }
        }

        public float MeasuredWhite_y
        {
            get
            {
                double xres;
                double yres;
                double zres;
                Formulas.xyz(MeasuredWhite_X, MeasuredWhite_Y, MeasuredWhite_Z, out xres, out yres, out zres);
                return (float)yres;
            }
        }

        private float[] matrixValues = new[]{
            1.0479f, 0.0229f, -0.0502f,
            0.0296f, 0.9905f, -0.0171f,
            -0.0092f, 0.0151f, 0.7518f,
            };

        /// <summary>
        /// Sets the inherited signature that the profile writes into its tag table for this tag.
        /// </summary>
        public ChromaticAdaptationTag()
        {
            _TagSignature = 0x63686164u;
        }

        public XYZ_Matrix GetCurrentMatrix()
        {
            return BuildBradfordMatrix(MeasuredWhite_X, MeasuredWhite_Y, MeasuredWhite_Z, D50.X, D50.Y, D50.Z);
        }

        /// <summary>
        /// Body layout is a 4-byte big-endian type constant, 4 reserved zero bytes, then the nine
        /// matrix entries row by row as s15Fixed16, 44 bytes in all.
        /// </summary>
        protected override byte[] RawTagData()
        {
            List<byte> bytes = new List<byte>();
            bytes.AddRange(BitEndianConverter.GetBytes(tagType, false));
            bytes.AddRange(new byte[4]);

            foreach (double value in GetArrayOfMatrix(BuildBradfordMatrix(MeasuredWhite_X, MeasuredWhite_Y, MeasuredWhite_Z, D50.X, D50.Y, D50.Z)))
            {
                bytes.AddRange(ICC_Number_Format.ConvertTo_s15Fixed16((float)value));
            }

            return bytes.ToArray();
        }

        /// <summary>
        /// Maps both whites through the Bradford matrix Ma, scales each channel by destination
        /// response over source response, and returns Ma inverse times that diagonal times Ma. If
        /// the source white equals the destination, every ratio is 1 and the result is about the
        /// identity. An all-zero source white divides by zero and gives non-finite entries.
        /// </summary>
        private static XYZ_Matrix BuildBradfordMatrix(double Xws, double Yws, double Zws, double Xwd, double Ywd, double Zwd)
        {
            XYZ_Matrix M_Btransform = XYZ_Matrix.GetBradfordMa_Matrix();
            XYZ_Matrix M_Btransform_inverse = XYZ_Matrix.GetBradfordMa_InverseMatrix();

            var rs = M_Btransform.RowX.X * Xws + M_Btransform.RowX.Y * Yws + M_Btransform.RowX.Z * Zws;
            var gs = M_Btransform.RowY.X * Xws + M_Btransform.RowY.Y * Yws + M_Btransform.RowY.Z * Zws;
            var bs = M_Btransform.RowZ.X * Xws + M_Btransform.RowZ.Y * Yws + M_Btransform.RowZ.Z * Zws;

            var rd = M_Btransform.RowX.X * Xwd + M_Btransform.RowX.Y * Ywd + M_Btransform.RowX.Z * Zwd;
            var gd = M_Btransform.RowY.X * Xwd + M_Btransform.RowY.Y * Ywd + M_Btransform.RowY.Z * Zwd;
            var bd = M_Btransform.RowZ.X * Xwd + M_Btransform.RowZ.Y * Ywd + M_Btransform.RowZ.Z * Zwd;

            XYZ_Matrix matrix1 = new XYZ_Matrix();
            matrix1.RowX = new MatrixRow
            {
                X = rd / rs,
                Y = 0,
                Z = 0
            };
            matrix1.RowY = new MatrixRow
            {
                X = 0,
                Y = gd / gs,
                Z = 0
            };
            matrix1.RowZ = new MatrixRow
            {
                X = 0,
                Y = 0,
                Z = bd / bs
            };

            // The order matters: Ma is applied to an XYZ first, then the scaling, then the
            // inverse.
            var temp = XYZ_Matrix.MatrixMult(matrix1, M_Btransform);
            return XYZ_Matrix.MatrixMult(M_Btransform_inverse, temp);
        }

        private static double[] GetArrayOfMatrix(XYZ_Matrix matrix)
        {
            return new[]{
                matrix.RowX.X,  matrix.RowX.Y,  matrix.RowX.Z,
                matrix.RowY.X,  matrix.RowY.Y,  matrix.RowY.Z,
                matrix.RowZ.X,  matrix.RowZ.Y,  matrix.RowZ.Z,
            };
        }

    }
}
