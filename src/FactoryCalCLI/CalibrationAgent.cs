/*
 * Turns a measured display characterization into correction files: a 3D cube LUT, an ADL
 * gamut-and-ramp text file, or a matrix-and-ramp text file, plus an ICC profile written beside it
 * in each case. CreateCorrectionData can first replace the target primaries with the measured
 * ones. It then builds a virtual LUT through RetargetLutManager and, for non-cube types, hands
 * that LUT to BuildMatrixAndRamps, which fills a MatrixCMS and RAMP owned by the caller.
 * GetMatrixRow, ApplyMatrix and GetRampVal do the per-value conversions. LUT node channels are
 * treated as percentages 0..100 and ramp entries as 0..65535.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using Cal.CalIO;
using Cal.CalIO.ColorSpace;
using CalAppPlatform;
using ClientPlatform;
using System.IO;

namespace FactoryCalCLI
{
    class CalibrationAgent
    {
        /// <summary>
        /// Writes fileName in the format chosen by type, then writes an .icm profile with the same
        /// base name. When useNativeGamut is set, options is changed in place, so the caller's
        /// options hold the measured primaries afterwards.
        /// </summary>
        public static void CreateCorrectionData(DisplayCharacterization displayChar, OptionsMaster options, CalType type, bool useNativeGamut, string modelName, string fileName)
        {
            // Fixed to false here, so BuildMatrixAndRamps takes its non-degamma branch when called
            // from this method.
            bool isDegammaRamp = false;

            // With the native gamut, the target primaries become the measured xy chromaticities of
            // the red, green and blue readings. ProcessGamutUpdate runs only after all six
            // coordinates are set.
            if (useNativeGamut)
            {
                var Red = new XYZ_xy(displayChar.RedReading.X, displayChar.RedReading.Y, displayChar.RedReading.Z);
                var Green = new XYZ_xy(displayChar.GreenReading.X, displayChar.GreenReading.Y, displayChar.GreenReading.Z);
                var Blue = new XYZ_xy(displayChar.BlueReading.X, displayChar.BlueReading.Y, displayChar.BlueReading.Z);
                options.GamutCoordinates.Red.x = Red.x;
                options.GamutCoordinates.Red.y = Red.y;
                options.GamutCoordinates.Green.x = Green.x;
                options.GamutCoordinates.Green.y = Green.y;
                options.GamutCoordinates.Blue.x = Blue.x;
                options.GamutCoordinates.Blue.y = Blue.y;
                options.GamutCoordinates.ProcessGamutUpdate();
            }

            var targetingInfo = new TargetingInfo(displayChar, true, false, options);

            ulong index8 = 0;
            CubeLUT_Point node = null;
            TargetingMode targetMode = TargetingMode.Web;
            CubeLUT_Control_Virtual myLUT;
            // Cube type uses 17 equally spaced nodes per axis on a 10-bit (1024-step) index grid;
            // see GetEqSpaced for the exact indices.
            if (type == CalType.Cube)
            {
                var subset = GetEqSpaced(17, 10);
                var subsetIndexes = subset.GetActiveBitIndexesAsShorts();
                myLUT = new CubeLUT_Control_Virtual(subset);
                myLUT.InitPoints(subsetIndexes, subsetIndexes, false);
                targetMode = TargetingMode.Web;
            }
            else
            {
                
                // Matrix and ramp types use a LUT whose only active nodes are 0 and 255, together
                // with Ramp targeting and an automatic cube range over those nodes.
                myLUT = new CubeLUT_Control_Virtual(GetDefault());
                targetMode = TargetingMode.Ramp;                    
                RetargetLutManager.SetAutoCubeRangeForProfile(myLUT, targetingInfo, GetDefault().GetActiveBitIndexesAsShorts());

                for (int nStep = 0; nStep < 256; nStep++)
                {
                    index8 = ColorspacePublic.EncodeRGB_Index((ushort)nStep, (ushort)nStep, (ushort)nStep);
                    node = myLUT.GetBy8BitIndex(index8);
                }

                index8 = ColorspacePublic.EncodeRGB_Index(255, 0, 0);
                node = myLUT.GetBy8BitIndex(index8);                
                index8 = ColorspacePublic.EncodeRGB_Index(0, 255, 0);
                node = myLUT.GetBy8BitIndex(index8);
                index8 = ColorspacePublic.EncodeRGB_Index(0, 0, 255);
                node = myLUT.GetBy8BitIndex(index8);
            }

            xyYnPoint black, white, red, green, blue;
            // Fills the LUT for the chosen targeting mode. It also returns the measured xyY of the
            // three primaries, white and black, which are later used to build the ICC profile.
            RetargetLutManager.BuildVirtualLut(displayChar, myLUT, options, targetMode, "", out red, out green, out blue, out white, out black);

            // The ramp and matrix start at their defaults. For non-cube types, BuildMatrixAndRamps
            // overwrites them in place before they are written.
            var ramp = RAMP.GetDefaultRamp();
            var finalMatrix = new MatrixCMS();
            if (type == CalType.Cube)
            {                
                // Cube type writes only the LUT. The ramp and matrix are left at their defaults
                // and are not saved.
                Lut_3DL.SerialCube(myLUT, fileName, 12);
            }
            else
            {
                BuildMatrixAndRamps(useNativeGamut, isDegammaRamp, myLUT, ref index8, ref node, ref ramp, finalMatrix);

                if (type == CalType.AMD)
                {
                    var adlGamut = new ADLGamutData();
                    // AMD text layout: four lines of primaries and white as x and y in
                    // ten-thousandths, a blank line, then all 768 gamma values one per line, in
                    // red, green and blue blocks.
                    AMD_Native.SetMatrixTo_xy(finalMatrix, ref adlGamut);
                    var adlRamp = AMD_Native.RampToADLRamp(ramp);
                    using (var myWriter = new StreamWriter(fileName))
                    {
                        myWriter.WriteLine(string.Format("Red {0} {1}", adlGamut.CustomGamut.Red.X, adlGamut.CustomGamut.Red.Y));
                        myWriter.WriteLine(string.Format("Green {0} {1}", adlGamut.CustomGamut.Green.X, adlGamut.CustomGamut.Green.Y));
                        myWriter.WriteLine(string.Format("Blue {0} {1}", adlGamut.CustomGamut.Blue.X, adlGamut.CustomGamut.Blue.Y));
                        myWriter.WriteLine(string.Format("White {0} {1}", adlGamut.CustomWhitePoint.X, adlGamut.CustomWhitePoint.Y));
                        myWriter.WriteLine();
                        for (int i = 0; i < adlRamp.gamma.gamma.Length; i++)
                        {
                            myWriter.WriteLine(string.Format("{0}", adlRamp.gamma.gamma[i]));
                        }
                    }
                }
                else
                {
                    //Savitzky-Golay filter
                    var filteredRed = new double[ramp.Red.Length];
                    var filteredGreen = new double[ramp.Red.Length];
                    var filteredBlue = new double[ramp.Red.Length];
                    var xData = new double[ramp.Red.Length];
                    var redValues = new double[ramp.Red.Length];
                    var greenValues = new double[ramp.Red.Length];
                    var blueValues = new double[ramp.Red.Length];

                    // The x data is just the step index 0..n-1, so the filter sees evenly spaced
                    // samples.
                    for (int i = 0; i < ramp.Red.Length; i++)
                    {
                        xData[i] = i;
                    }

                    for (int i = 0; i < ramp.Red.Length; i++)
                    {
                        redValues[i] = ramp.Red[i];
                        greenValues[i] = ramp.Green[i];
                        blueValues[i] = ramp.Blue[i];
                    }

                    // Each channel is smoothed on its own. The filtered values are doubles and can
                    // land outside 0..65535.
                    SavGolay.Filter(xData, redValues, ref filteredRed);
                    SavGolay.Filter(xData, greenValues, ref filteredGreen);
                    SavGolay.Filter(xData, blueValues, ref filteredBlue);

                    for (int i = 0; i < ramp.Red.Length; i++)
                    {
                        // Rounds and clamps back into the ushort range: -12.4 gives 0 and 65535.6
                        // gives 65535.
                        ramp.Red[i] = (ushort)Math.Round(Math.Max(0, Math.Min(filteredRed[i], 65535)));
                        ramp.Green[i] = (ushort)Math.Round(Math.Max(0, Math.Min(filteredGreen[i], 65535)));
                        ramp.Blue[i] = (ushort)Math.Round(Math.Max(0, Math.Min(filteredBlue[i], 65535)));
                    }

                    using (var myWriter = new StreamWriter(fileName))
                    {
                        // Generic text layout: three lines with one matrix row each, a blank line,
                        // then one "r g b" line per ramp step.
                        myWriter.WriteLine(string.Format("{0} {1} {2}", finalMatrix.Matrix[0, 0], finalMatrix.Matrix[0, 1], finalMatrix.Matrix[0, 2]));
                        myWriter.WriteLine(string.Format("{0} {1} {2}", finalMatrix.Matrix[1, 0], finalMatrix.Matrix[1, 1], finalMatrix.Matrix[1, 2]));
                        myWriter.WriteLine(string.Format("{0} {1} {2}", finalMatrix.Matrix[2, 0], finalMatrix.Matrix[2, 1], finalMatrix.Matrix[2, 2]));
                        myWriter.WriteLine();

                        for (int i = 0; i < ramp.Red.Length; i++)
                        {
                            myWriter.WriteLine(string.Format("{0} {1} {2}", ramp.Red[i], ramp.Green[i], ramp.Blue[i]));
                        }
                    }
                }
            }

            // The profile is built from the xyY points returned by BuildVirtualLut, not from the
            // matrix or ramp, so it is produced for every type.
            var profile = GetICCData(white, black, red, green, blue, options.GammaController, displayChar.PeakReading.Y, modelName);
            var iccFileName = Path.GetFileNameWithoutExtension(fileName);
            // The profile goes in the folder of fileName under its base name with an .icm
            // extension, so a folder's data.txt yields data.icm alongside it.
            File.WriteAllBytes(Path.Combine(Path.GetDirectoryName(fileName), iccFileName + ".icm"), profile.GetBytes());
        }

        /// <summary>
        /// Fills newRamp and finalMatrix from the LUT. index8 and node are passed by ref and end up
        /// holding the last gray step looked up. Both branches take matrix rows from the LUT nodes
        /// for full red, full green and full blue, or use identity rows when useNativeGamut is set.
        /// Both then call BalanceMatrixWhite on the result.
        /// </summary>
        private static void BuildMatrixAndRamps(bool useNativeGamut, bool isDegammaRamp, CubeLUT_Control_Virtual myLUT, ref ulong index8, ref CubeLUT_Point node, ref RAMP newRamp, MatrixCMS finalMatrix)
        {
            if (isDegammaRamp)
            {
                
                // In the degamma branch, rows come straight from the primary nodes. Their
                // percentages are linearized with the sRGB curve and are not passed through any
                // ramp lookup.
                var redNode = myLUT.GetBy8BitIndex(ColorspacePublic.EncodeRGB_Index(255, 0, 0));
                var greenNode = myLUT.GetBy8BitIndex(ColorspacePublic.EncodeRGB_Index(0, 255, 0));
                var blueNode = myLUT.GetBy8BitIndex(ColorspacePublic.EncodeRGB_Index(0, 0, 255));
                Tuple<double, double, double> redData, greenData, blueData;
                if (useNativeGamut)
                {
                    redData = new Tuple<double, double, double>(1, 0, 0);
                    greenData = new Tuple<double, double, double>(0, 1, 0);
                    blueData = new Tuple<double, double, double>(0, 0, 1);
                }
                else
                {
                    redData = GetMatrixRow(redNode.Red, redNode.Green, redNode.Blue, null, null, null);
                    greenData = GetMatrixRow(greenNode.Red, greenNode.Green, greenNode.Blue, null, null, null);
                    blueData = GetMatrixRow(blueNode.Red, blueNode.Green, blueNode.Blue, null, null, null);
                }

                finalMatrix.Matrix[0, 0] = redData.Item1;
                finalMatrix.Matrix[0, 1] = redData.Item2;
                finalMatrix.Matrix[0, 2] = redData.Item3;

                finalMatrix.Matrix[1, 0] = greenData.Item1;
                finalMatrix.Matrix[1, 1] = greenData.Item2;
                finalMatrix.Matrix[1, 2] = greenData.Item3;

                finalMatrix.Matrix[2, 0] = blueData.Item1;
                finalMatrix.Matrix[2, 1] = blueData.Item2;
                finalMatrix.Matrix[2, 2] = blueData.Item3;

                finalMatrix.BalanceMatrixWhite();

                RGBMatrixRow[] inverseMatrixData;
                // The inverse of the balanced matrix is what gets applied to every gray step
                // below.
                Formulas.CreateInverseMatrix(new RGBMatrixRow[3]
                {
                    new RGBMatrixRow(GamutColor.RED, finalMatrix.Matrix[0,0], finalMatrix.Matrix[0,1], finalMatrix.Matrix[0,2]),
                    new RGBMatrixRow(GamutColor.GREEN, finalMatrix.Matrix[1,0], finalMatrix.Matrix[1,1], finalMatrix.Matrix[1,2]),
                    new RGBMatrixRow(GamutColor.BLUE, finalMatrix.Matrix[2,0], finalMatrix.Matrix[2,1], finalMatrix.Matrix[2,2]),

                }, out inverseMatrixData);

                for (int nStep = 0; nStep < RAMP.RampSize; nStep++)
                {
                    // For each gray step, the node's percentages are linearized, multiplied by the
                    // inverse matrix, re-encoded with sRGB, clamped to 0..1 and truncated to
                    // 0..65535.
                    index8 = ColorspacePublic.EncodeRGB_Index((ushort)nStep, (ushort)nStep, (ushort)nStep);
                    node = myLUT.GetBy8BitIndex(index8);

                    //https://www.colour-science.org/apply-matrix-colour-correction/
                    //All data must be in linear gamma before multiplying by matrix,
                    var linRed = Gamma_sRGB.LinearizeGamma(node.Red / 100.0);
                    var linGreen = Gamma_sRGB.LinearizeGamma(node.Green / 100.0);
                    var linBlue = Gamma_sRGB.LinearizeGamma(node.Blue / 100.0);

                    var newDataApplyMatrix = ApplyMatrix(linRed, linGreen, linBlue, inverseMatrixData);

                    // The clamp is needed because inverse-matrix output can fall below 0 or rise
                    // above 1.
                    double dRed = Math.Max(0, Math.Min(Gamma_sRGB.sRGB_Encode(newDataApplyMatrix.Item1), 1));
                    double dGreen = Math.Max(0, Math.Min(Gamma_sRGB.sRGB_Encode(newDataApplyMatrix.Item2), 1));
                    double dBlue = Math.Max(0, Math.Min(Gamma_sRGB.sRGB_Encode(newDataApplyMatrix.Item3), 1));

                    newRamp.Red[nStep] = (ushort)(dRed * 65535);
                    newRamp.Green[nStep] = (ushort)(dGreen * 65535);
                    newRamp.Blue[nStep] = (ushort)(dBlue * 65535);
                }
            }
            else
            {
                // In the non-degamma branch, the ramp is the LUT's gray axis itself, with each
                // node percentage converted by GetRampVal. For example, 50% gives 32767.
                List<double> yPoints = new List<double>();
                for (int nStep = 0; nStep < RAMP.RampSize; nStep++)
                {
                    index8 = ColorspacePublic.EncodeRGB_Index((ushort)nStep, (ushort)nStep, (ushort)nStep);
                    node = myLUT.GetBy8BitIndex(index8);
                    newRamp.Red[nStep] = GetRampVal(node.Red);
                    newRamp.Green[nStep] = GetRampVal(node.Green);
                    newRamp.Blue[nStep] = GetRampVal(node.Blue);
                    // yPoints holds the step index of each ramp entry. It is the second argument
                    // to the splines built below.
                    yPoints.Add(nStep);
                }

                // Runs before the splines are built, so they are fitted to the legalized ramp
                // values.
                newRamp.LegalizeRamps();
                Tuple<double, double, double> redData, greenData, blueData;
                if (useNativeGamut)
                {
                    redData = new Tuple<double, double, double>(1, 0, 0);
                    greenData = new Tuple<double, double, double>(0, 1, 0);
                    blueData = new Tuple<double, double, double>(0, 0, 1);
                }
                else
                {
                    // Each spline takes one channel's ramp values as its first argument and the
                    // step indices as its second. GetMatrixRow interpolates it at a 0..65535 value
                    // and divides the result by 255 before linearizing.
                    var redSpline = Splines.GetMostAdvancedSpline(newRamp.Red.Select(val => (double)val).ToList(), yPoints, false);
                    var greenSpline = Splines.GetMostAdvancedSpline(newRamp.Green.Select(val => (double)val).ToList(), yPoints, false);
                    var blueSpline = Splines.GetMostAdvancedSpline(newRamp.Blue.Select(val => (double)val).ToList(), yPoints, false);
                    var redNode = myLUT.GetBy8BitIndex(ColorspacePublic.EncodeRGB_Index(255, 0, 0));
                    var greenNode = myLUT.GetBy8BitIndex(ColorspacePublic.EncodeRGB_Index(0, 255, 0));
                    var blueNode = myLUT.GetBy8BitIndex(ColorspacePublic.EncodeRGB_Index(0, 0, 255));

                    // A row holds what the LUT sends for one full primary, mapped back through the
                    // three channel splines and linearized.
                    redData = GetMatrixRow(redNode.Red, redNode.Green, redNode.Blue, redSpline, greenSpline, blueSpline);                    
                    greenData = GetMatrixRow(greenNode.Red, greenNode.Green, greenNode.Blue, redSpline, greenSpline, blueSpline);
                    blueData = GetMatrixRow(blueNode.Red, blueNode.Green, blueNode.Blue, redSpline, greenSpline, blueSpline);
                }

                finalMatrix.Matrix[0, 0] = redData.Item1;
                finalMatrix.Matrix[0, 1] = redData.Item2;
                finalMatrix.Matrix[0, 2] = redData.Item3;

                finalMatrix.Matrix[1, 0] = greenData.Item1;
                finalMatrix.Matrix[1, 1] = greenData.Item2;
                finalMatrix.Matrix[1, 2] = greenData.Item3;

                finalMatrix.Matrix[2, 0] = blueData.Item1;
                finalMatrix.Matrix[2, 1] = blueData.Item2;
                finalMatrix.Matrix[2, 2] = blueData.Item3;

                // Balances the matrix as in the degamma branch, but this branch takes no inverse
                // and leaves the ramp as read from the LUT.
                finalMatrix.BalanceMatrixWhite();
            }
        }

        /// <summary>
        /// Builds a matrix/TRC ICC profile. The colorants come from the normalized XYZ of the
        /// measured white, black and primaries, and a single 1024-entry curve is shared by all
        /// three channels.
        /// </summary>
        private static ICC_Profile GetICCData(xyYnPoint white, xyYnPoint black, xyYnPoint red, xyYnPoint green, xyYnPoint blue, IGammaFormula gamma, double maxY, string monitorName)
        {
            var colorant = new ICC_Colorant_Data
            {
                White_X = (float)white.Xn,
                White_Y = (float)white.Yn,
                White_Z = (float)white.Zn, 
                Black_X = (float)black.Xn,
                Black_Y = (float)black.Yn,
                Black_Z = (float)black.Zn,
                Red_X = (float)red.Xn,
                Red_Y = (float)red.Yn,
                Red_Z = (float)red.Zn,
                Green_X = (float)green.Xn,
                Green_Y = (float)green.Yn,
                Green_Z = (float)green.Zn,
                Blue_X = (float)blue.Xn,
                Blue_Y = (float)blue.Yn,
                Blue_Z = (float)blue.Zn,
            };

            var ramps = new ICC_TRC()
            {
                RedRamp = new ushort[1024],
                GreenRamp = new ushort[1024],
                BlueRamp = new ushort[1024],
            };
            // Converts the black level to absolute terms. For example, maxY 200 with black.Yn
            // 0.001 gives yMin 0.2, which the EOTF receives together with maxY.
            double yMin = maxY * black.Yn;
            for (int i = 0; i < 1024; i++)
            {
                // i runs over 0..1023, so the EOTF input covers 0..1 inclusive. Each result is
                // scaled by 65535 and rounded.
                double tempVal = gamma.EOTF(i / 1023.0, yMin, maxY);
                ramps.RedRamp[i] = (ushort)Math.Round(tempVal * 65535.0);
                ramps.GreenRamp[i] = (ushort)Math.Round(tempVal * 65535.0);
                ramps.BlueRamp[i] = (ushort)Math.Round(tempVal * 65535.0);
            }

            var iccMatrixData = new ICC_Matrix_Data()
            {
                ICC_Colorants = colorant,
                ICC_Ramps = ramps,
                Model = monitorName
            };

            return ICC_Creator.ICC_FromICC_Data(iccMatrixData);
        }

        /// <summary>
        /// Returns 256 bits with only the two ends set, which makes 0 and 255 the only active
        /// nodes.
        /// </summary>
        private static BitArray GetDefault()
        {
            BitArray subset = new BitArray(256, false);

            subset[0] = true;
            subset[subset.Length - 1] = true;
            return subset;
        }

        /// <summary>
        /// Marks numPoints indices spread over 0..2^bitDepth-1, rounding up. For (17, 10), maxCount
        /// is 1024: i=1 gives ceil(63.9375)=64, i=8 gives ceil(511.5)=512 and i=16 gives 1023.
        /// </summary>
        private static BitArray GetEqSpaced(int numPoints, int bitDepth)
        {
            int maxCount = (int)Math.Pow(2, bitDepth);
            BitArray subset = new BitArray(maxCount, false);
            for (int i = 0; i < numPoints; i++)
            {
                int index = (int)Math.Ceiling((i / (numPoints - 1.0)) * (maxCount - 1));
                subset[index] = true;
            }

            return subset;
        }

        /// <summary>
        /// Turns one node's three channel percentages into linear values. If a channel has a lookup
        /// spline, its percentage is scaled to 0..65535, interpolated and divided by 255. Otherwise
        /// the percentage is divided by 100. Either way the result is then linearized with the sRGB
        /// curve, so passing three null lookups gives the plain linearized percentages.
        /// </summary>
        private static Tuple<double, double, double> GetMatrixRow(double red, double green, double blue, ISpline redLookup, ISpline greenLookup, ISpline blueLookup)
        {
            double newRed, newGreen, newBlue;
            if (redLookup != null)
            {
                newRed = Gamma_sRGB.LinearizeGamma(redLookup.Interpolate(GetRampVal(red)) / 255.0);
            }
            else
            {
                newRed = Gamma_sRGB.LinearizeGamma(red / 100.0);
            }

            if (greenLookup != null)
            {
                newGreen = Gamma_sRGB.LinearizeGamma(greenLookup.Interpolate(GetRampVal(green)) / 255.0);
            }
            else
            {
                newGreen = Gamma_sRGB.LinearizeGamma(green / 100.0);
            }

            if (blueLookup != null)
            {
                newBlue = Gamma_sRGB.LinearizeGamma(blueLookup.Interpolate(GetRampVal(blue)) / 255.0);
            }
            else
            {
                newBlue = Gamma_sRGB.LinearizeGamma(blue / 100.0);
            }

            return new Tuple<double, double, double>(newRed, newGreen, newBlue);
        }

        /// <summary>
        /// Treats (red, green, blue) as a column vector. Each output is its dot product with the X,
        /// Y and Z of one row of matrixData, using rows 0, 1 and 2.
        /// </summary>
        public static Tuple<double, double, double> ApplyMatrix(double red, double green, double blue, RGBMatrixRow[] matrixData)
        {
            var outRed = (red * matrixData[0].X) + (green * matrixData[0].Y) + (blue * matrixData[0].Z);
            var outGreen = (red * matrixData[1].X) + (green * matrixData[1].Y) + (blue * matrixData[1].Z);
            var outBlue = (red * matrixData[2].X) + (green * matrixData[2].Y) + (blue * matrixData[2].Z);
            return new Tuple<double, double, double>(outRed, outGreen, outBlue);
        }

        /// <summary>
        /// Maps a 0..100 percentage to 0..65535 with truncation: 100 gives 65535 and 25 gives
        /// 16383.
        /// </summary>
        private static ushort GetRampVal(double percent)
        {
            return (ushort)((percent / 100.0) * 65535);
        }
    }
}
