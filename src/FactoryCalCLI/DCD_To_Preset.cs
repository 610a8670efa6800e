/*
 * Expands a sparse set of measured ramps into a full three-dimensional grid of predicted XYZ
 * values. RampsToProfile takes the gray levels from the points whose three channel values are
 * equal. For each level it builds one matrix from the measured red, green, blue and white at that
 * level, with the darkest gray's XYZ removed. It then sums the per-channel matrices for every
 * combination of levels and adds the darkest gray back. The input must hold, for each gray level,
 * the gray point and the three single-channel points whose other channels sit at the lowest gray
 * level.
 */
using Cal.CalIO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FactoryCalCLI
{
    public static class DCD_To_Preset
    {
        public static List<XML_DataSet_XYZData> RampsToProfile(List<XML_DataSet_XYZData> sourceData, IOptions options)
        {
            // Gray levels are taken in source order, and the code treats the first as darkest and
            // the last as brightest, so grays must arrive ascending. The importer's input gives 0,
            // 17, 34 ... 255, sixteen levels.
            var grays = sourceData.Where(node => node.RedIndex == node.GreenIndex && node.GreenIndex == node.BlueIndex).Select(node => node.RedIndex).ToArray();
            // Slot 0 stays an empty level, so the darkest level adds nothing on top of the black
            // offset.
            var matrices = new MultiMatrixLevel[grays.Length];

            var peakLevel = grays.Last();
            var minLevel = grays.First();
            var minGrayColorIndex = Colorspace.EncodeRGB_Index(minLevel, minLevel, minLevel);
            var subtractLevel = grays.First();

            var adjustBlack = (options.UseMeasuredBlack || options.AdjustBlackToTarget) == true;

            var xyzData = new List<XML_DataSet_XYZData>();

            // The darkest gray's XYZ is subtracted from every measurement, so each matrix models
            // only light above black; First throws if that point is absent.
            var minRampPoint = sourceData.First(point => point.Index == minGrayColorIndex);
            var subtract = minRampPoint.XYZ;

            var peakWhite = sourceData.First(point => point.Index == Colorspace.EncodeRGB_Index(peakLevel, peakLevel, peakLevel)).XYZ;
            matrices[0] = new MultiMatrixLevel();

            for (int i = 1; i < grays.Length; i++)
            {
                var grayLevel = grays[i];
                var whiteIndex = Colorspace.EncodeRGB_Index(grayLevel, grayLevel, grayLevel);
                // Single-channel lookups hold the other two channels at the darkest gray level, so
                // the input must contain points measured exactly that way.
                var redIndex = Colorspace.EncodeRGB_Index(grayLevel, subtractLevel, subtractLevel);
                var greenIndex = Colorspace.EncodeRGB_Index(subtractLevel, grayLevel, subtractLevel);
                var blueIndex = Colorspace.EncodeRGB_Index(subtractLevel, subtractLevel, grayLevel);
                var cyanIndex = Colorspace.EncodeRGB_Index(subtractLevel, grayLevel, grayLevel);
                var magentaIndex = Colorspace.EncodeRGB_Index(grayLevel, subtractLevel, grayLevel);
                var yellowIndex = Colorspace.EncodeRGB_Index(grayLevel, grayLevel, subtractLevel);

                var white = sourceData.First(point => point.Index == whiteIndex).XYZ - subtract;
                var red = sourceData.First(point => point.Index == redIndex).XYZ - subtract;
                var green = sourceData.First(point => point.Index == greenIndex).XYZ - subtract;
                var blue = sourceData.First(point => point.Index == blueIndex).XYZ - subtract;

                // Only the first two outputs are used below, as the white point, while the
                // primaries take black-subtracted XYZ scaled against white.Y.
                Formulas.xyz(white.X, white.Y, white.Z, out var whiteXvalue, out var whiteYValue, out var whiteZValue);

                // CalculateYn is turned off before the primaries are set, and each primary
                // receives this level's white.Y as its reference.
                var cal = new CalGamut(grayLevel.ToString())
                {
                    CalculateYn = false,
                };
                cal.Red.SetAll(red.X, red.Y, red.Z, white.Y);
                cal.Green.SetAll(green.X, green.Y, green.Z, white.Y);
                cal.Blue.SetAll(blue.X, blue.Y, blue.Z, white.Y);
                cal.White.SetAll(whiteXvalue, whiteYValue);
                cal.ProcessGamutUpdate();

                matrices[i] = new MultiMatrixLevel(cal, white.Y);
            }

            xyzData = new List<XML_DataSet_XYZData>();
            // Emits grays.Length cubed points with red outermost, so 16 levels give 4096 points.
            // Each point adds the red part of its red level's matrix, the green part of its green
            // level's and the blue part of its blue level's, plus the black offset, so the
            // channels are treated as additive.
            for (int redIndex = 0; redIndex < grays.Length; redIndex++)
                for (int greenIndex = 0; greenIndex < grays.Length; greenIndex++)
                    for (int blueIndex = 0; blueIndex < grays.Length; blueIndex++)
                    {
                        var grayRed = grays[redIndex];
                        var grayGreen = grays[greenIndex];
                        var grayBlue = grays[blueIndex];

                        var redXYZ = matrices[redIndex].Red;
                        var greenXYZ = matrices[greenIndex].Green;
                        var blueXYZ = matrices[blueIndex].Blue;

                        var rgbIndex = Colorspace.EncodeRGB_Index(grayRed, grayGreen, grayBlue);
                        var xyz = redXYZ + greenXYZ + blueXYZ + subtract;
                        var dataSet = new XML_DataSet_XYZData()
                        {
                            IsColorspaceIndex = true,
                            Index = rgbIndex,
                            X = xyz.X,
                            Y = xyz.Y,
                            Z = xyz.Z,
                        };

                        xyzData.Add(dataSet);
                    }

            return xyzData;
        }
    }
}
