namespace Cal.CalIO
{
    public interface IGammaFormula
    {
        /// <summary>
        /// Relative luminance, 0 to 1 of yMax, that the signal value (0 to 1) is to show on a
        /// display whose black is yMin and whose white is yMax.
        /// </summary>
        double EOTF(double value, double yMin, double yMax);
    }
}
