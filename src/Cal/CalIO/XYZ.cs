/*
 * Holds a tristimulus reading and works out its chromaticity on demand. x and y each build a fresh
 * XYZ_xy from X, Y and Z, so nothing is cached. The two operators work component by component and
 * return new objects, leaving both operands unchanged.
 */
namespace Cal.CalIO
{
    public class XYZ : IxyY
    {
        public XYZ(double X, double Y, double Z)
        {
            this.X = X;
            this.Y = Y;
            this.Z = Z;
        }

        public XYZ(IxyY reading)
            : this(reading.X, reading.Y, reading.Z)
        {
        }

        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }

        public double x { get { return new XYZ_xy(X, Y, Z).x; } }
        public double y { get { return new XYZ_xy(X, Y, Z).y; } }

        public static XYZ operator +(XYZ left, XYZ right)
        {
            return new XYZ(left.X + right.X, left.Y + right.Y, left.Z + right.Z);
        }

        public static XYZ operator -(XYZ left, XYZ right)
        {
            return new XYZ(left.X - right.X, left.Y - right.Y, left.Z - right.Z);
        }
    }
}
