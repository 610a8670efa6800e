using System;

namespace FactoryCalCLI
{
    [Flags]
    public enum ADL_Gamut_Feature
    {
        ADL_CUSTOM_WHITE_POINT = 0x00000001, /// When set the custom white point will be used.
        ADL_CUSTOM_GAMUT = 0x00000002			/// When set the custom gamut will be used.
    }

    [Flags]
    public enum ADL_Gamut
    {
        ADL_GAMUT_SPACE_CCIR_709 = 0x00000001, /// ITU-R BT.709
        ADL_GAMUT_SPACE_CCIR_601 = 0x00000002, /// ITU-R BT.601
        ADL_GAMUT_SPACE_ADOBE_RGB = 0x00000004, /// Adobe RGB 1998
        ADL_GAMUT_SPACE_CIE_RGB = 0x00000008, /// CIE RGB

        /// <summary>
        /// Custom space indicator. 
        /// It can be used independently. Means all non-predefined color spaces are treated as custom.
        /// </summary>
        ADL_GAMUT_SPACE_CUSTOM = 0x00000010
    }

    [Flags]
    public enum ADL_White_Point
    {
        ADL_WHITE_POINT_5000K = 0x00000001,	/// 5000K color temperature
        ADL_WHITE_POINT_6500K = 0x00000002,	/// 6500K color temperature
        ADL_WHITE_POINT_7500K = 0x00000004,	/// 7500K color temperature
        ADL_WHITE_POINT_9300K = 0x00000008,	/// 9300K color temperature
        ADL_WHITE_POINT_CUSTOM = 0x00000010 /// Custom color temperature
    }
}
