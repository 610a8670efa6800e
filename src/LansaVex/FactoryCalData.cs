using System;
using System.Collections.Generic;
using Cal.CalIO;

namespace LansaVex
{
    /// <summary>
    /// A display's factory characterisation (DCD): xyY readings of red, green, blue and gray ramps of
    /// 15 equal steps up to full drive each, and of black.
    /// </summary>
    public class FactoryCalData
    {
        public const int StepCount = 15;

        public FactoryCalData(IxyY[] red, IxyY[] green, IxyY[] blue, IxyY[] gray, IxyY black)
        {
            this.Red = red;
            this.Green = green;
            this.Blue = blue;
            this.Gray = gray;
            this.Black = black;
        }

        public IxyY[] Red { get; private set; }
        public IxyY[] Green { get; private set; }
        public IxyY[] Blue { get; private set; }
        public IxyY[] Gray { get; private set; }
        public IxyY Black { get; private set; }
        public byte Flags { get; set; }

        /// <summary>
        /// The DCD.bin layout: the red, green, blue and gray ramps, then black, each reading x, y, Y as
        /// little-endian floats; then a 12-byte trailer of the int32 step count, the flags byte and
        /// seven reserved bytes.
        /// </summary>
        public byte[] GetBytes()
        {
            var bytes = new List<byte>();
            foreach (var ramp in new[] { Red, Green, Blue, Gray })
            {
                for (int i = 0; i < StepCount; i++)
                {
                    AddReading(bytes, ramp[i]);
                }
            }
            AddReading(bytes, Black);

            bytes.AddRange(BitConverter.GetBytes(StepCount));
            bytes.Add(Flags);
            bytes.AddRange(new byte[7]);
            return bytes.ToArray();
        }

        private static void AddReading(List<byte> bytes, IxyY reading)
        {
            bytes.AddRange(BitConverter.GetBytes((float)reading.x));
            bytes.AddRange(BitConverter.GetBytes((float)reading.y));
            bytes.AddRange(BitConverter.GetBytes((float)reading.Y));
        }
    }
}
