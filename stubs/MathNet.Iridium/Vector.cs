// Stand-in for the vector of the old non-generic MathNet API (MathNet.Iridium), which no registry
// serves: only the members BaseCalcs calls, handing the work on to MathNet.Numerics' Vector<double>.
namespace MathNet.Numerics.LinearAlgebra
{
    public class Vector
    {
        internal readonly Vector<double> Inner;

        internal Vector(Vector<double> inner)
        {
            Inner = inner;
        }

        public Vector(int length) : this(Vector<double>.Build.Dense(length))
        {
        }

        public Vector(double[] values) : this(Vector<double>.Build.Dense(values))
        {
        }

        public static explicit operator double[](Vector v)
        {
            return v.Inner.ToArray();
        }

        public int Length
        {
            get { return Inner.Count; }
        }

        public double this[int index]
        {
            get { return Inner[index]; }
            set { Inner[index] = value; }
        }

        public double[] CopyToArray()
        {
            return Inner.ToArray();
        }
    }
}
