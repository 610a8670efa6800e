/*
 * Serialises a 'curv'-type tone curve tag: the prefix, a four-byte point count, then each point as
 * a two-byte value. The constructor picks the signature from an RGBW value and fills an 11-point
 * gamma 2.2 curve. SetPoints replaces that curve with a copy of any table the caller supplies. The
 * default output is 8 + 4 + 22 = 34 bytes, padded to 36.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ClientPlatform
{
    public class ToneReproductionCurve : ICC_Tag
    {
        private const uint tagType = 0x63757276; // 'curv'
        private readonly byte[] dataSignature;
        private ushort[] curvePoints;

        public ToneReproductionCurve(RGBW color)
        {
            List<byte> rawData = new List<byte>();
            rawData.AddRange(BitEndianConverter.GetBytes(tagType, false));
            rawData.AddRange(new byte[4]);
            dataSignature = rawData.ToArray();

            InitColorant(color);
            InitPointGamma2_2();
        }

        private void InitPointGamma2_2()
        {
            const int count = 11;
            curvePoints = new ushort[count];
            for (int iii = 0; iii < count; iii++)
            {
                // Inputs are evenly spaced from 0 to 1 in steps of 0.1; point 5 gives round(65535
                // × 0.5^2.2) = 14263, point 0 gives 0 and point 10 gives 65535.
                float input = (float)iii / (count - 1);
                curvePoints[iii] = Convert.ToUInt16(Math.Round(65535 * Math.Pow(input, 2.2)));
            }
        }

        /// <summary>
        /// Copies element by element, so later changes to ramp do not affect the tag; a null ramp
        /// throws, and an empty one writes a count of zero.
        /// </summary>
        public void SetPoints(ushort[] ramp)
        {
            int howMany = ramp.Length;
            curvePoints = new ushort[howMany];
            for (int iii = 0; iii < howMany; iii++)
            {
                curvePoints[iii] = ramp[iii];
            }
        }

        private void InitColorant(RGBW color)
        {
            // White maps to 'kTRC'; Black, Luminance and any other value leave _TagSignature
            // unchanged, which is zero on a new object.
            switch (color)
            {
                case RGBW.Red:
                    _TagSignature = 0x72545243; // 'rTRC'
                    break;
                case RGBW.Green:
                    _TagSignature = 0x67545243; // 'gTRC'
                    break;
                case RGBW.Blue:
                    _TagSignature = 0x62545243; // 'bTRC'
                    break;
                case RGBW.White:
                    _TagSignature = 0x6B545243; // 'kTRC'
                    break;
            }
        }

        protected override byte[] RawTagData()
        {
            List<byte> tagBytes = new List<byte>();
            tagBytes.AddRange(dataSignature);
            // The count written is the number of points, not the number of bytes.
            tagBytes.AddRange(BitEndianConverter.GetBytes(Convert.ToUInt32(curvePoints.Length), false));
            tagBytes.AddRange(GetCurveBytes());

            return tagBytes.ToArray();
        }


        private byte[] GetCurveBytes()
        {
            List<byte> CurveBytes = new List<byte>();
            foreach (ushort tPoint in curvePoints)
            {
                CurveBytes.AddRange(BitEndianConverter.GetBytes(tPoint, false));
            }
            return CurveBytes.ToArray();
        }
    }
}
