/*
 * Exposes Colorspace.EncodeRGB_Index in the ColorSpace namespace, passing its arguments unchanged.
 */
namespace Cal.CalIO.ColorSpace
{
    public static class ColorspacePublic
    {
        public static ulong EncodeRGB_Index(ushort red, ushort green, ushort blue)
        {
            return Colorspace.EncodeRGB_Index(red, green, blue);
        }
    }
}
