/*
 * Fixed D50 reference white as chromaticity x, y and XYZ with Y scaled to 1; the code uses it as
 * the adaptation target and the white tag.
 */
namespace ClientPlatform
{
    public static class D50
    {
        static public readonly double x  = 0.3456755151477571;
        static public readonly double y  = 0.35851063433140357;
        static public readonly double X  = 0.964198776955157729;
        static public readonly double Y  = 1;
        static public readonly double Z  = 0.8251187613235262;
    }
}
