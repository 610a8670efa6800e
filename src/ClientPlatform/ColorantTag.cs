/*
 * Serialises one ICC XYZ-type tag that holds a single XYZ triple, and picks its tag signature from
 * an RGBW value. Both constructors build the same eight-byte prefix, made of the type signature
 * and four zero bytes, and then call InitColorant, which sets the signature and stores the colour
 * and the triple. RawTagData appends the triple's bytes to that prefix on every call. Edits made
 * through X, Y, Z or SetXYZ therefore show up in the next serialisation.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ClientPlatform
{
    // http://www.color.org/v2Profiles_1.pdf

    public class ColorantTag : ICC_Tag
    {
        private const uint tagType = 0x58595A20; // 'XYZ '
        /// <summary>
        /// Type signature followed by four zero bytes; built once and reused by every RawTagData
        /// call.
        /// </summary>
        private readonly byte[] dataSignature;
        private ICC_XYZ _ColorantLocation;
        private RGBW TagColor;

        public ColorantTag(RGBW color)
        {
            List<byte> rawData = new List<byte>();
            rawData.AddRange(BitEndianConverter.GetBytes(tagType, false));
            rawData.AddRange(new byte[4]);
            dataSignature = rawData.ToArray();

            // Without a chromacity argument the stored triple starts as default(ICC_XYZ).
            InitColorant(color, default(ICC_XYZ));
        }
        public ColorantTag(RGBW color, ICC_XYZ chromacity)
        {
            List<byte> rawData = new List<byte>();
            rawData.AddRange(BitEndianConverter.GetBytes(tagType, false));
            rawData.AddRange(new byte[4]);
            dataSignature = rawData.ToArray();

            InitColorant(color, chromacity);
        }

        private void InitColorant(RGBW color, ICC_XYZ chromacity)
        {
            // A value with no case leaves _TagSignature unchanged, which is zero on a new object.
            switch (color)
            {
                case RGBW.Red:
                    _TagSignature = 0x7258595A; // 'rXYZ'
                    break;
                case RGBW.Green:
                    _TagSignature = 0x6758595A; // 'gXYZ'
                    break;
                case RGBW.Blue:
                    _TagSignature = 0x6258595A; // 'bXYZ'
                    break;
                case RGBW.White:
                    _TagSignature = 0x77747074; // 'wtpt'
                    break;
                case RGBW.Black:
                    _TagSignature = 0x626B7074; // 'bkpt'
                    break;
                case RGBW.Luminance:
                    _TagSignature = 0x6C756D69; // 'lumi'
                    break;
            }

            TagColor = color;
            _ColorantLocation = chromacity;
        }

        /// <summary>
        /// Result length is the eight prefix bytes plus whatever _ColorantLocation.GetBytes
        /// returns; ICC_Tag.TagData later pads it to a multiple of four.
        /// </summary>
        protected override byte[] RawTagData()
        {
            List<byte> tagBytes = new List<byte>();
            tagBytes.AddRange(dataSignature);
            tagBytes.AddRange(_ColorantLocation.GetBytes());

            return tagBytes.ToArray();
        }

        #region Properties And Methods
        public float X
        {
            get { return _ColorantLocation.X; }
            set { _ColorantLocation.X = value; }
        }

        public float Y
        {
            get { return _ColorantLocation.Y; }
            set { _ColorantLocation.Y = value; }
        }

        public float Z
        {
            get { return _ColorantLocation.Z; }
            set { _ColorantLocation.Z = value; }
        }

        public float x
        {
            get
            {
                double x, y, z;
                // Recomputes all three outputs from the current X, Y and Z on every read and
                // returns only the first.
                Cal.CalIO.Formulas.xyz(X, Y, Z, out x, out y, out z);
                return (float)x;
            }
        }

        public float y
        {
            get
            {
                double x, y, z;
                // Same call as in x, recomputed on every read; only the second output is returned.
                Cal.CalIO.Formulas.xyz(X, Y, Z, out x, out y, out z);
                return (float)y;
            }
        }

        public void SetXYZ(float X, float Y, float Z)
        {
            _ColorantLocation.X = X;
            _ColorantLocation.Y = Y;
            _ColorantLocation.Z = Z;
        }
        #endregion
    }
}
