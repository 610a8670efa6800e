using System;
using System.Collections.Generic;

namespace Cal.CalIO
{
    public static class Splines
    {
        /// <summary>
        /// An Akima spline where there are five points or more, else straight lines between them.
        /// Without extrapolate, values past the ends are held at the end values.
        /// </summary>
        public static ISpline GetMostAdvancedSpline(List<double> x, List<double> y, bool extrapolate)
        {
            return new Spline(x, y, x.Count >= 5 ? new AkimaSplineInterpolation(x, y) : null, extrapolate);
        }

        private class Spline : ISpline
        {
            private readonly List<double> x;
            private readonly List<double> y;
            private readonly ISpline akima;
            private readonly bool extrapolate;

            public Spline(List<double> x, List<double> y, ISpline akima, bool extrapolate)
            {
                this.x = x;
                this.y = y;
                this.akima = akima;
                this.extrapolate = extrapolate;
            }

            public double Interpolate(double value)
            {
                if (!extrapolate)
                    value = Math.Max(x[0], Math.Min(value, x[x.Count - 1]));
                if (akima != null)
                    return akima.Interpolate(value);

                int i = 0;
                while (i < x.Count - 2 && x[i + 1] <= value)
                    i++;
                return y[i] + (y[i + 1] - y[i]) * (value - x[i]) / (x[i + 1] - x[i]);
            }
        }
    }
}
