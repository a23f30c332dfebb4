namespace Peldevio.ApplicationFramework.Tools.Build.OutputGeneration
{
    using System;
    using System.IO;

    /// <summary>
    /// Byte-by-byte file content comparer to decide whether
    /// two files are identical or not.
    /// </summary>
    internal static class OutputFileComparer
    {
        private const int bufferSize = 4096;

        /// <summary>
        /// Fast sanity check that returns whether the sizes of the files
        /// at the specified paths are identical or not.
        /// </summary>
        /// <param name="a">First output file path.</param>
        /// <param name="b">Second output file path.</param>
        internal static bool AreSizesIdentical(string a, string b)
        {
            // Length throws if either file does not exist, so callers must check that both paths
            // exist first.
            FileInfo aInfo = new FileInfo(a);
            FileInfo bInfo = new FileInfo(b);
            return aInfo.Length == bInfo.Length;
        }

        /// <summary>
        /// Byte-by-byte comparison of the contents of the files at
        /// the specified file paths.
        /// </summary>
        internal static bool ContentsAreIdentical(string a, string b)
        {
            bool areEqual;

            using (FileStream aStream = File.OpenRead(a))
            using (FileStream bStream = File.OpenRead(b))
            {
                byte[] buffer1 = new byte[bufferSize];
                byte[] buffer2 = new byte[bufferSize];

                bool blockIsIdentical;

                int bytesRead1;

                int bytesRead2;

                do
                {
                    // Read may return fewer bytes than asked before the end of a stream, so two
                    // identical files could in principle split into blocks differently; equal read
                    // counts are what lets this loop decide on counts alone.
                    bytesRead1 = aStream.Read(buffer1, 0, bufferSize);
                    bytesRead2 = bStream.Read(buffer2, 0, bufferSize);
                    if (bytesRead1 != bytesRead2)
                    {
                        return false;
                    }

                    // Both streams returned zero together, so every earlier block matched and the
                    // files are equal; two empty files end here on the first pass.
                    if (bytesRead1 == 0)
                    {
                        return true;
                    }

                    // Only the first bytesRead1 bytes are compared, because the tail of each
                    // buffer may still hold data from an earlier, longer read.
                    blockIsIdentical = AreIdentical(bytesRead1, buffer1, buffer2);
                }
                while (blockIsIdentical);

                // Reached only once a block differs, since matching blocks keep the loop going and
                // the end of both files returns early.
                areEqual = false;
            }

            return areEqual;
        }

        private static bool AreIdentical(int count, byte[] bufferOne, byte[] bufferTwo)
        {
            int index = 0;
            while (index < count)
            {
                if (bufferOne[index] != bufferTwo[index])
                {
                    return false;
                }

                index += 1;
            }

            return true;
        }
    }
}
