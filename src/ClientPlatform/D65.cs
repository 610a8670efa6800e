/*
 * Fixed D65 white as chromaticity x, y and XYZ with Y scaled to 1; the sRGB data builder uses it
 * as its white.
 */
namespace ClientPlatform
{
    public static class D65
    {
        static public readonly double x  = 0.312711595379167462;
        static public readonly double y  = 0.329008404427848707;
        static public readonly double X  = 0.950466891333607134;
        static public readonly double Y  = 1;
        static public readonly double Z  = 1.08896914294952124;
    }
}
