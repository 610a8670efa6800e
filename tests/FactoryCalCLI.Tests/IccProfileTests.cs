/*
 * Checks ICC profiles by reading their bytes back. It covers the sRGB profile's header, tag table
 * and main tags, the default tone curve and input class signature, and how ICC_Matrix_Data splits
 * raw bytes into colorants and ramps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ClientPlatform;
using Xunit;

namespace FactoryCalCLI.Tests
{
    public class IccProfileTests
    {
        /// <summary>
        /// Reads a big-endian uint32, the byte order of ICC files: 00 00 04 00 reads as 1024.
        /// </summary>
        private static uint ReadUInt(byte[] bytes, int start)
        {
            return (uint)(bytes[start] << 24 | bytes[start + 1] << 16 | bytes[start + 2] << 8 | bytes[start + 3]);
        }

        /// <summary>
        /// Reads an s15Fixed16Number. The cast to int keeps the sign, so 0x00010000 reads as 1.0
        /// and 0xFFFF0000 as -1.0.
        /// </summary>
        private static double ReadFixed(byte[] bytes, int start)
        {
            return (int)ReadUInt(bytes, start) / 65536.0;
        }

        [Fact]
        public void SrgbProfileIsAWellFormedV2DisplayProfile()
        {
            string path = Path.Combine(TestDisplay.NewFolder(), "sRGB.icm");
            var profile = ICC_Creator.ICC_FromICC_Data(ICC_Creator.Get_sRGB_ICC_Struct());
            profile.WriteProfile(path);

            var bytes = File.ReadAllBytes(path);
            // The size field at offset 0 equals the file length. Offset 8 holds version 2.0,
            // offset 12 the mntr class, RGB space and XYZ connection space, and offset 36 the acsp
            // signature.
            Assert.Equal((uint)bytes.Length, ReadUInt(bytes, 0));
            Assert.Equal(0x02000000u, ReadUInt(bytes, 8));
            Assert.Equal("mntrRGB XYZ ", Encoding.ASCII.GetString(bytes, 12, 12));
            Assert.Equal("acsp", Encoding.ASCII.GetString(bytes, 36, 4));

            int count = (int)ReadUInt(bytes, 128);
            Assert.Equal(13, count);
            var tags = new Dictionary<string, int>();
            // Each tag entry is 12 bytes starting at 132: signature, offset and size. end starts
            // after the table and moves to each tag's end. Tags must therefore follow one another
            // in order, 4-byte aligned, without overlap and inside the file.
            int end = 128 + 4 + 12 * count;
            for (int i = 0; i < count; i++)
            {
                int entry = 132 + 12 * i;
                int offset = (int)ReadUInt(bytes, entry + 4);
                int size = (int)ReadUInt(bytes, entry + 8);
                Assert.True(offset >= end && offset % 4 == 0 && offset + size <= bytes.Length, "tag " + i);
                end = offset + size;
                tags[Encoding.ASCII.GetString(bytes, entry, 4)] = offset;
            }

            Assert.Equal("curv", Encoding.ASCII.GetString(bytes, tags["rTRC"], 4));
            // The curv count at offset +8 gives 1024 entries for the red curve.
            Assert.Equal(1024u, ReadUInt(bytes, tags["rTRC"] + 8));
            Assert.Equal("sf32", Encoding.ASCII.GetString(bytes, tags["chad"], 4));
            Assert.Equal("desc", Encoding.ASCII.GetString(bytes, tags["dmdd"], 4));
            Assert.Contains("sRGB", Encoding.ASCII.GetString(bytes, tags["dmdd"], 20));
            double[] d50 = { 0.9642, 1, 0.8249 };
            for (int component = 0; component < 3; component++)
            {
                // For a matrix profile, the three colorant XYZ values add up to the D50 white,
                // component by component.
                double sum = new[] { "rXYZ", "gXYZ", "bXYZ" }.Sum(tag => ReadFixed(bytes, tags[tag] + 8 + 4 * component));
                Assert.Equal(d50[component], sum, 3);
            }
            // Offset +12 is the Y of rXYZ: the red luminance after adaptation to D50.
            Assert.Equal(0.2225, ReadFixed(bytes, tags["rXYZ"] + 12), 3);

            // s15Fixed16: two's complement steps of 1/65536, negative adaptation entries included
            Assert.Equal(Math.Round((float)D50.X * 65536.0), (int)ReadUInt(bytes, tags["wtpt"] + 8));
            var chad = profile.chadTag.GetCurrentMatrix();
            var expected = new[] { chad.RowX.X, chad.RowX.Y, chad.RowX.Z, chad.RowY.X, chad.RowY.Y, chad.RowY.Z, chad.RowZ.X, chad.RowZ.Y, chad.RowZ.Z };
            // At least one adaptation entry must be negative, so the two's complement encoding is
            // really tested.
            Assert.Contains(expected, value => value < 0);
            for (int i = 0; i < 9; i++)
                Assert.Equal(Math.Round((float)expected[i] * 65536.0), (int)ReadUInt(bytes, tags["chad"] + 8 + 4 * i));
        }

        [Fact]
        public void DefaultCurveAndInputClassFollowTheIccSpecification()
        {
            var curve = new ToneReproductionCurve(RGBW.Red).TagData;
            // The default curve has 11 entries running from 0 to 0xFFFF. Each entry is two
            // big-endian bytes after the 12-byte header.
            Assert.Equal(11u, ReadUInt(curve, 8));
            Assert.Equal(0xFFFF, curve[12 + 2 * 10] << 8 | curve[13 + 2 * 10]);
            Assert.Equal(0, curve[12] << 8 | curve[13]);

            // In both enums, the input class value's bytes from GetBytes with false must spell
            // scnr.
            Assert.Equal("scnr", Encoding.ASCII.GetString(BitEndianConverter.GetBytes((uint)DeviceAndProfileClasses.InputDevice, false)));
            Assert.Equal("scnr", Encoding.ASCII.GetString(BitEndianConverter.GetBytes((uint)DeviceClasses.InputDevice, false)));
        }

        [Fact]
        public void MatrixDataIsReadBackFromItsBytes()
        {
            var bytes = new List<byte>();
            for (int i = 0; i < 15; i++)
                bytes.AddRange(BitConverter.GetBytes(i / 10f));
            for (int i = 0; i < 3 * 1024; i++)
                bytes.AddRange(BitConverter.GetBytes((ushort)(i * 7)));

            // The input is fifteen floats 0.0 to 1.4, then three ramps of 1024 values i·7. Each
            // expected value thus names its position: Red_Y is float 4, Black_Z float 14 and
            // GreenRamp[0] value 1024.
            var data = new ICC_Matrix_Data(bytes.ToArray());

            Assert.Equal(0f, data.ICC_Colorants.White_X);
            Assert.Equal(0.4f, data.ICC_Colorants.Red_Y);
            Assert.Equal(1.4f, data.ICC_Colorants.Black_Z);
            Assert.Equal((ushort)7, data.ICC_Ramps.RedRamp[1]);
            Assert.Equal((ushort)(1024 * 7), data.ICC_Ramps.GreenRamp[0]);
            Assert.Equal((ushort)(3071 * 7), data.ICC_Ramps.BlueRamp[1023]);
            // With no bytes after the ramps, the version reads as ICC_v2.
            Assert.Equal(ICC_Version.ICC_v2, data.Version);
        }
    }
}
