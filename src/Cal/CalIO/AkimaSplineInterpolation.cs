using System;
using System.Collections.Generic;

namespace Cal.CalIO
{
    /// <summary>
    /// Akima's (1970) spline through points of increasing x: cubic pieces whose slopes at the points
    /// are weighted from the neighbouring chords, so that a lone outlier does not ring. Past the ends
    /// the end pieces go on.
    /// </summary>
    public class AkimaSplineInterpolation : ISpline
    {
        private readonly double[] x;
        private readonly double[] y;
        private readonly double[] slopes;

        public AkimaSplineInterpolation(List<double> x, List<double> y)
        {
            this.x = x.ToArray();
            this.y = y.ToArray();
            int n = this.x.Length;

            // chord slopes m[2..n], with two more made up at each end
            var m = new double[n + 3];
            for (int i = 0; i < n - 1; i++)
            {
                m[i + 2] = (this.y[i + 1] - this.y[i]) / (this.x[i + 1] - this.x[i]);
            }
            m[1] = 2 * m[2] - m[3];
            m[0] = 2 * m[1] - m[2];
            m[n + 1] = 2 * m[n] - m[n - 1];
            m[n + 2] = 2 * m[n + 1] - m[n];

            slopes = new double[n];
            for (int i = 0; i < n; i++)
            {
                double left = Math.Abs(m[i + 1] - m[i]);
                double right = Math.Abs(m[i + 3] - m[i + 2]);
                slopes[i] = left + right == 0 ? (m[i + 1] + m[i + 2]) / 2 : (right * m[i + 1] + left * m[i + 2]) / (left + right);
            }
        }

        public double Interpolate(double value)
        {
            int i = Array.BinarySearch(x, value);
            if (i < 0)
                i = ~i - 1;
            i = Math.Max(0, Math.Min(i, x.Length - 2));

            double h = x[i + 1] - x[i];
            double t = (value - x[i]) / h;
            double t2 = t * t;
            double t3 = t2 * t;
            return (2 * t3 - 3 * t2 + 1) * y[i] + (t3 - 2 * t2 + t) * h * slopes[i]
                 + (-2 * t3 + 3 * t2) * y[i + 1] + (t3 - t2) * h * slopes[i + 1];
        }
    }
}
