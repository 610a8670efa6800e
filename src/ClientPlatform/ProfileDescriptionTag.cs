/*
 * Serialises the v2 profile description as a 'desc'-type tag under the 'desc' signature. It writes
 * the prefix, an ASCII byte count, the zero-terminated ASCII text and then 78 zero bytes for the
 * Unicode and Mac sections. Example: "Abc" gives 8 + 4 + 3 + 1 + 8 + 70 = 94 bytes, which TagData
 * pads to 96.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ClientPlatform
{
    public class ProfileDescriptionTag : ICC_Tag, IDescription_Tag
    {
        private const uint tagType = 0x64657363; // 'desc'
        private readonly byte[] dataSignature;
        private string _Description = "";

        public ProfileDescriptionTag()
        {
            _TagSignature = tagType;//desc

            List<byte> rawData = new List<byte>();
            rawData.AddRange(BitEndianConverter.GetBytes(tagType, false));
            rawData.AddRange(new byte[4]);
            dataSignature = rawData.ToArray();
        }

        #region Propertied & Methods
        public string Description
        {
            get { return _Description; }
            // A null value is ignored, keeping the previous text rather than clearing it.
            set { if (value != null) _Description = value; }
        }

        protected override byte[] RawTagData()
        {
            List<byte> tagBytes = new List<byte>();
            tagBytes.AddRange(dataSignature);
            tagBytes.AddRange(GetASCII_Bytes());
            tagBytes.AddRange(GetUnicodeSection()); // section potentially doesn't even exist and section probably isn't used by the display
            tagBytes.AddRange(GetMacSection()); // section is outdated

            return tagBytes.ToArray();
        }


        private byte[] GetASCII_Bytes()
        {
            List<byte> AsciiBytes = new List<byte>();
            byte[] srcBytes = System.Text.Encoding.ASCII.GetBytes(_Description);
            // The count includes the terminating zero, so "Abc" is written as 4; count and text
            // come from the same encoded array.
            AsciiBytes.AddRange(BitEndianConverter.GetBytes(Convert.ToUInt32(srcBytes.Length + 1), false));
            AsciiBytes.AddRange(srcBytes);

            // 0 terminate string
            AsciiBytes.Add(0);

            return AsciiBytes.ToArray();
        }
        #endregion

        private byte[] GetUnicodeSection()
        {
            // Always eight zero bytes, whatever the description holds.
            return new byte[8];
        }

        private byte[] GetMacSection()
        {
            // Seventy zero bytes; together with the Unicode section this makes the same 78 bytes
            // that TextDescriptionTag writes in three pieces.
            return new byte[70];
        }

    }
}
