/*
 * Decides whether two streams are equal within a tolerated fraction of differing bytes. Streams of
 * unequal length never match. Otherwise bytes are read in pairs from each stream's current
 * position, and the comparison fails as soon as the count of mismatches exceeds the allowance.
 */
using System;
using System.IO;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common
{
    public class RelaxedStreamComparer : IStreamComparer
    {
        private const double MIN_ALLOWED_DIFF = 0.0f;
        private const double MAX_ALLOWED_DIFF = 1.0f;
        private readonly double allowedDiffFactor;

        public RelaxedStreamComparer(double allowedDiffFactor)
        {
            // Factors outside 0 to 1 are rejected: 0 demands identical bytes, and 1 tolerates
            // every byte differing.
            this.ValidateAllowedDiffFactor(allowedDiffFactor);

            this.allowedDiffFactor = allowedDiffFactor;
        }

        private void ValidateAllowedDiffFactor(double allowedDiffFactor)
        {
            if ((allowedDiffFactor < MIN_ALLOWED_DIFF) || (allowedDiffFactor > MAX_ALLOWED_DIFF))
            {
                throw new ArgumentOutOfRangeException(nameof(allowedDiffFactor));
            }   
        }

        protected virtual bool Compare(Stream firstStream, Stream secondStream)
        {
            if(firstStream.Length != secondStream.Length)
            {
                return false;
            }

            long numNonSimillarBytes = 0;
            var firstStreamByte = 0;
            var secondStreamByte = 0;
            // The cast truncates. For 1000 bytes and a factor of 0.05 the allowance is 50, so the
            // 51st mismatch returns false; for 10 bytes it is 0.
            long allowedDiff = (long)(firstStream.Length * this.allowedDiffFactor);

            // The loop ends once either read returns -1 at the end of its stream; a pair of final
            // -1 reads compares equal and adds no mismatch.
            do
            {
                firstStreamByte = firstStream.ReadByte();
                secondStreamByte = secondStream.ReadByte();

                if (firstStreamByte != secondStreamByte)
                {
                    ++numNonSimillarBytes;

                    if (numNonSimillarBytes > allowedDiff)
                    {
                        return false;
                    }
                }
            }
            while (firstStreamByte >= 0 && secondStreamByte >= 0);

            return true;
        }

        bool IStreamComparer.Compare(Stream firstStream, Stream secondStream)
        {
            return this.Compare(firstStream, secondStream);
        }
    }
}
