using System;

namespace Cal.CalIO
{
    /// <summary>
    /// The ITU-R BT.1886 display curve with Lb = yMin and Lw = yMax: L = a * max(v + b, 0)^2.4.
    /// </summary>
    public class Gamma_BT1886 : IGammaFormula
    {
        private const double gamma = 2.4;

        public double EOTF(double value, double yMin, double yMax)
        {
            double white = Math.Pow(yMax, 1 / gamma);
            double black = Math.Pow(yMin, 1 / gamma);
            double a = Math.Pow(white - black, gamma);
            double b = black / (white - black);
            return a * Math.Pow(Math.Max(value + b, 0), gamma) / yMax;
        }
    }
}
