/*
 * Each non-blank line of the file named by the first argument becomes a Vector of doubles, and the
 * rows are joined by Matrix.CreateFromRows. The matrix then goes to BaseMatrix for per-column
 * results and to BaseCorrelation, which gets the first two columns as separate vectors.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BaseCalcs;
using MathNet.Numerics.LinearAlgebra;

namespace BaseCalcsExample
{
    // Reads a matrix (a row a line, numbers split by spaces) and prints its column statistics.
    public static class Program
    {
        public static void Main(string[] args)
        {
            List<Vector> rows = new List<Vector>();
            foreach (string line in File.ReadAllLines(args[0]).Where(l => l.Trim().Length > 0))
            {
                // Using the invariant culture makes "1.5" parse the same on any locale, and
                // RemoveEmptyEntries lets numbers be separated by several spaces.
                rows.Add(new Vector(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray()));
            }
            Matrix m = Matrix.CreateFromRows(rows);

            BaseMatrix baseMatrix = new BaseMatrix();
            BaseCorrelation correlation = new BaseCorrelation();
            Console.WriteLine("Column means: " + Format(baseMatrix.Mean(m)));
            Console.WriteLine("Column medians: " + Format(baseMatrix.Median(m)));
            // This line needs at least two columns to run.
            Console.WriteLine("Covariance of columns 0 and 1: "
                + correlation.Covariance(m.GetColumnVector(0), m.GetColumnVector(1)).ToString(CultureInfo.InvariantCulture));
            Console.WriteLine("Variance of column 0: "
                + correlation.Variance(m.GetColumnVector(0)).ToString(CultureInfo.InvariantCulture));
        }

        private static string Format(Vector v)
        {
            // The explicit cast copies the vector into a plain array so LINQ can format each
            // entry.
            return string.Join(" ", ((double[])v).Select(d => d.ToString(CultureInfo.InvariantCulture)));
        }
    }
}
