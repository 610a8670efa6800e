using System;

namespace Cal.CalIO
{
    /// <summary>
    /// A power law laid on the display's black: (yMin + (yMax - yMin) * v^gamma) / yMax.
    /// </summary>
    public class Gamma_Power : IGammaFormula, IGammaExponent
    {
        public Gamma_Power(double exponent)
        {
            this.Exponent = exponent;
        }

        public double Exponent { get; private set; }

        public double EOTF(double value, double yMin, double yMax)
        {
            return (yMin + (yMax - yMin) * Math.Pow(value, Exponent)) / yMax;
        }
    }
}
