/*
 * Gives column-wise and whole-vector means and medians, plus column and row editing, for MathNet
 * matrices. Both Median overloads sort values in ascending order through Sort, then pick or
 * average the central entries. The editing methods split a matrix into a list of column or row
 * vectors, change that list, and build a new matrix from it.
 */
using System;
using System.Collections.Generic;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.Statistics;

namespace BaseCalcs
{
    public class BaseMatrix
    {
        //calculates the mean (of each column) of a matrix
        public Vector Mean(Matrix m)
        {
            Vector ret = new Vector(m.ColumnCount);

            for (int i = 0; i < m.ColumnCount; i++)
            {
                // Each column's mean goes into the matching index, so the result has one entry per
                // column.
                ret[i] = new Accumulator((double[])m.GetColumnVector(i)).Mean;
            }

            return ret;
        }

        //calculates the mean value of a vector
        public double Mean(Vector v)
        {
            return new Accumulator((double[])v).Mean;
        }

        //calculates the middle value of each column of a matrix
        public Vector Median(Matrix m)
        {
            Vector ret = new Vector(m.ColumnCount);

            for (int i = 0; i < m.ColumnCount; i++)
            {
                Vector sorted = Sort(m.GetColumnVector(i));

                if (sorted.Length == 1)
                    ret[i] = sorted[0];
                else
                {
                    // An odd length takes the middle element: for 5 values, index 5/2 = 2, the
                    // third smallest.
                    if (sorted.Length % 2 == 1)
                    {
                        ret[i] = sorted[sorted.Length / 2];
                    }
                    else
                    {
                        // An even length averages the two central elements: for 4 values, indices
                        // 1 and 2, so [1,3,5,9] gives (3+5)/2 = 4.
                        ret[i] = (sorted[(sorted.Length / 2) - 1] + sorted[sorted.Length / 2]) / 2;
                    }
                }
            }

            return ret;
        }

        //calculates the middle value of a vector
        public double Median(Vector v)
        {
            double ret = 0;
            // This overload uses the same odd and even rules as the per-column overload.
            Vector sorted = Sort(v);

            if (sorted.Length == 1)
                ret = sorted[0];
            else
            {
                if (sorted.Length % 2 == 1)
                {
                    ret = sorted[sorted.Length / 2];
                }
                else
                {
                    ret = (sorted[(sorted.Length / 2) - 1] + sorted[sorted.Length / 2]) / 2;
                }
            }
            return ret;
        }

        //adds a column to the left of a matrix
        public Matrix AddColumnLeft(Matrix m, Vector v)
        {
            List<Vector> list = new List<Vector>();

            for (int i = 0; i < m.ColumnCount; i++)
            {
                list.Add(m.GetColumnVector(i));
            }

            // Inserting at index 0 puts v first and shifts every existing column one place to the
            // right.
            list.Insert(0, v);

            return Matrix.CreateFromColumns(list);
        }

        //removes a column from a matrix
        public Matrix RemoveColumn(Matrix m, int num)
        {
            List<Vector> list = new List<Vector>();

            for (int i = 0; i < m.ColumnCount; i++)
            {
                list.Add(m.GetColumnVector(i));
            }

            // num is a zero-based column index; List.RemoveAt throws ArgumentOutOfRangeException
            // when it is negative or not below ColumnCount.
            list.RemoveAt(num);

            return Matrix.CreateFromColumns(list);
        }

        //removes a row from a matrix
        public Matrix RemoveRow(Matrix m, int num)
        {
            List<Vector> list = new List<Vector>();

            for (int i = 0; i < m.RowCount; i++)
            {
                list.Add(m.GetRowVector(i));
            }

            // num is a zero-based row index, and the same range rule applies against RowCount.
            list.RemoveAt(num);

            return Matrix.CreateFromRows(list);
        }

        //returns a sorted vector
        public Vector Sort(Vector v)
        {
            double[] dv = v.CopyToArray();
            // Array.Sort orders the doubles in ascending order, which the median index arithmetic
            // depends on.
            Array.Sort(dv);
            return new Vector(dv);
        }
    }
}
