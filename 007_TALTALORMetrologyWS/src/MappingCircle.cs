using TALTALOR.Common.Base;

namespace Stress
{
    public static class MappingCircle
    {
        /// <summary>
        /// Coefficients c0, c1, c2 of the least-squares plane z = c0 + c1*x + c2*y, solved from the
        /// normal equations with MathLib.Gauss (null when they have no solution, empty when many).
        /// </summary>
        public static double[] CalculateCoeff(double[] x, double[] y, double[] z)
        {
            double[,] matrix = new double[3, 4];
            for (int i = 0; i < x.Length; i++)
            {
                double[] row = { 1, x[i], y[i] };
                for (int r = 0; r < 3; r++)
                {
                    for (int c = 0; c < 3; c++)
                    {
                        matrix[r, c] += row[r] * row[c];
                    }
                    matrix[r, 3] += row[r] * z[i];
                }
            }
            return MathLib.Gauss(matrix);
        }
    }
}
