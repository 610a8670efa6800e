/*
 * Converts a 3x3 colour matrix and a per-channel RAMP into the fixed-point primaries, white point
 * and 768-entry gamma table that the ADL gamut and regamma structures hold. SetMatrixTo_xy sends
 * each matrix row through the shared D65 sourceGamut to xy chromaticity. RampToADLRamp resamples
 * the ramp with Akima splines. Both methods finish their values with the rounding and clamping
 * helpers at the end of the class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalAppPlatform;
using Cal.CalIO;

namespace FactoryCalCLI
{
    class AMD_Native
    {
        static readonly CalGamut sourceGamut = Cal.CalIO.CalGamut.GetD65();

        public class Consts
        {
            public const int ADL_RAMPSIZE = 256;
        }

        /// <summary>
        /// Each matrix row is read as a linear RGB triple in the D65 gamut, converted to XYZ and
        /// then to xy. Linear (1,1,1) gives the white point. The feature bits are ORed in, so any
        /// flags already set in data are kept.
        /// </summary>
        public static void SetMatrixTo_xy(MatrixCMS matrix, ref ADLGamutData data)
        {
            data.PredefinedGamut = ADL_Gamut.ADL_GAMUT_SPACE_CUSTOM;
            data.PredefinedWhitePoint = ADL_White_Point.ADL_WHITE_POINT_CUSTOM;
            var red = new XnYnZn_xy(sourceGamut.GetXYZ(new LinearRGB(matrix.Matrix[0, 0], matrix.Matrix[0, 1], matrix.Matrix[0, 2])));
            var green = new XnYnZn_xy(sourceGamut.GetXYZ(new LinearRGB(matrix.Matrix[1, 0], matrix.Matrix[1, 1], matrix.Matrix[1, 2])));
            var blue = new XnYnZn_xy(sourceGamut.GetXYZ(new LinearRGB(matrix.Matrix[2, 0], matrix.Matrix[2, 1], matrix.Matrix[2, 2])));
            var white = new XnYnZn_xy(sourceGamut.GetXYZ(new LinearRGB(1, 1, 1)));
            data.CustomGamut.Red = GetADLPoint(red);
            data.CustomGamut.Green = GetADLPoint(green);
            data.CustomGamut.Blue = GetADLPoint(blue);
            data.CustomWhitePoint = GetADLPoint(white);
            data.Feature = data.Feature | (int)ADL_Gamut_Feature.ADL_CUSTOM_GAMUT | (int)ADL_Gamut_Feature.ADL_CUSTOM_WHITE_POINT;
        }

        public static ADLRegammaEx RampToADLRamp(RAMP rampData)
        {
            var xPoints = new List<double>();
            var rPoints = new List<double>();
            var gPoints = new List<double>();
            var bPoints = new List<double>();

            for (int i = 0; i < rampData.Red.Length; i++)
            {
                // Spreads the input samples evenly over 0..1. With 256 entries, i=1 gives about
                // 0.0039 and i=255 gives 1.0.
                double nX = i / (double)(rampData.Red.Length - 1);
                xPoints.Add(nX);
                double red = rampData.Red[i] / 65535.0;
                double green = rampData.Green[i] / 65535.0;
                double blue = rampData.Blue[i] / 65535.0;
                rPoints.Add(red);
                gPoints.Add(green);
                bPoints.Add(blue);
            }

            var rSpline = new AkimaSplineInterpolation(xPoints, rPoints);
            var gSpline = new AkimaSplineInterpolation(xPoints, gPoints);
            var bSpline = new AkimaSplineInterpolation(xPoints, bPoints);

            var returnData = new ADLRegammaEx();

            returnData.Feature = (int)ADL_Regamma_Feature.ADL_USE_GAMMA_RAMP;
            // The output is one flat array: red fills [0,256), green fills [256,512) and blue
            // fills [512,768).
            returnData.gamma.gamma = new ushort[3 * Consts.ADL_RAMPSIZE];


            for (int i = 0; i < Consts.ADL_RAMPSIZE; i++)
            {
                // The splines are sampled at i/255 passed through sRGB_Encode rather than at i/255
                // itself, so the output steps are not evenly spaced along the input ramp.
                double nX = Cal.CalIO.Gamma_sRGB.sRGB_Encode(i / 255.0);
                returnData.gamma.gamma[i] = leagalizeVal(rSpline.Interpolate(nX));
                returnData.gamma.gamma[i + Consts.ADL_RAMPSIZE] = leagalizeVal(gSpline.Interpolate(nX));
                returnData.gamma.gamma[i + Consts.ADL_RAMPSIZE + Consts.ADL_RAMPSIZE] = leagalizeVal(bSpline.Interpolate(nX));
            }


            return returnData;
        }

        private static ushort leagalizeVal(double val)
        {
            // Clamps to 0..1, scales to 0..65535 and truncates. For example, 0.5 gives 32767 and
            // 1.2 gives 65535.
            return (ushort)(Math.Max(0, Math.Min(val, 1)) * 65535.0);
        }

        private static ADLPoint GetADLPoint(IxyYn point)
        {
            // Chromaticity is stored in rounded ten-thousandths, so x = 0.3127 becomes 3127.
            int x = (int)Math.Round(point.x * 10000);
            int y = (int)Math.Round(point.y * 10000);

            return new ADLPoint() { X = x, Y = y };
        }
    }

    public struct ADLPoint
    {
        public int X;
        public int Y;

        public override string ToString()
        {
            return string.Format("[{0}, {1}]", X, Y);
        }
    }

    public struct ADLGamutCoordinates
    {
        public ADLPoint Red;
        public ADLPoint Green;
        public ADLPoint Blue;

        public override string ToString()
        {
            return string.Format("{0}, {1}, {2}", Red, Green, Blue);
        }
    }
}
