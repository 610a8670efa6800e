/*
 * Gives names to the 32-bit signature values used in ICC colour profiles, and defines structs laid
 * out for marshalling colorant and tone-curve data. DeviceClasses and ProfileClasses each repeat
 * part of DeviceAndProfileClasses with the same values, and ProfileConnectionSpaces repeats two
 * ColorSpaceSignatures values. A value can therefore be cast between the matching enums without
 * changing its number. Nothing here converts data; the types only fix names, values and layout.
 */
using System.Runtime.InteropServices;

namespace ClientPlatform
{
    public enum ColorSpaceSignatures : uint
    {
        XYZData = 1482250784u,
        labData = 1281450528u,
        luvData = 1282766368u,
        YCbCrData = 1497588338u,
        YxyData = 1501067552u,
        rgbData = 1380401696u,
        grayData = 1196573017u,
        hsvData = 1213421088u,
        hlsData = 1212961568u,
        cmykData = 1129142603u,
        cmyData = 1129142560u,
        _2colorData = 843271250u,
        _3colorData = 860048466u,
        _4colorData = 876825682u,
        _5colorData = 893602898u,
        _6colorData = 910380114u,
        _7colorData = 927157330u,
        _8colorData = 943934546u,
        _9colorData = 960711762u,
        _10colorData = 1094929490u,
        _11colorData = 1111706706u,
        _12colorData = 1128483922u,
        _13colorData = 1145261138u,
        _14colorData = 1162038354u,
        _15colorData = 1178815570u,
    }

    public enum DeviceAndProfileClasses : uint
    {
        InputDevice = 1935896178u,
        DisplayDevice = 1835955314u,
        OutputDevice = 1886549106u,
        DeviceLink = 1818848875u,
        ColorSpaceConversion = 1936744803u,
        Abstract = 1633842036u,
        NamedColor = 1852662636u,
    }

    public enum DeviceClasses : uint
    {
        InputDevice = 1935896178u,
        DisplayDevice = 1835955314u,
        OutputDevice = 1886549106u,
    }

    /// <summary>
    /// With Pack = 1, the fifteen floats form one contiguous 60-byte block ordered white, red,
    /// green, blue, black, each as X, Y, Z; reordering fields changes that layout.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Pack = 1 )]
    public struct ICC_Colorant_Data
    {
        public float White_X;
        public float White_Y;
        public float White_Z;
        public float Red_X;
        public float Red_Y;
        public float Red_Z;
        public float Green_X;
        public float Green_Y;
        public float Green_Z;
        public float Blue_X;
        public float Blue_Y;
        public float Blue_Z;
        public float Black_X;
        public float Black_Y;
        public float Black_Z;
    }

    /// <summary>
    /// Each ramp is marshalled inline as exactly 1024 ushorts, so the struct occupies 3 × 1024 × 2
    /// = 6144 bytes; that is four times the 256 entries of GammaRamp.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, Pack = 1 )]
    public struct ICC_TRC
    {
        [MarshalAs( UnmanagedType.ByValArray, SizeConst = 1024 )]
        public ushort[] RedRamp;
        [MarshalAs( UnmanagedType.ByValArray, SizeConst = 1024 )]
        public ushort[] GreenRamp;
        [MarshalAs( UnmanagedType.ByValArray, SizeConst = 1024 )]
        public ushort[] BlueRamp;
    }

    /// <summary>
    /// These are 0 and 1 ordinals, not version numbers themselves.
    /// </summary>
    public enum ICC_Version
    {
        ICC_v2 = 0,
        ICC_v4 = 1,
    }

    public interface IDescription_Tag
    {
        string Description { get; set; }
    }

    public struct MatrixRow
    {
        public double X;
        public double Y;
        public double Z;
    }

    public enum PrimaryPlatformSignatures : uint
    {
        none = 0u,
        AppleComputer = 1095782476u,
        Microsoft = 1297303124u,
        SGI = 1397180704u,
        Sun = 1398099543u,
        Taligent = 1413959252u,
    }

    public enum ProfileClasses : uint
    {
        DeviceLink = 1818848875u,
        ColorSpaceConversion = 1936744803u,
        Abstract = 1633842036u,
        NamedColor = 1852662636u,
    }

    public enum ProfileConnectionSpaces : uint
    {
        XYZData = 1482250784u,
        labData = 1281450528u,
    }

    public enum RenderingIntents : uint
    {
        Perceptual = 0u,
        Media_Relative = 1u,
        Saturation = 2u,
        ICC_Absolute = 3u,
    }
}
