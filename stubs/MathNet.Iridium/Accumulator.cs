// Stand-in for the accumulator of the old non-generic MathNet API (MathNet.Iridium), which no
// registry serves: only the members BaseCalcs calls, handing the work on to MathNet.Numerics.
namespace MathNet.Numerics.Statistics
{
    public class Accumulator
    {
        private readonly double[] values;

        public Accumulator(double[] values)
        {
            this.values = values;
        }

        public double Mean
        {
            get { return Statistics.Mean(values); }
        }
    }
}
