using System.Collections.Generic;
using BaseCalcs;
using MathNet.Numerics.LinearAlgebra;
using Xunit;

public class BaseCalcsTests
{
    /// <summary>
    /// Each array becomes one row, so all arrays must have the same length.
    /// </summary>
    private static Matrix Rows(params double[][] rows)
    {
        List<Vector> list = new List<Vector>();
        foreach (double[] row in rows)
        {
            list.Add(new Vector(row));
        }
        return Matrix.CreateFromRows(list);
    }

    private static double[] Row(Matrix m, int index)
    {
        return (double[])m.GetRowVector(index);
    }

    [Fact]
    public void MeanAndMedianOfColumnsAndVectors()
    {
        BaseMatrix calcs = new BaseMatrix();
        Matrix odd = Rows(new double[] { 5, 1 }, new double[] { 1, 4 }, new double[] { 3, 1 });
        // In the odd matrix, column 0 is (5,1,3), giving mean 3 and median 3 after sorting to
        // 1,3,5. Column 1 is (1,4,1), giving mean 2 and median 1.
        Assert.Equal(new double[] { 3, 2 }, (double[])calcs.Mean(odd));
        Assert.Equal(new double[] { 3, 1 }, (double[])calcs.Median(odd));
        Matrix even = Rows(new double[] { 4 }, new double[] { 1 }, new double[] { 3 }, new double[] { 2 });
        // With an even count the median averages the two middle values: 4,1,3,2 sorts to 1,2,3,4,
        // and (2+3)/2 is 2.5.
        Assert.Equal(new double[] { 2.5 }, (double[])calcs.Median(even));

        Assert.Equal(2.5, calcs.Mean(new Vector(new double[] { 4, 1, 3, 2 })));
        Assert.Equal(2.5, calcs.Median(new Vector(new double[] { 4, 1, 3, 2 })));
        Assert.Equal(3, calcs.Median(new Vector(new double[] { 5, 1, 3 })));
        Assert.Equal(7, calcs.Median(new Vector(new double[] { 7 })));
    }

    [Fact]
    public void CovarianceAndVarianceDivideByNMinusOne()
    {
        BaseCorrelation correlation = new BaseCorrelation();
        // The means are 2 and 4, the deviations are (-1,1) and (-2,2), and their products sum to
        // 4. Dividing by n-1 = 1 gives 4, while dividing by n would give 2.
        Assert.Equal(4, correlation.Covariance(new Vector(new double[] { 1, 3 }), new Vector(new double[] { 2, 6 })));
        // The mean is 4, the squared deviations 4+4 sum to 8, and 8 divided by n-1 = 1 is 8.
        Assert.Equal(8, correlation.Variance(new Vector(new double[] { 2, 6 })));
    }

    [Fact]
    public void ColumnAndRowEditsKeepTheOtherValuesInPlace()
    {
        BaseMatrix calcs = new BaseMatrix();
        Matrix m = Rows(new double[] { 1, 2, 3 }, new double[] { 4, 5, 6 });

        Matrix added = calcs.AddColumnLeft(m, new Vector(new double[] { 7, 8 }));
        Assert.Equal(new double[] { 7, 1, 2, 3 }, Row(added, 0));
        Assert.Equal(new double[] { 8, 4, 5, 6 }, Row(added, 1));

        // Indices are zero-based, so index 1 removes the middle column.
        Matrix withoutColumn = calcs.RemoveColumn(m, 1);
        Assert.Equal(new double[] { 1, 3 }, Row(withoutColumn, 0));
        Assert.Equal(new double[] { 4, 6 }, Row(withoutColumn, 1));

        Matrix withoutRow = calcs.RemoveRow(m, 0);
        Assert.Equal(1, withoutRow.RowCount);
        Assert.Equal(new double[] { 4, 5, 6 }, Row(withoutRow, 0));
    }

    [Fact]
    public void SortLeavesItsInputAsItWas()
    {
        Vector v = new Vector(new double[] { 3, 1, 2 });
        Assert.Equal(new double[] { 1, 2, 3 }, (double[])new BaseMatrix().Sort(v));
        // Sort must return a new vector and leave v in its original order.
        Assert.Equal(new double[] { 3, 1, 2 }, (double[])v);
    }
}
