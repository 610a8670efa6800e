namespace Cal.CalIO
{
    /// <summary>
    /// The chromaticity x, y of white-relative tristimulus values.
    /// </summary>
    public class XnYnZn_xy : XYZ_xy
    {
        public XnYnZn_xy(IXnYnZn point)
            : base(point.Xn, point.Yn, point.Zn)
        {
        }
    }
}
