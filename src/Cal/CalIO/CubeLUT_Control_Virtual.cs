using System;
using System.Collections;

namespace Cal.CalIO
{
    /// <summary>
    /// A LUT that holds only the points asked for, at any position of its depth.
    /// </summary>
    public class CubeLUT_Control_Virtual : CubeLUT_Control
    {
        public CubeLUT_Control_Virtual(BitArray activeLUTPoints)
            : base(activeLUTPoints)
        {
        }

        private double MaxPosition { get { return ActiveLUTPoints.Length - 1; } }

        /// <summary>
        /// Makes a point at every combination of the positions, driven at the matching values: the
        /// identity when both are the same. With video levels the drive runs from 16 to 235 of 255.
        /// </summary>
        public void InitPoints(ushort[] positions, ushort[] values, bool isVideoLevels)
        {
            for (int red = 0; red < positions.Length; red++)
                for (int green = 0; green < positions.Length; green++)
                    for (int blue = 0; blue < positions.Length; blue++)
                    {
                        LUT[Colorspace.EncodeRGB_Index(positions[red], positions[green], positions[blue])] =
                            new CubeLUT_Point(GetDrive(values[red], isVideoLevels), GetDrive(values[green], isVideoLevels), GetDrive(values[blue], isVideoLevels));
                    }
        }

        /// <summary>
        /// The point of an 8-bit colour key, at the LUT's depth; an identity point is made when
        /// there is none.
        /// </summary>
        public CubeLUT_Point GetBy8BitIndex(ulong index8)
        {
            ushort red = (ushort)(index8 >> 32), green = (ushort)(index8 >> 16), blue = (ushort)index8;
            ulong key = Colorspace.EncodeRGB_Index(ScaleFrom8Bit(red), ScaleFrom8Bit(green), ScaleFrom8Bit(blue));
            if (!LUT.TryGetValue(key, out var point))
            {
                point = new CubeLUT_Point(red / 2.55, green / 2.55, blue / 2.55);
                LUT[key] = point;
            }
            return point;
        }

        private ushort ScaleFrom8Bit(ushort value)
        {
            return (ushort)Math.Round(value * MaxPosition / 255.0);
        }

        private double GetDrive(ushort value, bool isVideoLevels)
        {
            double drive = value / MaxPosition * 100;
            return isVideoLevels ? (16 + drive * 2.19) / 2.55 : drive;
        }
    }
}
