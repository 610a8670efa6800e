/*
 * Reads a binary file of float xyY measurements and turns it into a display characterization. The
 * bytes hold four ramps of 12-byte records, red, green, blue and gray in that order, followed by
 * one black record. The ramps become XYZ points at evenly spaced 8-bit levels and pass through
 * DCD_To_Preset.RampsToProfile, which expands them into a full grid. GetProfile changes the array
 * it is given.
 */
using Cal.CalIO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace FactoryCalCLI
{
    public static class PELBENEX_BinToProfile
    {
        public static DisplayCharacterization GetDisplayCharacterization(string path)
        {
            return GetProfile(File.ReadAllBytes(path));
        }

        /// <summary>
        /// A record is three 4-byte floats read with BitConverter in machine byte order: x, y, then
        /// Y. X and Z are recomputed from them on every read.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct xyY_Bin : IxyY
        {
            public xyY_Bin(byte[] bytes, int start)
            {
                if (bytes == null)
                    throw new ArgumentNullException(nameof(bytes));
                // Twelve bytes must remain from start; otherwise it throws instead of reading a
                // partial record.
                if (bytes.Length >= start + 12)
                {
                    this.x = BitConverter.ToSingle(bytes, start);
                    this.y = BitConverter.ToSingle(bytes, start + 4);
                    this.Y = BitConverter.ToSingle(bytes, start + 8);
                }
                else
                {
                    throw new ArgumentOutOfRangeException(nameof(start), $@"Start value is less than 12 bytes from the end of the array.");
                }
            }
            public double x { get; set; }
            public double y { get; set; }
            public double Y { get; set; }
            public double X { get
                {
                    Formulas.XZ(x, y, Y, out var X, out var Z);
                    return X;
                } 
            }
            public double Z { get
                {
                    Formulas.XZ(x, y, Y, out var X, out var Z);
                    return Z;
                } 
            }
        }

        public static DisplayCharacterization GetProfile(byte[] bytes)
        {
            // The byte eight from the end is zeroed in the caller's array before the 16-bit sum is
            // taken.
            var flags_0x02 = bytes[bytes.Length - 8];
            bytes[bytes.Length - 8] = 0;
            var checesum = CalculateCheckSum16(bytes);

            int steps = BitConverter.ToInt32(bytes, bytes.Length - 12);
            steps = 0x0f;
            int currentIndex = 0;

            var redRamp = GetReadRamp(bytes, currentIndex, steps, out currentIndex);
            var greenRamp = GetReadRamp(bytes, currentIndex, steps, out currentIndex);
            var blueRamp = GetReadRamp(bytes, currentIndex, steps, out currentIndex);
            var greyScale = GetReadRamp(bytes, currentIndex, steps, out currentIndex);
            // Four ramps of 15 records at 12 bytes each take 720 bytes, so the black record starts
            // at offset 720.
            var blackPoint = new xyY_Bin(bytes, currentIndex);

            List<XML_DataSet_XYZData> imported = new List<XML_DataSet_XYZData>();

            // Black is added first at 0,0,0, making it the darkest gray that RampsToProfile sees.
            imported.Add(new XML_DataSet_XYZData(new XYZ(blackPoint), 0, 0, 0));
            for (int i = 1; i <= steps; i++)
            {
                // Entry i-1 maps to level round(i/15 x 255), that is 17, 34 ... 255. Each level
                // adds red, green, blue and gray points whose other channels are 0, the same level
                // as the black point.
                byte level = (byte)Math.Round(i / (double)steps * 255);
                var redData = new XML_DataSet_XYZData(new XYZ(redRamp[i - 1]), level, 0, 0);
                imported.Add(redData);

                var greenData = new XML_DataSet_XYZData(new XYZ(greenRamp[i - 1]), 0, level, 0);
                imported.Add(greenData);

                var blueData = new XML_DataSet_XYZData(new XYZ(blueRamp[i - 1]), 0, 0, level);
                imported.Add(blueData);

                var grayData = new XML_DataSet_XYZData(new XYZ(greyScale[i - 1]), level, level, level);
                imported.Add(grayData);
            }
            var options = new OptionsMaster("ImportOptions") { Is8Bit = true, IsVideoLevels = false };
            return new DisplayCharacterization(DCD_To_Preset.RampsToProfile(imported, options), true, false);
        }

        /// <summary>
        /// Reads count consecutive records and reports the offset just past them through end, so
        /// the next ramp starts where this one stops.
        /// </summary>
        private static xyY_Bin[] GetReadRamp(byte[] bytes, int start, int count, out int end)
        {
            var ramp = new xyY_Bin[count];
            for (int i = 0; i < count; i++)
            {
                ramp[i] = new xyY_Bin(bytes, start + (i * 12));
            }
            end = start + (count * 12);
            return ramp;
        }

        private static byte CalculateCheckSum(byte[] bytes)
        {
            int checkSum = 0x00;
            for (int i = 0; i < bytes.Length; i++)
            {
                checkSum += bytes[i];
            }
            return (byte)(~(byte)(checkSum & 0xff) + 1);
        }

        /// <summary>
        /// Sums the array as 16-bit words, counting a trailing odd byte alone and wrapping on
        /// overflow. It returns the two's-complement negation, so the sum plus the result wraps to
        /// zero.
        /// </summary>
        private static ushort CalculateCheckSum16(byte[] bytes)
        {
            ushort checkSum = 0x00;
            for (int i = 0; i < bytes.Length; i += 2)
            {
                ushort value;
                if (i + 1 < bytes.Length)
                    value = BitConverter.ToUInt16(bytes, i);
                else
                    value = bytes[i];
                checkSum += value;
            }
            return (ushort)(~(ushort)(checkSum & 0xffff) + 1);
        }
    }
}
