namespace Cal.CalIO
{
    /// <summary>
    /// One primary of a gamut: its chromaticity x, y and its luminance Yn relative to the gamut's
    /// white, from which Xn and Zn follow.
    /// </summary>
    public class CalGamutPrimary : IxyYn, IXnYnZn
    {
        public double x { get; set; }
        public double y { get; set; }
        public double Yn { get; set; }
        public double Xn { get { return x / y * Yn; } }
        public double Zn { get { return (1 - x - y) / y * Yn; } }

        /// <summary>
        /// Takes the chromaticity of a reading and its tristimulus values relative to the white's
        /// luminance.
        /// </summary>
        public void SetAll(double X, double Y, double Z, double whiteY)
        {
            Formulas.xyz(X, Y, Z, out var xValue, out var yValue, out var zValue);
            this.x = xValue;
            this.y = yValue;
            this.Yn = Y / whiteY;
        }
    }
}
