/*
 * Checks the colour maths against worked numbers: gamut matrices from chromaticities, the EOTF
 * formulas, a DCD read into a display model and inverted into a LUT, Savitzky-Golay smoothing and
 * the spline fits. Each expected value comes either from the standard formula the code follows or
 * from the same data that fed it, so each assertion can be traced by hand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cal.CalIO;
using Xunit;

namespace FactoryCalCLI.Tests
{
    public class ColourRuleTests
    {
        [Fact]
        public void GamutMatrixComesFromTheChromaticities()
        {
            // The D65 gamut's primaries carry the BT.709 luminances, and full RGB adds up to the
            // D65 white with Y normalised to 1.
            var gamut = CalGamut.GetD65();
            Assert.Equal(0.2126, gamut.Red.Yn, 3);
            Assert.Equal(0.7152, gamut.Green.Yn, 3);
            Assert.Equal(0.0722, gamut.Blue.Yn, 3);
            var white = gamut.GetXYZ(new LinearRGB(1, 1, 1));
            Assert.Equal(0.9505, white.Xn, 3);
            Assert.Equal(1, white.Yn, 6);
            Assert.Equal(1.0891, white.Zn, 3);

            // without CalculateYn the luminances read from the display stay
            var measured = new CalGamut("measured") { CalculateYn = false };
            // The results match dividing each value by the last argument: 21.26/100 = 0.2126 and
            // 41.24/100 = 0.4124.
            measured.Red.SetAll(41.24, 21.26, 1.93, 100);
            measured.ProcessGamutUpdate();
            Assert.Equal(0.2126, measured.Red.Yn, 6);
            Assert.Equal(0.4124, measured.Red.Xn, 6);

            // a named white sets x and y, Custom keeps them
            gamut.White.WhitePointType = WhitePointTargets.D50_5003k;
            // Switching to Custom afterwards keeps the D50 x of 0.3457 that the named white set.
            gamut.White.WhitePointType = WhitePointTargets.Custom;
            Assert.Equal(0.3457, gamut.White.x);

            // a singular system has no answer, and white balancing then leaves the matrix alone
            GamutCalculator.SolveForXYZ(1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, out var x, out var y, out var z);
            // With every input equal the system is singular, and all three results are NaN.
            Assert.True(double.IsNaN(x) && double.IsNaN(y) && double.IsNaN(z));
            var flat = new MatrixCMS(new double[,] { { 0.5, 0.5, 0.5 }, { 0.5, 0.5, 0.5 }, { 0.5, 0.5, 0.5 } });
            flat.BalanceMatrixWhite();
            // The all-0.5 matrix is singular too. Balancing must leave its entries unchanged,
            // checked here at [2,1].
            Assert.Equal(0.5, flat.Matrix[2, 1]);

            // Multiplying the rows by each column of the inverse must give the unit vectors,
            // rounded to nine places. Because this matrix is not symmetric, the check fails if
            // CreateInverseMatrix and ApplyMatrix disagree on row and column order.
            var rows = new[] { new RGBMatrixRow(GamutColor.RED, 2, 1, 0), new RGBMatrixRow(GamutColor.GREEN, 0, 1, 3), new RGBMatrixRow(GamutColor.BLUE, 1, 0, 1) };
            Formulas.CreateInverseMatrix(rows, out var inverse);
            Func<RGBMatrixRow, double>[] columns = { row => row.X, row => row.Y, row => row.Z };
            for (int j = 0; j < 3; j++)
            {
                var product = CalibrationAgent.ApplyMatrix(columns[j](inverse[0]), columns[j](inverse[1]), columns[j](inverse[2]), rows);
                Assert.Equal(new[] { j == 0 ? 1.0 : 0, j == 1 ? 1.0 : 0, j == 2 ? 1.0 : 0 }, new[] { product.Item1, product.Item2, product.Item3 }.Select(v => Math.Round(v, 9)));
            }
        }

        [Fact]
        public void EotfsFollowTheirStandards()
        {
            var options = new OptionsMaster("eotf");
            // The default formula matches sRGB: 0.5 decodes to about 0.2140, and 0.04 falls on the
            // linear segment of slope 1/12.92. Encoding at the 0.0031308 break uses the linear
            // slope of 12.92.
            Assert.Equal(0.2140, options.GammaController.EOTF(0.5, 0.5, 100), 4);
            Assert.Equal(0.04 / 12.92, options.GammaController.EOTF(0.04, 0.5, 100), 9);
            Assert.Equal(0.5, Gamma_sRGB.sRGB_Encode(Gamma_sRGB.LinearizeGamma(0.5)), 9);
            Assert.Equal(0.0031308 * 12.92, Gamma_sRGB.sRGB_Encode(0.0031308), 9);

            options.GammaFormula = GammaFormulas.Gamma;
            options.Gamma = 2.4;
            Assert.Equal(2.4, ((IGammaExponent)options.GammaController).Exponent);
            // With these arguments the power curve starts at 0.01 instead of 0. So 0.5 gives (1 +
            // 99·0.5^2.4)/100 ≈ 0.198.
            Assert.Equal(0.01, options.GammaController.EOTF(0, 1, 100), 9);
            Assert.Equal(1, options.GammaController.EOTF(1, 1, 100), 9);
            Assert.Equal((1 + 99 * Math.Pow(0.5, 2.4)) / 100, options.GammaController.EOTF(0.5, 1, 100), 9);

            options.GammaFormula = GammaFormulas.BT709;
            Assert.False(options.GammaController is IGammaExponent);
            // 0.05 lies on the linear part of the inverse BT.709 curve, V/4.5. 0.5 gives ((0.5 +
            // 0.099)/1.099)^(1/0.45) ≈ 0.2596.
            Assert.Equal(0.05 / 4.5, options.GammaController.EOTF(0.05, 1, 100), 9);
            Assert.Equal(0.2596, options.GammaController.EOTF(0.5, 1, 100), 4);

            options.GammaFormula = GammaFormulas.Rec709;
            Assert.Equal(0.01, options.GammaController.EOTF(0, 1, 100), 9);
            Assert.Equal(1, options.GammaController.EOTF(1, 1, 100), 9);
            // With the second argument 0, Rec709 is a plain 2.4 power. With 1 it starts at 0.01.
            Assert.Equal(Math.Pow(0.5, 2.4), options.GammaController.EOTF(0.5, 0, 100), 9);
        }

        [Fact]
        public void DisplayModelIsInvertedToTheTarget()
        {
            var data = TestDisplay.Make(blueGain: 1.2);
            var display = PELBENEX_BinToProfile.GetProfile(data.GetBytes());

            // readings at the grid, straight lines between them, channels adding over the black
            Assert.Equal(data.Red[0].X, display.GetXYZ(17 / 255.0, 0, 0).X, 3);
            Assert.Equal((data.Red[0].Y + data.Red[1].Y) / 2, display.GetXYZ(25.5 / 255, 0, 0).Y, 3);
            Assert.Equal(data.Gray[14].Z, display.PeakReading.Z, 3);
            Assert.Equal(display.RedReading.Y + display.GreenReading.Y + display.BlueReading.Y - 2 * data.Black.Y, display.PeakReading.Y, 3);

            var options = new OptionsMaster("invert") { GamutCoordinates = CalGamut.GetD65(), GammaFormula = GammaFormulas.Gamma, Gamma = 2.2, UseMeasuredBlack = true };
            // These nodes are fetched before the build and checked after it, so BuildVirtualLut
            // must write into the same node objects.
            var lut = new CubeLUT_Control_Virtual(new BitArray(256));
            var gray = lut.GetBy8BitIndex(Colorspace.EncodeRGB_Index(255, 255, 255));
            var midGray = lut.GetBy8BitIndex(Colorspace.EncodeRGB_Index(128, 128, 128));
            RetargetLutManager.BuildVirtualLut(display, lut, options, TargetingMode.Ramp, "", out var red, out var green, out var blue, out var white, out var black);

            // the blue that is too strong is held back at full white, and the white is D65 again
            Assert.Equal(100, gray.Red, 4);
            // Blue is 1.2 times too bright, so under the 2.2 gamma its drive drops to
            // 100·(1/1.2)^(1/2.2) ≈ 92.0. Red stays at full drive.
            Assert.Equal(100 * Math.Pow(1 / 1.2, 1 / 2.2), gray.Blue, 0);
            var whiteXy = new XnYnZn_xy(white);
            Assert.Equal(0.3127, whiteXy.x, 3);
            Assert.Equal(0.3290, whiteXy.y, 3);
            Assert.Equal(1, white.Yn, 9);
            // Black's Yn is 0.2 divided by the peak luminance.
            Assert.Equal(0.2 / display.PeakReading.Y, black.Yn, 4);
            Assert.InRange(new XnYnZn_xy(red).x, 0.635, 0.64); // the target red over the black
            Assert.InRange(midGray.Red, 49, 51);

            // a target the display can't reach is driven as far as it goes
            options.GamutCoordinates.Red.x = 0.70;
            options.GamutCoordinates.Red.y = 0.29;
            var redNode = lut.GetBy8BitIndex(Colorspace.EncodeRGB_Index(255, 0, 0));
            // The second build rewrites the same lut, so redNode shows only the new target.
            RetargetLutManager.BuildVirtualLut(display, lut, options, TargetingMode.Ramp, "", out red, out green, out blue, out white, out black);
            Assert.Equal(100, redNode.Red, 4);
            Assert.Equal(0, redNode.Green, 4);
        }

        [Fact]
        public void SmoothingKeepsCurvesAndEndsAndDampsSpikes()
        {
            var x = Enumerable.Range(0, 9).Select(i => (double)i).ToArray();
            // A five-point quadratic fit reproduces any quadratic exactly. This curve therefore
            // comes back unchanged everywhere, including the two points kept at each end.
            var curve = x.Select(v => 3 + 2 * v + 0.5 * v * v).ToArray();
            var smoothed = new double[9];
            SavGolay.Filter(x, curve, ref smoothed);
            for (int i = 0; i < 9; i++)
                Assert.Equal(curve[i], smoothed[i], 9);

            var spike = new double[9];
            spike[0] = 5;
            spike[4] = 35;
            SavGolay.Filter(x, spike, ref smoothed);
            // Traced: index 2 sees 5 and 35 at the window's ends, giving (-3·5 - 3·35)/35 =
            // -120/35. Indices 3 to 6 see 35 under the weights 12, 17, 12 and -3. Indices 0, 1, 7
            // and 8 keep their inputs.
            Assert.Equal(new[] { 5, 0, -120 / 35.0, 12, 17, 12, -3, 0, 0 }.Select(v => Math.Round(v, 9)), smoothed.Select(v => Math.Round(v, 9)));
        }

        [Fact]
        public void SplinesPassThroughThePointsAndHoldOrExtendTheEnds()
        {
            var x = new List<double> { 0, 1, 2, 3, 4, 5 };
            var line = x.Select(v => 2 * v + 1).ToList();
            var curve = x.Select(v => v * v).ToList();

            var akima = new AkimaSplineInterpolation(x, curve);
            for (int i = 0; i < x.Count; i++)
                Assert.Equal(curve[i], akima.Interpolate(x[i]), 9);
            // Between 2 and 3 on v² the fit stays near the true 6.25, and on a straight line it is
            // exact.
            Assert.InRange(akima.Interpolate(2.5), 6, 6.5);
            Assert.Equal(2 * 3.7 + 1, new AkimaSplineInterpolation(x, line).Interpolate(3.7), 9);

            var held = Splines.GetMostAdvancedSpline(x, line, false);
            // Held: -2 clamps to 0, giving 1, and 9 clamps to 5, giving 11. Extended: -2 continues
            // the line to 2·(-2)+1 = -3.
            Assert.Equal(1, held.Interpolate(-2), 9);
            Assert.Equal(11, held.Interpolate(9), 9);
            var extended = Splines.GetMostAdvancedSpline(x, line, true);
            Assert.Equal(-3, extended.Interpolate(-2), 9);

            // under five points, straight lines between them
            var fewX = new List<double> { 0, 1, 3 };
            var few = Splines.GetMostAdvancedSpline(fewX, new List<double> { 0, 10, 0 }, false);
            // 0.5 lies halfway from 0 to 10, so it gives 5. 2 lies halfway along the segment from
            // (1, 10) to (3, 0), so it also gives 5. 4 clamps to 3 and gives 0.
            Assert.Equal(5, few.Interpolate(0.5), 9);
            Assert.Equal(5, few.Interpolate(2), 9);
            Assert.Equal(0, few.Interpolate(4), 9);
        }
    }
}
