namespace Cal.CalIO
{
    /// <summary>
    /// A linear-light drive of the three primaries, 1 being full drive.
    /// </summary>
    public class LinearRGB
    {
        public LinearRGB(double red, double green, double blue)
        {
            this.Red = red;
            this.Green = green;
            this.Blue = blue;
        }

        public double Red { get; private set; }
        public double Green { get; private set; }
        public double Blue { get; private set; }
    }
}
