/*
 * Carries the colorants, tone curves, version and names that ICC_Creator turns into a profile. It
 * is built either empty or from a raw byte block.
 */
using System;

namespace ClientPlatform
{
    public class ICC_Matrix_Data
    {
        public ICC_Colorant_Data ICC_Colorants;
        public ICC_TRC ICC_Ramps;
        public ICC_Version Version { get; set; }
        public string Model { get; set; }
        public string Manufacturer { get; set; }

        public ICC_Matrix_Data()
        {
            Version = ICC_Version.ICC_v4;
            ICC_Colorants = new ICC_Colorant_Data();
            ICC_Ramps = new ICC_TRC();
        }

        /// <summary>
        /// Expects the marshalled colorant struct followed directly by the marshalled curve struct.
        /// If rawBytes is shorter than their combined size, Array.Copy throws; extra bytes are
        /// ignored.
        /// </summary>
        public ICC_Matrix_Data(byte[] rawBytes)
        {
            Version = ICC_Version.ICC_v2;
            int colorantByteCount = System.Runtime.InteropServices.Marshal.SizeOf(typeof(ICC_Colorant_Data));
            int trcByteCount = System.Runtime.InteropServices.Marshal.SizeOf(typeof(ICC_TRC));

            byte[] colorantBytes = new byte[colorantByteCount];
            byte[] trcBytes = new byte[trcByteCount];

            Array.Copy(rawBytes, 0, colorantBytes, 0, colorantByteCount);
            Array.Copy(rawBytes, colorantByteCount, trcBytes, 0, trcByteCount);

            ICC_Colorants = Utility.GetObjectFromBytes<ICC_Colorant_Data>(colorantBytes);
            ICC_Ramps = Utility.GetObjectFromBytes<ICC_TRC>(trcBytes);
        }
    }
}
