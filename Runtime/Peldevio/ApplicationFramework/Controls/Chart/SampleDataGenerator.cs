/*
 * Produces arrays of pseudo-random doubles for sample chart data. Each GenerateSample call seeds a
 * fresh Random from a static counter shared by all instances, so successive calls give different
 * arrays. Each array is filled with NumberOfSamples values bounded by Minimum and Maximum in
 * either order.
 */
using System;

namespace Peldevio.ApplicationFramework.Controls.Chart
{
    public class SampleDataGenerator
    {
        /// <summary>
        /// Starts at the system tick count and advances once per GenerateSample call, across every
        /// instance.
        /// </summary>
        private static Int32 seed = Environment.TickCount;

        /// <summary>
        /// Upper end of the sample values of a series whose axis scales itself.
        /// </summary>
        public const double DefaultSeriesMinimumMaximum = 100;

        /// <summary>
        /// Number of sample values of the preview series shown before any series is defined.
        /// </summary>
        public const int DefaultSamples = 10;

        public double Minimum { get; set; }

        public double Maximum { get; set; }

        public Int32 NumberOfSamples { get; set; }

        public Int32 Seed { get; set; }

        public SampleDataGenerator()
            : this(0, 8)
        {
        }

        /// <summary>
        /// The explicit cast keeps only the low 32 bits of the ticks, so Seed may be negative.
        /// </summary>
        public SampleDataGenerator(double minimum, double maximum)
        {
            Seed = (int)DateTime.Now.Ticks;
            Minimum = minimum;
            Maximum = maximum;
            NumberOfSamples = 25;
        }

        public double[] GenerateSample()
        {
            int sampleCount = NumberOfSamples;
            double upperBound;
            double lowerBound;
            Random rand;
            double[] sample;
            int i;
            // A count of zero is allowed and returns an empty array; only a negative count throws.
            if (sampleCount < 0)
            {
                throw new ArgumentOutOfRangeException("Invalid number of samples");
            }
            sample = new double[sampleCount];
            // Ordering the bounds lets Minimum exceed Maximum: Minimum 8 and Maximum 0 still give
            // the range 0 to 8.
            lowerBound = Math.Min(Maximum, Minimum);
            rand = new Random(seed++);
            upperBound = Math.Max(Maximum, Minimum);
            for (i = 0; i < sampleCount; i += 1)
            {
                sample[i] = rand.NextDouble(lowerBound, upperBound);
            }
            return sample;
        }
    }
}
