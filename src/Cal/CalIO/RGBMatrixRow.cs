namespace Cal.CalIO
{
    /// <summary>
    /// One row of a 3x3 colour matrix, named for the primary it belongs to.
    /// </summary>
    public class RGBMatrixRow
    {
        public RGBMatrixRow(GamutColor color, double x, double y, double z)
        {
            this.Color = color;
            this.X = x;
            this.Y = y;
            this.Z = z;
        }

        public GamutColor Color { get; private set; }
        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }
    }
}
