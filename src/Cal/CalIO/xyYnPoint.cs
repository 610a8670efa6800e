namespace Cal.CalIO
{
    /// <summary>
    /// A colour as tristimulus values relative to a white of luminance 1.
    /// </summary>
    public class xyYnPoint : IXnYnZn
    {
        public xyYnPoint(double Xn, double Yn, double Zn)
        {
            this.Xn = Xn;
            this.Yn = Yn;
            this.Zn = Zn;
        }

        public double Xn { get; private set; }
        public double Yn { get; private set; }
        public double Zn { get; private set; }
    }
}
