namespace Cal.CalIO
{
    public static class GamutCalculator
    {
        /// <summary>
        /// Solves a(i) * x + b(i) * y + c(i) * z = w(i) for i = 1..3 by Cramer's rule. A singular
        /// system has no single answer and gives NaN for all three.
        /// </summary>
        public static void SolveForXYZ(double w1, double a1, double b1, double c1,
                                       double w2, double a2, double b2, double c2,
                                       double w3, double a3, double b3, double c3,
                                       out double x, out double y, out double z)
        {
            double determinant = Determinant(a1, b1, c1, a2, b2, c2, a3, b3, c3);
            if (determinant == 0)
            {
                x = y = z = double.NaN;
                return;
            }

            x = Determinant(w1, b1, c1, w2, b2, c2, w3, b3, c3) / determinant;
            y = Determinant(a1, w1, c1, a2, w2, c2, a3, w3, c3) / determinant;
            z = Determinant(a1, b1, w1, a2, b2, w2, a3, b3, w3) / determinant;
        }

        private static double Determinant(double a1, double b1, double c1,
                                          double a2, double b2, double c2,
                                          double a3, double b3, double c3)
        {
            return a1 * (b2 * c3 - b3 * c2) - b1 * (a2 * c3 - a3 * c2) + c1 * (a2 * b3 - a3 * b2);
        }
    }
}
