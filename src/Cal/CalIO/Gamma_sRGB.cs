using System;

namespace Cal.CalIO
{
    /// <summary>
    /// The sRGB transfer curves of IEC 61966-2-1; as a tone target, the sRGB decode.
    /// </summary>
    public class Gamma_sRGB : IGammaFormula
    {
        public static double LinearizeGamma(double value)
        {
            if (value <= 0.04045)
                return value / 12.92;
            return Math.Pow((value + 0.055) / 1.055, 2.4);
        }

        public static double sRGB_Encode(double value)
        {
            if (value <= 0.0031308)
                return value * 12.92;
            return 1.055 * Math.Pow(value, 1 / 2.4) - 0.055;
        }

        public double EOTF(double value, double yMin, double yMax)
        {
            return LinearizeGamma(value);
        }
    }
}
