/*
 * An XYZ triple written as three s15Fixed16 values in X, Y, Z order, 12 bytes in all, with the
 * clamping and rounding that this conversion applies.
 */
using System.Collections.Generic;

namespace ClientPlatform
{
    public struct ICC_XYZ
    {
        public float X;
        public float Y;
        public float Z;
        public byte[] GetBytes()
        {
            var bytes = new List<byte>();
            bytes.AddRange(ICC_Number_Format.ConvertTo_s15Fixed16(X));
            bytes.AddRange(ICC_Number_Format.ConvertTo_s15Fixed16(Y));
            bytes.AddRange(ICC_Number_Format.ConvertTo_s15Fixed16(Z));
            return bytes.ToArray();
        }
    }
}
