using System;

namespace Cal.CalIO
{
    /// <summary>
    /// The inverse of the ITU-R BT.709 camera curve (V = 4.5 L below 0.018, else 1.099 L^0.45 - 0.099).
    /// </summary>
    public class Gamma_BT709 : IGammaFormula
    {
        public double EOTF(double value, double yMin, double yMax)
        {
            if (value < 4.5 * 0.018)
                return value / 4.5;
            return Math.Pow((value + 0.099) / 1.099, 1 / 0.45);
        }
    }
}
