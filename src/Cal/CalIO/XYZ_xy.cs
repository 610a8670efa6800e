namespace Cal.CalIO
{
    /// <summary>
    /// The chromaticity x, y of a tristimulus reading.
    /// </summary>
    public class XYZ_xy : IxyYn
    {
        public XYZ_xy(double X, double Y, double Z)
        {
            Formulas.xyz(X, Y, Z, out var xValue, out var yValue, out var zValue);
            this.x = xValue;
            this.y = yValue;
        }

        public double x { get; private set; }
        public double y { get; private set; }
    }
}
