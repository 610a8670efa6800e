/*
 * Converts primitive values to byte arrays in a byte order the caller picks. Each GetBytes
 * overload takes BitConverter's output, which is in the machine's own order, and passes it through
 * ReverseAsNeeded. Callers in this program pass false to get big-endian bytes, so on a
 * little-endian host the int 1 becomes 00 00 00 01.
 */
using System;
using System.Linq;

namespace ClientPlatform
{
    public static class BitEndianConverter
    {
        public static byte[] GetBytes(bool value, bool littleEndian)
        {
            return ReverseAsNeeded(BitConverter.GetBytes(value), littleEndian);
        }
        public static byte[] GetBytes(char value, bool littleEndian)
        {
            return ReverseAsNeeded(BitConverter.GetBytes(value), littleEndian);
        }
        public static byte[] GetBytes(double value, bool littleEndian)
        {
            return ReverseAsNeeded(BitConverter.GetBytes(value), littleEndian);
        }
        public static byte[] GetBytes(float value, bool littleEndian)
        {
            return ReverseAsNeeded(BitConverter.GetBytes(value), littleEndian);
        }
        public static byte[] GetBytes(int value, bool littleEndian)
        {
            return ReverseAsNeeded(BitConverter.GetBytes(value), littleEndian);
        }
        public static byte[] GetBytes(long value, bool littleEndian)
        {
            return ReverseAsNeeded(BitConverter.GetBytes(value), littleEndian);
        }
        public static byte[] GetBytes(short value, bool littleEndian)
        {
            return ReverseAsNeeded(BitConverter.GetBytes(value), littleEndian);
        }
        public static byte[] GetBytes(uint value, bool littleEndian)
        {
            return ReverseAsNeeded(BitConverter.GetBytes(value), littleEndian);
        }
        public static byte[] GetBytes(ulong value, bool littleEndian)
        {
            return ReverseAsNeeded(BitConverter.GetBytes(value), littleEndian);
        }
        public static byte[] GetBytes(ushort value, bool littleEndian)
        {
            return ReverseAsNeeded(BitConverter.GetBytes(value), littleEndian);
        }

        /// <summary>
        /// Reverses only when the requested order differs from the host's order; otherwise it
        /// returns the same array instance. Single-byte results such as a bool come out the same
        /// either way.
        /// </summary>
        private static byte[] ReverseAsNeeded(byte[] bytes, bool wantsLittleEndian)
        {
            if (wantsLittleEndian == BitConverter.IsLittleEndian)
                return bytes;

            return bytes.Reverse().ToArray();
        }
    }
}
