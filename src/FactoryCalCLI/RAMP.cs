/*
 * A per-channel gamma ramp of 256 16-bit entries for red, green and blue, laid out for marshalling
 * as three fixed-size arrays. It converts to and from a byte buffer holding red, then green, then
 * blue values, compares by content and can force each channel into a strictly increasing curve.
 * Copies of the struct share the same arrays, so LegalizeRamps or any change through one copy
 * shows in all.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace FactoryCalCLI
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]

    public struct RAMP : IRamp
    {
        public const Int32 RampSize = 256;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = RampSize)]
        public ushort[] Red;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = RampSize)]
        public ushort[] Green;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = RampSize)]
        public ushort[] Blue;

        public RAMP(byte[] sourceBytes)
        {
            // Exactly 256 entries x 2 bytes x 3 channels = 1536 bytes are required; red starts at
            // 0, green at 512 and blue at 1024.
            if (sourceBytes.Length != (RampSize * 2) * 3)
                throw new Exception("byte array cannot be converted to gamma ramp");

            this.Red = ReadRamp(sourceBytes, 0);
            this.Green = ReadRamp(sourceBytes, (RampSize * 2));
            this.Blue = ReadRamp(sourceBytes, ((RampSize * 2) * 2));
        }
        
        public byte[] ToBytes()
        {
            var output = new List<byte>();
            output.AddRange(ArrayToBytes(this.Red));
            output.AddRange(ArrayToBytes(this.Green));
            output.AddRange(ArrayToBytes(this.Blue));
            return output.ToArray();
        }

        /// <summary>
        /// Identity ramp: entry i is i/255 of 65535, truncated toward zero, so entry 0 is 0 and
        /// entry 255 is 65535.
        /// </summary>
        public static RAMP GetDefaultRamp()
        {
            return new RAMP
            {
                Red = BuildDefaultRamp(),
                Green = BuildDefaultRamp(),
                Blue = BuildDefaultRamp(),
            };
        }

        private static ushort[] BuildDefaultRamp()
        {
            var linearGrayScale = new ushort[RampSize];
            for (int i = 0; i < RampSize; i++)
            {
                var percent = i / (double)0xff;
                var value = (ushort)(percent * 0xffff);

                linearGrayScale[i] = value;
            }
            return linearGrayScale;
        }

        private static ushort[] ReadRamp(byte[] sourceBytes, int sourceIndex)
        {
            var ramp = new ushort[RampSize];
            for (int i = 0; i < RampSize; i++)
            {
                // BitConverter reads in machine byte order, and ArrayToBytes writes the same way,
                // so ToBytes and this constructor round-trip.
                ramp[i] = BitConverter.ToUInt16(sourceBytes, sourceIndex);
                sourceIndex += 2;
            }
            return ramp;
        }

        private static List<byte> ArrayToBytes(ushort[] rampSection)
        {
            List<byte> bytes = new List<byte>();
            for (int i = 0; i < rampSection.Length; i++)
            {
                bytes.AddRange(BitConverter.GetBytes(rampSection[i]));
            }
            return bytes;
        }

        /// <summary>
        /// Compares the first 256 entries of each channel in turn and stops at the first
        /// difference.
        /// </summary>
        public static bool operator ==(RAMP lhStruct, RAMP rhStruct)
        {
            if (!AreArrayEqual(lhStruct.Red, rhStruct.Red))
                return false;

            if (!AreArrayEqual(lhStruct.Green, rhStruct.Green))
                return false;

            if (!AreArrayEqual(lhStruct.Blue, rhStruct.Blue))
                return false;

            return true;
        }

        private static bool AreArrayEqual(ushort[] lhArray, ushort[] rhArray)
        {
            for (int i = 0; i < RampSize; i++)
            {
                if (lhArray[i] != rhArray[i])
                    return false;
            }
            return true;
        }

        public static bool operator !=(RAMP lhStruct, RAMP rhStruct)
        {
            return !(lhStruct == rhStruct);
        }

        /// <summary>
        /// Mixes the channels' entries interleaved, so ramps that compare equal also hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            var hash = new HashCode();
            for (int i = 0; i < RampSize; i++)
            {
                hash.Add(Red[i]);
                hash.Add(Green[i]);
                hash.Add(Blue[i]);
            }
            return hash.ToHashCode();
        }

        public override bool Equals(object obj)
        {
            // Only a boxed RAMP can be equal; any other type, including another IRamp, returns
            // false.
            if (obj == null || obj.GetType() != typeof(RAMP))
                return false;

            return this == (RAMP)obj;
        }

        /// <summary>
        /// Takes the gamma ramps and makes sure they are straigntly increasing.
        /// </summary>
        /// <returns>Returns true if no ramps were clipped.</returns>
        public bool LegalizeRamps()
        {
            bool corrected = false;

            legalizeRamp(this.Red, ref corrected);
            legalizeRamp(this.Green, ref corrected);
            legalizeRamp(this.Blue, ref corrected);

            return !corrected;
        }

        /// <summary>
        /// Runs two passes over one channel with a minimum step of 64. The forward pass sets entry
        /// 0 to 0 and raises any entry closer than 64 above its predecessor to predecessor + 64,
        /// using 65535 if that sum wraps. The backward pass lowers any entry within 64 of its
        /// successor to successor - 64, using 0 if that would wrap below zero. Example: 0, 30, 200
        /// becomes 0, 64, 200 in the forward pass, and the backward pass leaves it unchanged.
        /// </summary>
        private static void legalizeRamp(ushort[] ramp, ref bool corrected)
        {
            var offset = (ushort)64;
            ramp[0] = 0;
            for (int i = 1; i < ramp.Length; i++)
            {
                if (ramp[i - 1] >= ramp[i] - offset)
                {
                    var tmp = (ushort)(ramp[i - 1] + offset);
                    ramp[i] = tmp < ramp[i] ? (ushort)0xffff : tmp;
                    corrected = true;
                }
            }

            for (int i = ramp.Length - 2; i >= 0; i--)
            {
                if (ramp[i + 1] < ramp[i] + offset)
                {
                    var tmp = (ushort)(ramp[i + 1] - offset);
                    ramp[i] = tmp > ramp[i] ? (ushort)0 : tmp;
                    corrected = true;
                }
            }

        }

        /// <summary>
        /// The interface hands out the same arrays, not copies.
        /// </summary>
        ushort[] IRamp.Red { get { return this.Red; } }
        ushort[] IRamp.Green { get { return this.Green; } }
        ushort[] IRamp.Blue { get { return this.Blue; } }
    }
}
