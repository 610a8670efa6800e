using System;
using System.Collections.Generic;
using System.Linq;

namespace Cal.CalIO
{
    /// <summary>
    /// A display model: readings on a full grid of red, green and blue levels, and the XYZ at any
    /// drive between them by trilinear interpolation.
    /// </summary>
    public class DisplayCharacterization
    {
        private readonly double[] levels;
        private readonly XYZ[,,] grid;

        /// <summary>
        /// The readings' positions are 8-bit or 10-bit levels; with video levels, drive 0 to 1 runs
        /// from level 16 to 235 (of 255), else over the whole range.
        /// </summary>
        public DisplayCharacterization(List<XML_DataSet_XYZData> readings, bool is8Bit, bool isVideoLevels)
        {
            double maxLevel = is8Bit ? 255 : 1023;
            double low = isVideoLevels ? 16 / 255.0 * maxLevel : 0;
            double high = isVideoLevels ? 235 / 255.0 * maxLevel : maxLevel;

            var positions = readings.SelectMany(point => new[] { point.RedIndex, point.GreenIndex, point.BlueIndex }).Distinct().OrderBy(position => position).ToList();
            levels = positions.Select(position => (position - low) / (high - low)).ToArray();
            grid = new XYZ[positions.Count, positions.Count, positions.Count];
            foreach (var point in readings)
            {
                grid[positions.IndexOf(point.RedIndex), positions.IndexOf(point.GreenIndex), positions.IndexOf(point.BlueIndex)] = point.XYZ;
            }

            RedReading = GetXYZ(1, 0, 0);
            GreenReading = GetXYZ(0, 1, 0);
            BlueReading = GetXYZ(0, 0, 1);
            PeakReading = GetXYZ(1, 1, 1);
        }

        public XYZ RedReading { get; private set; }
        public XYZ GreenReading { get; private set; }
        public XYZ BlueReading { get; private set; }
        public XYZ PeakReading { get; private set; }

        /// <summary>
        /// The XYZ the display shows at a drive of 0 to 1 on each channel.
        /// </summary>
        public XYZ GetXYZ(double red, double green, double blue)
        {
            GetCell(red, out int r, out double tr);
            GetCell(green, out int g, out double tg);
            GetCell(blue, out int b, out double tb);

            double X = 0, Y = 0, Z = 0;
            for (int corner = 0; corner < 8; corner++)
            {
                int dr = corner & 1, dg = (corner >> 1) & 1, db = (corner >> 2) & 1;
                double weight = (dr == 1 ? tr : 1 - tr) * (dg == 1 ? tg : 1 - tg) * (db == 1 ? tb : 1 - tb);
                XYZ reading = grid[r + dr, g + dg, b + db];
                X += weight * reading.X;
                Y += weight * reading.Y;
                Z += weight * reading.Z;
            }

            return new XYZ(X, Y, Z);
        }

        private void GetCell(double drive, out int cell, out double fraction)
        {
            drive = Math.Max(levels[0], Math.Min(drive, levels[levels.Length - 1]));
            cell = 0;
            while (cell < levels.Length - 2 && levels[cell + 1] <= drive)
                cell++;
            fraction = (drive - levels[cell]) / (levels[cell + 1] - levels[cell]);
        }
    }
}
