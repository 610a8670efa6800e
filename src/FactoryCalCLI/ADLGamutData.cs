/*
 * Groups gamut settings: an integer feature value, predefined gamut and white point choices, and
 * custom counterparts.
 */
namespace FactoryCalCLI
{
    public struct ADLGamutData
    {
        public int Feature;

        public ADL_Gamut PredefinedGamut;

        public ADL_White_Point PredefinedWhitePoint;

        public ADLPoint CustomWhitePoint;

        public ADLGamutCoordinates CustomGamut;
    }
}
