// Stand-in for the matrix of the old non-generic MathNet API (MathNet.Iridium), which no registry
// serves: only the members BaseCalcs calls, handing the work on to MathNet.Numerics' Matrix<double>.
using System.Collections.Generic;
using System.Linq;

namespace MathNet.Numerics.LinearAlgebra
{
    public class Matrix
    {
        private readonly Matrix<double> inner;

        private Matrix(Matrix<double> inner)
        {
            this.inner = inner;
        }

        public int RowCount
        {
            get { return inner.RowCount; }
        }

        public int ColumnCount
        {
            get { return inner.ColumnCount; }
        }

        public Vector GetColumnVector(int index)
        {
            return new Vector(inner.Column(index));
        }

        public Vector GetRowVector(int index)
        {
            return new Vector(inner.Row(index));
        }

        public static Matrix CreateFromColumns(IList<Vector> columns)
        {
            return new Matrix(Matrix<double>.Build.DenseOfColumnVectors(columns.Select(v => v.Inner)));
        }

        public static Matrix CreateFromRows(IList<Vector> rows)
        {
            return new Matrix(Matrix<double>.Build.DenseOfRowVectors(rows.Select(v => v.Inner)));
        }
    }
}
