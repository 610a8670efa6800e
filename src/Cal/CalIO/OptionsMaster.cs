using System;

namespace Cal.CalIO
{
    /// <summary>
    /// A named set of calibration options. Starts at the sRGB tone curve with a gamma of 2.2 for the
    /// power law.
    /// </summary>
    public class OptionsMaster : IOptions, IDisposable
    {
        public OptionsMaster(string name)
        {
            this.Name = name;
            this.GammaFormula = GammaFormulas.sRGB;
            this.Gamma = 2.2;
        }

        public string Name { get; private set; }
        public CalGamut GamutCoordinates { get; set; }
        public GammaFormulas GammaFormula { get; set; }
        public double Gamma { get; set; }
        public bool IsVideoLevels { get; set; }
        public bool Is8Bit { get; set; }
        public bool UseMeasuredBlack { get; set; }
        public bool AdjustBlackToTarget { get; set; }

        /// <summary>
        /// The tone curve of the current GammaFormula and Gamma.
        /// </summary>
        public IGammaFormula GammaController
        {
            get
            {
                switch (GammaFormula)
                {
                    case GammaFormulas.Gamma:
                        return new Gamma_Power(Gamma);
                    case GammaFormulas.BT709:
                        return new Gamma_BT709();
                    case GammaFormulas.Rec709:
                        return new Gamma_BT1886();
                    default:
                        return new Gamma_sRGB();
                }
            }
        }

        /// <summary>
        /// Drops the targets it holds.
        /// </summary>
        public void Dispose()
        {
            GamutCoordinates = null;
        }
    }
}
