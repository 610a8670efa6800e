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

            // Round to nearest step of 1/65535
            value = (float)(Math.Round((decimal)value * 65535) / 65535);

            Int16 integer = Convert.ToInt16(Math.Truncate(value));
            UInt16 decimals = Convert.ToUInt16(Math.Round(Math.Abs(value - integer) * 65535f));

            byte[] bytes = new byte[4];
            byte[] integerBytes = BitEndianConverter.GetBytes(integer, false);
            byte[] decimalBytes = BitEndianConverter.GetBytes(decimals, false);

            if (value < 0)
            {
                // Ones complement for all negative numbers integer portion
                if (-1 < value)
                {
                    // Ones complement -0
                    integerBytes[0] = 0xFF;
                    integerBytes[1] = 0xFF;
                }
                // Ones complement for decimal bytes
                decimalBytes[0] = (byte)(~decimalBytes[0]);
                decimalBytes[1] = (byte)(~decimalBytes[1]);
            }
            bytes[0] = integerBytes[0];
            bytes[1] = integerBytes[1];
            bytes[2] = decimalBytes[0];
            bytes[3] = decimalBytes[1];
            return bytes;
        }
    }
}
