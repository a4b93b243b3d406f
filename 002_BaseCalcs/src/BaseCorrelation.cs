/*
 * Computes the sample covariance of two vectors from their means, and gets variance as the
 * covariance of a vector with itself.
 */
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.Statistics;

namespace BaseCalcs
{
    public class BaseCorrelation
    {
        public BaseCorrelation()
        {
        }

        //How to calculate covariance

        public double Covariance(Vector x, Vector y)
        {
            double xbar = new Accumulator((double[])x).Mean;
            double ybar = new Accumulator((double[])y).Mean;

            double sum = 0;

            for (int i = 0; i < x.Length; i++)
            {
                sum = sum + ((x[i] - xbar) * (y[i] - ybar));
            }

            // Dividing by n-1 gives the sample estimate; a one-element vector yields 0/0, which is
            // NaN.
            return sum / (x.Length - 1);
        }

        //How to calculate variance

        public double Variance(Vector x)
        {
            return Covariance(x, x);
        }

    }

}
