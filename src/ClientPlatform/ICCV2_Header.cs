/*
 * Serialises the version-2 profile header. It writes each inherited header field in a fixed order
 * and then 44 zero bytes. The constructor sets the size to 0 and the BCD version to 2.0. GetBytes
 * writes _ProfileSize as it stands; this class never computes it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ClientPlatform
{
    public class ICCV2_Header : ICC_Header
    {
        /// <summary>
        /// BCD layout: major version 2 in the top byte, with the minor and bug-fix nibbles zero.
        /// </summary>
        public const uint ProfileVersionData = 0x02000000; // bcd 2.0

        public ICCV2_Header()
        {
            _ProfileSize = 0;
            _ProfileVersion = ProfileVersionData; // bcd 2.0
            // These 44 bytes match ICCV4_Header's 16 profile ID bytes plus 28 padding bytes, so
            // both header classes write the same number of bytes after the creator field.
            _Padding = new byte[44]; // 28 profile bytes left and 16 profile bytes are profile checksum
        }

        public override byte[] GetBytes()
        {
            // The order of these AddRange calls is the on-disk field order; moving or dropping one
            // shifts every later field.
            List<byte> outBytes = new List<byte>();
            outBytes.AddRange(BitEndianConverter.GetBytes(_ProfileSize, false));
            outBytes.AddRange(BitEndianConverter.GetBytes(_CMM_TypeSig, false));
            outBytes.AddRange(BitEndianConverter.GetBytes(_ProfileVersion, false));
            // Enum fields are cast to uint so they go through the same four-byte overload as the
            // plain signature fields.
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

            outBytes.AddRange(_Padding);
            return outBytes.ToArray();
        }
    }
}
