/*
 * Assembles a complete profile file: a header from a subclass, a tag table and the tag bodies, a
 * big-endian total length and an MD5 profile ID. The constructor adds twelve tags to _Tags in a
 * fixed order, and that order is also their order in the table and the body. The colorant and
 * curve tags are public so ICC_Creator can fill them, and BalanceMatrix rewrites the colorants
 * using chadTag before the bytes are produced. GetBytes relies on GetTagBytes for everything after
 * the header, and WriteProfile saves GetBytes' result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using Cal.CalIO;

namespace ClientPlatform
{
    public abstract class ICC_Profile
    {
        /// <summary>
        /// The white tag is preset to D50, and BalanceMatrix does not change it.
        /// </summary>
        public readonly ColorantTag WhiteTag = new ColorantTag(RGBW.White) { X = (float)D50.X, Y = (float)D50.Y, Z = (float)D50.Z };
        public readonly ColorantTag BlackTag = new ColorantTag(RGBW.Black);
        public readonly ColorantTag RedTag = new ColorantTag(RGBW.Red);
        public readonly ColorantTag GreenTag = new ColorantTag(RGBW.Green);
        public readonly ColorantTag BlueTag = new ColorantTag(RGBW.Blue);
        public readonly ColorantTag LumiTag = new ColorantTag(RGBW.Luminance, new ICC_XYZ() { X = 100f, Y = 100f, Z = 100f });
        public readonly ChromaticAdaptationTag chadTag = new ChromaticAdaptationTag();
        public readonly ToneReproductionCurve RedTRC = new ToneReproductionCurve(RGBW.Red);
        public readonly ToneReproductionCurve GreenTRC = new ToneReproductionCurve(RGBW.Green);
        public readonly ToneReproductionCurve BlueTRC = new ToneReproductionCurve(RGBW.Blue);

        protected List<ICC_Tag> _Tags = new List<ICC_Tag>();
        protected ICC_Header _Header;
        /// <summary>
        /// Kept apart from _Tags so the description properties can reach these tags by a type test.
        /// </summary>
        readonly ICC_Tag _Description;
        readonly ICC_Tag _ManufacturerDescription;
        readonly ICC_Tag _ModelDescription;

        public double Version { get; protected set; }

        public ICC_Profile(ICC_Tag description, ICC_Tag manufacturerDescription, ICC_Tag modelDescription)

        {
            _Description = description;
            _ManufacturerDescription = manufacturerDescription;
            _ModelDescription = modelDescription;

            _Tags.Add(manufacturerDescription);
            _Tags.Add(modelDescription);
            _Tags.Add(WhiteTag);
            _Tags.Add(BlackTag);
            _Tags.Add(RedTRC);
            _Tags.Add(GreenTRC);
            _Tags.Add(BlueTRC);
            _Tags.Add(RedTag);
            _Tags.Add(GreenTag);
            _Tags.Add(BlueTag);
            _Tags.Add(chadTag);
            _Tags.Add(description);
        }

        public ICC_Header Header { get { return _Header; } }

        /// <summary>
        /// The header must be at least 100 bytes long, because this method writes the size into
        /// bytes 0 to 3 and the hash into bytes 84 to 99.
        /// </summary>
        public virtual byte[] GetBytes()
        {
            MD5CryptoServiceProvider hasher = new MD5CryptoServiceProvider();
            List<byte> profileBytes = new List<byte>();
            profileBytes.AddRange(_Header.GetBytes());
            profileBytes.AddRange(GetTagBytes());

            byte[] bytes = profileBytes.ToArray();
            // The length covers header plus tags and is written big-endian over the header's first
            // four bytes.
            byte[] length = BitEndianConverter.GetBytes(Convert.ToUInt32(bytes.Length), false);
            for (int i = 0; i < 4; i++)
                bytes[i] = length[i];

            // The hash is taken over a copy in which the header's profile flags (bytes 44 to 47)
            // and rendering intent (bytes 64 to 67) are zeroed, following the ICC profile ID
            // definition.
            byte[] hashBytes = new byte[bytes.Length];
            bytes.CopyTo(hashBytes, 0);
            hashBytes[44] = 0;
            hashBytes[45] = 0;
            hashBytes[46] = 0;
            hashBytes[47] = 0;

            hashBytes[64] = 0;
            hashBytes[65] = 0;
            hashBytes[66] = 0;
            hashBytes[67] = 0;
            hasher.ComputeHash(hashBytes);

            // The 16-byte MD5 digest goes into the returned array at offset 84, not into the
            // hashed copy.
            int startingPosition = 84;
            for (int i = 0; i < 16; i++)
                bytes[i + startingPosition] = hasher.Hash[i];

            return bytes;
        }

        /// <summary>
        /// OpenOrCreate keeps an existing file, so SetLength trims it to the new size before
        /// writing; without that step, a longer old file would keep trailing bytes.
        /// </summary>
        public void WriteProfile(string path)
        {
            byte[] bytes = this.GetBytes();

            FileStream stream;
            using (stream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
            {
                stream.SetLength(bytes.Length);
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(bytes, 0, bytes.Length);
                    writer.Close();
                }
                stream.Close();
            }
        }

        /// <summary>
        /// Returns the tag count, then one 12-byte entry per tag (signature, offset and size, each
        /// big-endian), then the bodies in _Tags order. Offsets assume a 128-byte header. With 12
        /// tags the table is 148 bytes, so the first body starts at 276 and each later body at 276
        /// plus the lengths of the bodies before it.
        /// </summary>
        protected byte[] GetTagBytes()
        {
            List<byte> tableBytes = new List<byte>();
            List<byte> bodyBytes = new List<byte>();
            tableBytes.AddRange(BitEndianConverter.GetBytes(Convert.ToUInt32(_Tags.Count), false));
            // Each tag occupies 12 bytes + 4 more for the tag count.
            uint tagTableSize = (uint)(12 * _Tags.Count + 4);
            uint padding = (tagTableSize % 4 == 0 ? 0 : 4 - (tagTableSize % 4));
            uint startPosition = 128 + tagTableSize + padding;

            foreach (ICC_Tag tag in _Tags)
            {
                // Offsets advance by the length of TagData, while the size entry comes from
                // TagDataSize.
                byte[] bytes = tag.TagData;
                tableBytes.AddRange(BitEndianConverter.GetBytes(tag.TagSingature, false));
                tableBytes.AddRange(BitEndianConverter.GetBytes(Convert.ToUInt32(bodyBytes.Count + startPosition), false));
                tableBytes.AddRange(BitEndianConverter.GetBytes(tag.TagDataSize, false));
                bodyBytes.AddRange(bytes);
            }
            // Alignment padding sits between the table and the first body, which matches
            // startPosition.
            tableBytes.AddRange(new byte[padding]);
            tableBytes.AddRange(bodyBytes);

            return tableBytes.ToArray();
        }

        /// <summary>
        /// This property and the two below it forward to the tag only when that tag implements
        /// IDescription_Tag.
        /// </summary>
        public string Description
        {
            get
            {
                IDescription_Tag tag = _Description as IDescription_Tag;

                // Return empty string for V2 profiles.
                if (tag == null)
                    return "";

                return tag.Description;
            }
            set
            {
                IDescription_Tag tag = _Description as IDescription_Tag;

                // Ignore set empty string for V2 profiles.
                if (tag == null)
                    return;

                tag.Description = value;
            }
        }

        public string ManufacturerDescription
        {
            get
            {
                IDescription_Tag tag = _ManufacturerDescription as IDescription_Tag;

                // Return empty string for V2 profiles.
                if (tag == null)
                    return "";

                return tag.Description;
            }
            set
            {
                IDescription_Tag tag = _ManufacturerDescription as IDescription_Tag;

                // Ignore set empty string for V2 profiles.
                if (tag == null)
                    return;

                tag.Description = value;
            }
        }

        public string ModelDescription
        {
            get
            {
                IDescription_Tag tag = _ModelDescription as IDescription_Tag;

                // Return empty string for V2 profiles.
                if (tag == null)
                    return "";

                return tag.Description;
            }
            set
            {
                IDescription_Tag tag = _ModelDescription as IDescription_Tag;

                // Ignore set empty string for V2 profiles.
                if (tag == null)
                    return;

                tag.Description = value;
            }
        }

        /// <summary>
        /// Rebuilds the colorants in D50. A gamut made from the measured white and the current red,
        /// green and blue chromaticities gives primary XYZ values, which are then adapted with the
        /// chadTag matrix. Blue is then replaced so that red + green + blue equals D50 exactly in
        /// steps of 1/65535. For X, this starts at round(0.96420 × 65535) = 63189, then subtracts
        /// the rounded red and green values.
        /// </summary>
        public virtual void BalanceMatrix()
        {
            // These are read before ApplyAdaptation overwrites the tags below.
            double redx = RedTag.x;
            double redy = RedTag.y;
            double greenx = GreenTag.x;
            double greeny = GreenTag.y;
            double bluex = BlueTag.x;
            double bluey = BlueTag.y;
            CalGamut realGamut = new CalGamut("tempGamut", true);
            realGamut.CalculateYn = true;
            realGamut.White.x = chadTag.MeasuredWhite_x;
            realGamut.White.y = chadTag.MeasuredWhite_y;
            realGamut.White.Yn = 1;
            realGamut.Red.x = redx;
            realGamut.Red.y = redy;
            realGamut.Green.x = greenx;
            realGamut.Green.y = greeny;
            realGamut.Blue.x = bluex;
            realGamut.Blue.y = bluey;
            realGamut.ProcessGamutUpdate();
            // Each call rebuilds the same matrix from the current measured white.
            ApplyAdaptation(RedTag, realGamut.Red, chadTag.GetCurrentMatrix());
            ApplyAdaptation(GreenTag, realGamut.Green, chadTag.GetCurrentMatrix());
            ApplyAdaptation(BlueTag, realGamut.Blue, chadTag.GetCurrentMatrix());

            int xVal = (int)Math.Round(D50.X * UInt16.MaxValue);
            int yVal = (int)Math.Round(D50.Y * UInt16.MaxValue);
            int zVal = (int)Math.Round(D50.Z * UInt16.MaxValue);
            xVal -= (int)Math.Round(RedTag.X * UInt16.MaxValue);
            xVal -= (int)Math.Round(GreenTag.X * UInt16.MaxValue);
            yVal -= (int)Math.Round(RedTag.Y * UInt16.MaxValue);
            yVal -= (int)Math.Round(GreenTag.Y * UInt16.MaxValue);
            zVal -= (int)Math.Round(RedTag.Z * UInt16.MaxValue);
            zVal -= (int)Math.Round(GreenTag.Z * UInt16.MaxValue);
            BlueTag.X = (float)(xVal * 1f / UInt16.MaxValue);
            BlueTag.Y = (float)(yVal * 1f / UInt16.MaxValue);
            BlueTag.Z = (float)(zVal * 1f / UInt16.MaxValue);
        }

        /// <summary>
        /// Multiplies the matrix by the column (Xn, Yn, Zn) and stores the result in the tag,
        /// overwriting its XYZ.
        /// </summary>
        protected static void ApplyAdaptation(ColorantTag targetTag, IXnYnZn sourceXYZ, XYZ_Matrix adaptationMatrix)
        {
            targetTag.X = (float)(sourceXYZ.Xn * adaptationMatrix.RowX.X +
                            sourceXYZ.Yn * adaptationMatrix.RowX.Y +
                            sourceXYZ.Zn * adaptationMatrix.RowX.Z);
            targetTag.Y = (float)(sourceXYZ.Xn * adaptationMatrix.RowY.X +
                            sourceXYZ.Yn * adaptationMatrix.RowY.Y +
                            sourceXYZ.Zn * adaptationMatrix.RowY.Z);
            targetTag.Z = (float)(sourceXYZ.Xn * adaptationMatrix.RowZ.X +
                            sourceXYZ.Yn * adaptationMatrix.RowZ.Y +
                            sourceXYZ.Zn * adaptationMatrix.RowZ.Z);
        }
    }
}
