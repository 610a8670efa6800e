/*
 * Serialises the version-4 profile header. It writes the same inherited fields in the same order
 * as ICCV2_Header, then 16 profile ID bytes and 28 padding bytes. Only the BCD version 4.2 and the
 * padding are set here; _ProfileSize keeps whatever value the base class gives it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ClientPlatform
{
    public class ICCV4_Header : ICC_Header
    {
        // http://www.color.org/v4spec/ICC.1-2010-12.pdf page 17
        public const uint ProfileVersionData = 0x04200000; // bcd 4.2

        /// <summary>
        /// Allocated as zeros and not filled anywhere in this class, so the profile ID field is
        /// written exactly as allocated.
        /// </summary>
        private byte[] _ProfileIDChecksum = new byte[16];

        public ICCV4_Header()
        {
            // 0x04200000 holds major version 4 in the top byte and minor version 2 in the high
            // nibble of the next byte.
            _ProfileVersion = ProfileVersionData; // bcd 4.2
            _Padding = new byte[28];
        }

        public override byte[] GetBytes()
        {
            // Must stay field-for-field identical to ICCV2_Header up to _ProfileCreator; only the
            // tail after it differs.
            List<byte> outBytes = new List<byte>();
            outBytes.AddRange(BitEndianConverter.GetBytes(_ProfileSize, false));
            outBytes.AddRange(BitEndianConverter.GetBytes(_CMM_TypeSig, false));
            outBytes.AddRange(BitEndianConverter.GetBytes(_ProfileVersion, false));
            outBytes.AddRange(BitEndianConverter.GetBytes((uint)_DeviceClassSig, false)); // Colorimetric Display Profile
            outBytes.AddRange(BitEndianConverter.GetBytes((uint)_DataColorSpace, false)); // input is RGB
            outBytes.AddRange(BitEndianConverter.GetBytes((uint)_ProfileConnectionSpace, false));// Profile connection space is in XYZ
            outBytes.AddRange(_CreationDate.GetBytes());
            outBytes.AddRange(BitEndianConverter.GetBytes(acspSignature, false));
            outBytes.AddRange(BitEndianConverter.GetBytes((uint)_PrimaryPlatform, false));
            outBytes.AddRange(BitEndianConverter.GetBytes(_CMM_Flags, false));
            outBytes.AddRange(BitEndianConverter.GetBytes(_DeviceManufacturer, false));
            outBytes.AddRange(BitEndianConverter.GetBytes(_DeviceModel, false));
            outBytes.AddRange(BitEndianConverter.GetBytes(_MediaFlags, false));
            outBytes.AddRange(BitEndianConverter.GetBytes((uint)_RenderingIntent, false));

            // illuminant XYZ (CIE Standard Illuminant D50)
            outBytes.AddRange(_D50.GetBytes());

            outBytes.AddRange(BitEndianConverter.GetBytes(_ProfileCreator, false));

            // Zeros
            outBytes.AddRange(_ProfileIDChecksum);
            // Profile ID plus padding come to 16 + 28 = 44 bytes, the same tail length that
            // ICCV2_Header writes as one block.
            outBytes.AddRange(_Padding);

            return outBytes.ToArray();
        }
    }
}
