using System;
using System.Collections.Generic;

namespace Cal.CalIO
{
    public static class RetargetLutManager
    {
        private const int maxSteps = 50;

        /// <summary>
        /// Sets up the LUT's points at the positions for the range the profile drives the display in.
        /// </summary>
        public static void SetAutoCubeRangeForProfile(CubeLUT_Control_Virtual lut, TargetingInfo targetingInfo, ushort[] positions)
        {
            lut.InitPoints(positions, positions, targetingInfo.IsVideoLevels);
        }

        /// <summary>
        /// Gives every point of the LUT the drive that makes the display show the target: the white
        /// and primaries of options.GamutCoordinates, on the tone curve of options.GammaController
        /// between the display's black (0 unless UseMeasuredBlack) and the brightest target white the
        /// display reaches. Both modes target the same way. The out values are the XYZ the display
        /// model predicts at the corrected red, green, blue, white and black, relative to that white.
        /// </summary>
        public static void BuildVirtualLut(DisplayCharacterization display, CubeLUT_Control lut, OptionsMaster options, TargetingMode mode, string name,
                                           out xyYnPoint red, out xyYnPoint green, out xyYnPoint blue, out xyYnPoint white100, out xyYnPoint black0)
        {
            var gamut = options.GamutCoordinates;
            gamut.ProcessGamutUpdate();
            var eotf = options.GammaController;
            var black = display.GetXYZ(0, 0, 0);
            double yMin = options.UseMeasuredBlack ? black.Y : 0;
            double yMax = GetMaxWhiteY(display, black, gamut);
            double maxPosition = lut.ActiveLUTPoints.Length - 1;

            Func<double, double, double, double[]> correct = (r, g, b) =>
            {
                var target = gamut.GetXYZ(new LinearRGB(eotf.EOTF(r, yMin, yMax), eotf.EOTF(g, yMin, yMax), eotf.EOTF(b, yMin, yMax)));
                return SolveDrive(display, new XYZ(target.Xn, target.Yn, target.Zn), yMax / gamut.White.Yn);
            };

            foreach (KeyValuePair<ulong, CubeLUT_Point> point in lut.LUT)
            {
                var drive = correct((ushort)(point.Key >> 32) / maxPosition, (ushort)(point.Key >> 16) / maxPosition, (ushort)point.Key / maxPosition);
                point.Value.Red = drive[0] * 100;
                point.Value.Green = drive[1] * 100;
                point.Value.Blue = drive[2] * 100;
            }

            Func<double, double, double, XYZ> predict = (r, g, b) =>
            {
                var drive = correct(r, g, b);
                return display.GetXYZ(drive[0], drive[1], drive[2]);
            };
            var white = predict(1, 1, 1);
            white100 = Normalize(white, white.Y);
            black0 = Normalize(predict(0, 0, 0), white.Y);
            red = Normalize(predict(1, 0, 0), white.Y);
            green = Normalize(predict(0, 1, 0), white.Y);
            blue = Normalize(predict(0, 0, 1), white.Y);
        }

        /// <summary>
        /// The luminance of the brightest target white that the primaries at full drive, over the
        /// black, can make: red + green + blue weights w solve black + M w = Y * white, each at most 1.
        /// </summary>
        private static double GetMaxWhiteY(DisplayCharacterization display, XYZ black, CalGamut gamut)
        {
            var white = gamut.GetXYZ(new LinearRGB(1, 1, 1));
            var r = display.RedReading - black;
            var g = display.GreenReading - black;
            var b = display.BlueReading - black;
            GamutCalculator.SolveForXYZ(white.Xn / white.Yn, r.X, g.X, b.X, 1, r.Y, g.Y, b.Y, white.Zn / white.Yn, r.Z, g.Z, b.Z, out var kr, out var kg, out var kb);
            GamutCalculator.SolveForXYZ(black.X, r.X, g.X, b.X, black.Y, r.Y, g.Y, b.Y, black.Z, r.Z, g.Z, b.Z, out var br, out var bg, out var bb);

            double yMax = double.MaxValue;
            if (kr > 0) yMax = Math.Min(yMax, (1 + br) / kr);
            if (kg > 0) yMax = Math.Min(yMax, (1 + bg) / kg);
            if (kb > 0) yMax = Math.Min(yMax, (1 + bb) / kb);
            return yMax;
        }

        /// <summary>
        /// Inverts the display model by Newton steps: the drive (0 to 1 each) at which the display
        /// shows the target scaled by scale, clamped where the target is out of reach.
        /// </summary>
        private static double[] SolveDrive(DisplayCharacterization display, XYZ target, double scale)
        {
            const double step = 1e-4;
            target = new XYZ(target.X * scale, target.Y * scale, target.Z * scale);
            var drive = new[] { 0.5, 0.5, 0.5 };
            for (int n = 0; n < maxSteps; n++)
            {
                var shown = display.GetXYZ(drive[0], drive[1], drive[2]);
                var error = target - shown;
                var slopes = new XYZ[3];
                for (int channel = 0; channel < 3; channel++)
                {
                    double h = drive[channel] + step > 1 ? -step : step;
                    var moved = (double[])drive.Clone();
                    moved[channel] += h;
                    var change = display.GetXYZ(moved[0], moved[1], moved[2]) - shown;
                    slopes[channel] = new XYZ(change.X / h, change.Y / h, change.Z / h);
                }

                GamutCalculator.SolveForXYZ(error.X, slopes[0].X, slopes[1].X, slopes[2].X,
                                            error.Y, slopes[0].Y, slopes[1].Y, slopes[2].Y,
                                            error.Z, slopes[0].Z, slopes[1].Z, slopes[2].Z,
                                            out var dr, out var dg, out var db);
                if (double.IsNaN(dr))
                    break;

                double moveSize = 0;
                var delta = new[] { dr, dg, db };
                for (int channel = 0; channel < 3; channel++)
                {
                    double next = Math.Max(0, Math.Min(drive[channel] + delta[channel], 1));
                    moveSize = Math.Max(moveSize, Math.Abs(next - drive[channel]));
                    drive[channel] = next;
                }

                if (moveSize < 1e-9)
                    break;
            }
            return drive;
        }

        private static xyYnPoint Normalize(XYZ xyz, double whiteY)
        {
            return new xyYnPoint(xyz.X / whiteY, xyz.Y / whiteY, xyz.Z / whiteY);
        }
    }
}
