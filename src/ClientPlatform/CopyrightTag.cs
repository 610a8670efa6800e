/*
 * Builds the raw bytes of an ICC 'cprt' tag of type 'text': the constructor prebuilds an
 * eight-byte prefix and a default notice carrying the current year, and RawTagData appends the
 * notice to that prefix as null-terminated ASCII.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ClientPlatform
{
    public class CopyrightTag : ICC_Tag
    {
        private const uint tagType = 0x74657874;   // 'text'
        private readonly byte[] dataSignature;
        private string _Copyright;

        public CopyrightTag()
        {
            _TagSignature = 0x63707274; // 'cprt'

            List<byte> rawData = new List<byte>();
            rawData.AddRange(BitEndianConverter.GetBytes(tagType, false));
            // Four zero bytes after the type signature fill the reserved field.
            rawData.AddRange(new byte[4]);
            dataSignature = rawData.ToArray();

            _Copyright = "PelmeZa Inc, " + DateTime.Now.Year;
        }

        #region Properties and Methods
        public string Copyright
        {
            get { return _Copyright; }
            set { _Copyright = value; }
        }

        protected override byte[] RawTagData()
        {
            List<byte> tagBytes = new List<byte>();
            tagBytes.AddRange(dataSignature);
            tagBytes.AddRange(GetASCII_Bytes());

            return tagBytes.ToArray();
        }


        private byte[] GetASCII_Bytes()
        {
            List<byte> AsciiBytes = new List<byte>();
            byte[] srcBytes = System.Text.Encoding.ASCII.GetBytes(_Copyright);
            AsciiBytes.AddRange(srcBytes);
            AsciiBytes.Add(0);
            return AsciiBytes.ToArray();
        }
        #endregion
    }
}
