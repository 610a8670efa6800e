namespace Cal.CalIO
{
    /// <summary>
    /// The drive of one LUT point, in percent (0 to 100) of each channel.
    /// </summary>
    public class CubeLUT_Point
    {
        public CubeLUT_Point(double red, double green, double blue)
        {
            this.Red = red;
            this.Green = green;
            this.Blue = blue;
        }

        public double Red { get; set; }
        public double Green { get; set; }
        public double Blue { get; set; }
    }
}
