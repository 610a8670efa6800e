namespace Cal.CalIO
{
    /// <summary>
    /// What a calibration aims for (gamut, white and tone curve) and how the display is driven.
    /// </summary>
    public interface IOptions
    {
        CalGamut GamutCoordinates { get; set; }
        GammaFormulas GammaFormula { get; set; }
        double Gamma { get; set; }
        bool IsVideoLevels { get; set; }
        bool Is8Bit { get; set; }
        bool UseMeasuredBlack { get; set; }
        bool AdjustBlackToTarget { get; set; }
    }
}
