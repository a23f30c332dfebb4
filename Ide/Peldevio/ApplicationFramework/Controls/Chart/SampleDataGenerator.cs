/*
 * Produces arrays of random doubles for sample chart data, by default ten values between 0 and
 * 100.
 */
using System;
using System.Linq;
using BindableObject = Peldevio.ApplicationFramework.Common.Data.BindableObject;

namespace Peldevio.ApplicationFramework.Controls.Chart
{
	public class SampleDataGenerator
    {
        public SampleDataGenerator()
            : this( 0d , 100d )
        {
        }

        public SampleDataGenerator( double minimum , double maximum )
        {
			Seed = (int)DateTime.Now.Ticks;
            NumberOfSamples = 10;
			Minimum = minimum;
			Maximum = maximum;
		}

        /// <summary>
        /// Shared by all instances and incremented on each GenerateSample call, so consecutive
        /// calls use different seeds even within the same tick.
        /// </summary>
        private static int m_RandomSeed = Environment.TickCount;

        public double[] GenerateSample()
        {
            int numberOfSamples = NumberOfSamples;
            // Zero is allowed and yields an empty array.
            if(numberOfSamples < 0)
                throw new ArgumentOutOfRangeException("numberOfSamples");

			var data = new double[numberOfSamples];
			// The bounds are ordered first, so a Minimum larger than Maximum still gives a valid
			// range.
			var upper = Math.Max(Maximum, Minimum);
			var lower = Math.Min(Maximum, Minimum);

		    var random = new Random(m_RandomSeed++);

		    for(int i = 0; i < numberOfSamples; ++i)
                data[i] = random.NextDouble(lower, upper);

            return data;
        }

		public double Minimum { get; set; }

		public double Maximum { get; set; }

        public int NumberOfSamples { get; set; }
        public int Seed { get; set; }
    }
}
