/*
 * Shared device-side enumerations: graphics vendor, read and write status codes, signature and
 * structure-version bytes, device identifiers, and how luminance data is expressed. The underlying
 * types are fixed so values fit the byte or 16-bit fields they name.
 */
namespace LansaVex
{
    public enum ActiveGPU
    {
        Undefined = 0,
        Intel = 1,
        AMD = 2,
        Nvidia = 3,
    }

    public enum DCD_WriteStatus : ushort
    {
        Success = 0,
        Read_Checksum = 1,
        Read_EEPROM = 2,
        Read_Reload = 3,
        Write_Missing = 4,
        Write_TooLarge = 5,
        Write_Sig = 6,
        Write_Checksum = 7,
        Write_EEPROM = 8,
        /// <summary>
        /// Status_NotSet and DeviceIDs.Unknown both take the type's maximum, 65535, keeping the
        /// unset case apart from the zero values.
        /// </summary>
        Status_NotSet = 65535,
    }

    public enum DCSignatures : byte
    {
        A = 65,
        B = 66,
    }

    public enum DataStructureVersions : byte
    {
        Version1Revision0 = 16,
        DamonVersion1 = 17,
    }

    public enum DeviceIDs : ushort
    {
        D3_OEM = 0,
        D3_Retail = 1,
        D3_HP = 2,
        C6 = 3,
        K10 = 4,
        Simulated = 5,
        Unknown = 65535,
    }

    public enum FactoryCalCS : byte
    {
        xyY = 0,
    }

    public enum LuminanceDataType : byte
    {
        RawPWM = 0,
        OSVal = 1,
    }
}
