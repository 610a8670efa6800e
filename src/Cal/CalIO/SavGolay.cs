namespace Cal.CalIO
{
    public static class SavGolay
    {
        private static readonly double[] coefficients = { -3, 12, 17, 12, -3 };
        private const double norm = 35;

        /// <summary>
        /// Savitzky-Golay smoothing of equally spaced data: a quadratic fitted over five points. The
        /// two points at each end, which have no full window, are kept as they are.
        /// </summary>
        public static void Filter(double[] x, double[] y, ref double[] smoothed)
        {
            for (int i = 0; i < y.Length; i++)
            {
                if (i < 2 || i > y.Length - 3)
                {
                    smoothed[i] = y[i];
                    continue;
                }

                double sum = 0;
                for (int j = 0; j < coefficients.Length; j++)
                {
                    sum += coefficients[j] * y[i + j - 2];
                }
                smoothed[i] = sum / norm;
            }
        }
    }
}
