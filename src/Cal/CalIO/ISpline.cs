/*
 * One-dimensional interpolation giving a y for any x, as AkimaSplineInterpolation does.
 */
namespace Cal.CalIO
{
    public interface ISpline
    {
        double Interpolate(double x);
    }
}
