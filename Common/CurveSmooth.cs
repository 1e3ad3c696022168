using System.Collections.Generic;

namespace Common
{
    public static class CurveSmooth
    {
        /// <summary>
        /// Seven-point quadratic (Savitzky-Golay) smoothing. The three points at each end use the
        /// one-sided formulas of the same fit; lists shorter than seven points are returned as a copy.
        /// </summary>
        public static List<double> QuadraticSmooth7(List<double> listIn)
        {
            int n = listIn.Count;
            List<double> result = new List<double>(listIn);
            if (n < 7)
            {
                return result;
            }

            double[] y = listIn.ToArray();
            result[0] = (32 * y[0] + 15 * y[1] + 3 * y[2] - 4 * y[3] - 6 * y[4] - 3 * y[5] + 5 * y[6]) / 42;
            result[1] = (5 * y[0] + 4 * y[1] + 3 * y[2] + 2 * y[3] + y[4] - y[6]) / 14;
            result[2] = (y[0] + 3 * y[1] + 4 * y[2] + 4 * y[3] + 3 * y[4] + y[5] - 2 * y[6]) / 14;
            for (int i = 3; i < n - 3; i++)
            {
                result[i] = (-2 * (y[i - 3] + y[i + 3]) + 3 * (y[i - 2] + y[i + 2])
                    + 6 * (y[i - 1] + y[i + 1]) + 7 * y[i]) / 21;
            }
            result[n - 3] = (y[n - 1] + 3 * y[n - 2] + 4 * y[n - 3] + 4 * y[n - 4] + 3 * y[n - 5] + y[n - 6] - 2 * y[n - 7]) / 14;
            result[n - 2] = (5 * y[n - 1] + 4 * y[n - 2] + 3 * y[n - 3] + 2 * y[n - 4] + y[n - 5] - y[n - 7]) / 14;
            result[n - 1] = (32 * y[n - 1] + 15 * y[n - 2] + 3 * y[n - 3] - 4 * y[n - 4] - 6 * y[n - 5] - 3 * y[n - 6] + 5 * y[n - 7]) / 42;
            return result;
        }
    }
}
