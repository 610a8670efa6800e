using System;
using System.Linq;
using System.Text;

namespace ClientPlatform
{
    public static class ICC_Number_Format
    {
        public static byte[] ConvertTo_s15Fixed16(float value)
        {
            // set NAN's to zero.
            if (float.IsNaN(value))
                value = 0f;

            // Bound values to range -32768 to 32767
            value = Math.Max(-32768f, value);
            value = Math.Min(value, 32767f);

            // Round to nearest step of 1/65536
            value = (float)(Math.Round((decimal)value * 65536) / 65536);

            // Two's complement: the integer portion is the floor, the fraction counts up from it
            Int16 integer = Convert.ToInt16(Math.Floor(value));
            UInt16 decimals = Convert.ToUInt16(Math.Round((value - integer) * 65536f));

            byte[] bytes = new byte[4];
            byte[] integerBytes = BitEndianConverter.GetBytes(integer, false);
            byte[] decimalBytes = BitEndianConverter.GetBytes(decimals, false);

            bytes[0] = integerBytes[0];
            bytes[1] = integerBytes[1];
            bytes[2] = decimalBytes[0];
            bytes[3] = decimalBytes[1];
            return bytes;
        }
    }
}
