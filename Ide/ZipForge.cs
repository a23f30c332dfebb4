/*
 * Decompresses raw deflate data. Decompress pulls output from a DeflateReader in 81920-byte chunks
 * until the reader returns 0. DeflateReader reads one block header at a time, then either copies
 * stored bytes through or decodes Huffman symbols, from fixed or per-block trees, into literals
 * and back-references. BitReader supplies bits least significant first and counts the bit
 * position, and SlidingWindow keeps the recent output that back-references copy from. A
 * back-reference longer than the caller's buffer is kept in copyRemaining and copyDistance and
 * resumed on the next Read call.
 */
using System;
using System.IO;

/// <summary>
/// Decodes a raw deflate stream.
/// </summary>
internal sealed class DeflateDecoder
{
    /// <summary>
    /// Decompresses all data of the input stream into the output stream.
    /// </summary>
    public static void Decompress(Stream input, Stream output)
    {
        byte[] buffer = new byte[81920];
        DeflateReader reader = new DeflateReader(input);
        int read;
        while ((read = reader.Read(buffer, 0, buffer.Length)) > 0)
        {
            output.Write(buffer, 0, read);
        }
    }

    /// <summary>
    /// Reads decompressed data from a deflate stream.
    /// </summary>
    public sealed class DeflateReader
    {
        /// <summary>
        /// Block types are the 2-bit value read after the last-block flag; symbols below 256 are
        /// literal bytes, 256 ends a block and 257 to 285 are lengths.
        /// </summary>
        private const int StoredBlock = 0;
        private const int FixedBlock = 1;
        private const int DynamicBlock = 2;
        private const int EndOfBlock = 256;
        private const int MaxLengthSymbol = 285;

        private BitReader bitReader;
        private HuffmanTreePair trees;
        private bool lastBlock;
        private int storedRemaining;
        private long blockStart;
        private long blockEnd;
        private bool endOfStream;
        private int copyRemaining;
        private bool blockEnded;
        /// <summary>
        /// Holds 32769 bytes; a back-reference distance must be below this size and no larger than
        /// the number of bytes decoded so far.
        /// </summary>
        private SlidingWindow window = new SlidingWindow(32769);
        /// <summary>
        /// -1 means no block is open, so Read must parse a header before decoding any data.
        /// </summary>
        private int blockType = -1;
        private int copyDistance = -1;

        public DeflateReader(Stream input)
        {
            bitReader = new BitReader(input);
        }

        /// <summary>
        /// Reads up to count decompressed bytes into the buffer.
        /// </summary>
        /// <returns>The number of bytes read, 0 at the end of the stream.</returns>
        public int Read(byte[] buffer, int offset, int count)
        {
            // A zero count returns before any header is read, so no input is consumed.
            if (count == 0 || endOfStream)
            {
                return 0;
            }

            int total = 0;
            while (total < count)
            {
                // A header is read only when no block is open; once ReadBlockHeader reports that
                // the last block is finished, the stream is marked ended and later calls return 0.
                while (blockType < 0 && !endOfStream)
                {
                    endOfStream = !ReadBlockHeader();
                }

                if (endOfStream)
                {
                    break;
                }

                int read = ReadBlockData(buffer, offset + total, count - total);
                // Zero bytes from a block means it is exhausted. Example: a Huffman block that
                // reaches end-of-block after 10 bytes returns 10; the next pass returns 0 because
                // blockEnded is set, so blockType is reset and the next header is read within the
                // same call.
                if (read <= 0)
                {
                    blockType = -1;
                }
                else
                {
                    total += read;
                }
            }
            return total;
        }

        private bool ReadBlockHeader()
        {
            // The last-block flag from the previous header stops reading once that block has been
            // served.
            if (lastBlock)
            {
                return false;
            }

            blockStart = bitReader.Position;
            lastBlock = bitReader.ReadBits(1) > 0;
            blockType = bitReader.ReadBits(2);

            if (blockType == StoredBlock)
            {
                // Stored blocks start on a byte boundary and carry a 16-bit byte count followed by
                // a second 16-bit field, which is skipped.
                bitReader.AlignToByte();
                storedRemaining = bitReader.ReadBits(16);
                bitReader.ReadBits(16);
                trees = null;
                // blockEnded keeps the Huffman path in ReadBlockData from running; storedRemaining
                // alone tracks progress through a stored block.
                blockEnded = true;
            }
            else if (blockType == FixedBlock)
            {
                storedRemaining = 0;
                trees = HuffmanTables.FixedTrees;
                blockEnded = false;
            }
            else if (blockType == DynamicBlock)
            {
                HuffmanCode[] literalCodes;
                HuffmanCode[] distanceCodes;
                ReadDynamicTrees(bitReader, out literalCodes, out distanceCodes);
                storedRemaining = 0;
                trees = HuffmanTables.BuildTrees(literalCodes, distanceCodes);
                blockEnded = false;
            }

            blockEnd = bitReader.Position;
            return true;
        }

        private int ReadBlockData(byte[] buffer, int offset, int count)
        {
            int start = offset;

            if (blockType == StoredBlock)
            {
                // Stored bytes come straight from the stream, since BitReader holds no unread
                // whole byte after AlignToByte. They also go into the window so that later blocks
                // can refer back to them.
                if (storedRemaining > 0)
                {
                    int chunk = Math.Min(count, storedRemaining);
                    bitReader.ReadRaw(buffer, offset, chunk);
                    window.Write(buffer, offset, chunk);
                    storedRemaining -= chunk;
                    offset += chunk;
                }
            }
            else if (!blockEnded)
            {
                // A back-reference left unfinished by the previous call is completed before any
                // new symbol is decoded.
                if (copyRemaining > 0)
                {
                    CopyMatch(buffer, ref offset, ref count);
                }

                while (count > 0)
                {
                    int symbol = DecodeSymbol(bitReader, trees.Literals);
                    // Once the end-of-block symbol is seen, blockEnded stays true, so the next
                    // call returns 0 and Read closes the block.
                    blockEnded = symbol == EndOfBlock;
                    if (blockEnded)
                    {
                        break;
                    }

                    if (symbol < EndOfBlock)
                    {
                        buffer[offset++] = (byte)symbol;
                        window.WriteByte((byte)symbol);
                        count--;
                    }
                    else if (symbol <= MaxLengthSymbol)
                    {
                        int length = DecodeLength(bitReader, symbol);
                        int distance = DecodeDistance(bitReader, trees.Distances);
                        // Rejects a distance of 0, one that is not below the window size, and one
                        // reaching before the first decoded byte; for example, distance 5 after
                        // only 3 bytes of output throws.
                        if (distance <= 0 || distance >= window.windowSize || distance > window.totalWritten)
                        {
                            throw new InvalidDataException("Invalid deflate back-reference distance.");
                        }
                        copyDistance = distance;
                        copyRemaining = length;
                        CopyMatch(buffer, ref offset, ref count);
                    }
                }
            }

            blockEnd = bitReader.Position;
            return offset - start;
        }

        /// <summary>
        /// Copies min(copyRemaining, count) bytes of the current back-reference into buffer and
        /// into the window, and leaves the rest for the next call. Only distance bytes lie behind
        /// the copy point, so at most that many are fetched and then repeated: with distance 2 over
        /// "xy" and length 5, the chunk is "xy" and the output is "xyxyx". Writing each repeat back
        /// into the window keeps it equal to the output, so a resumed copy continues the same
        /// pattern.
        /// </summary>
        private void CopyMatch(byte[] buffer, ref int offset, ref int count)
        {
            int remaining = Math.Min(copyRemaining, count);
            byte[] chunk = window.CopyLast(copyDistance, Math.Min(remaining, copyDistance));
            // count and copyRemaining are reduced up front by the full amount written below.
            count -= remaining;
            copyRemaining -= remaining;

            while (remaining > chunk.Length)
            {
                Array.Copy(chunk, 0, buffer, offset, chunk.Length);
                offset += chunk.Length;
                remaining -= chunk.Length;
                window.Write(chunk, 0, chunk.Length);
            }

            Array.Copy(chunk, 0, buffer, offset, remaining);
            offset += remaining;
            window.Write(chunk, 0, remaining);
        }

        /// <summary>
        /// Skips the given number of decompressed bytes.
        /// </summary>
        /// <returns>True if all bytes could be skipped.</returns>
        public bool SkipBytes(int count)
        {
            // Decodes and discards in steps of up to 1024 bytes; returns false if the stream ends
            // before count bytes are produced, and true for a count of 0 or less.
            byte[] buffer = new byte[1024];
            int read;
            while (count > 0 && (read = Read(buffer, 0, Math.Min(1024, count))) > 0)
            {
                count -= read;
            }
            return count <= 0;
        }

        /// <summary>
        /// Reads and discards the rest of the stream.
        /// </summary>
        public void Drain()
        {
            byte[] buffer = new byte[1024];
            while (Read(buffer, 0, 1024) > 0)
            {
            }
        }

        /// <summary>
        /// Walks the tree one bit at a time, taking One for a 1 bit and Zero for a 0 bit, until it
        /// reaches a leaf.
        /// </summary>
        private static int DecodeSymbol(BitReader reader, HuffmanNode node)
        {
            while (node != null && !node.IsLeaf)
            {
                node = reader.ReadBits(1) > 0 ? node.One : node.Zero;
            }
            return node.Symbol;
        }

        private static int DecodeLength(BitReader reader, int symbol)
        {
            int baseLength;
            int extraBits;
            // The length symbol selects a base length and a number of extra bits; the value of
            // those bits is added to the base.
            HuffmanTables.GetLengthBase(symbol, out baseLength, out extraBits);
            if (extraBits > 0)
            {
                return baseLength + reader.ReadBits(extraBits);
            }
            return baseLength;
        }

        private static int DecodeDistance(BitReader reader, HuffmanNode node)
        {
            int code = DecodeSymbol(reader, node);
            // The decoded code must index both distance tables; any other code throws instead of
            // reading past them.
            if (code < 0 || code >= HuffmanTables.DistanceBase.Length || code >= HuffmanTables.DistanceExtraBits.Length)
            {
                throw new InvalidDataException("Invalid deflate distance code.");
            }
            int baseDistance = HuffmanTables.DistanceBase[code];
            int extraBits = HuffmanTables.DistanceExtraBits[code];
            if (extraBits > 0)
            {
                return baseDistance + reader.ReadBits(extraBits);
            }
            return baseDistance;
        }

        private void ReadDynamicTrees(BitReader reader, out HuffmanCode[] literalCodes, out HuffmanCode[] distanceCodes)
        {
            // The dynamic header gives the literal/length count minus 257 in 5 bits, the distance
            // count minus 1 in 5 bits and the code-length code count minus 4 in 4 bits. Example:
            // fields 29, 29 and 15 give 286 literal codes, 30 distance codes and all 19
            // code-length codes.
            int literalCount = reader.ReadBits(5) + 257;
            int distanceCount = reader.ReadBits(5) + 1;
            int codeLengthCount = reader.ReadBits(4) + 4;

            int[] order = HuffmanTables.CodeLengthOrder;
            int[] codeLengths = new int[19];
            // Code-length code lengths arrive 3 bits each in the permuted CodeLengthOrder; entries
            // that are not sent stay 0.
            for (int i = 0; i < codeLengthCount; i++)
            {
                codeLengths[order[i]] = reader.ReadBits(3);
            }

            HuffmanNode codeLengthTree = HuffmanTables.BuildTree(HuffmanTables.CreateCodes(codeLengths));
            // Literal and distance lengths are decoded as one sequence, so a repeat can run from
            // the last literal lengths into the distance lengths; the split happens afterwards.
            int[] lengths = ReadCodeLengths(reader, codeLengthTree, literalCount + distanceCount);

            literalCodes = new HuffmanCode[literalCount];
            for (int i = 0; i < literalCount; i++)
            {
                literalCodes[i].Length = lengths[i];
            }
            HuffmanTables.AssignCodes(literalCodes);

            distanceCodes = new HuffmanCode[distanceCount];
            for (int i = 0; i < distanceCount; i++)
            {
                distanceCodes[i].Length = lengths[i + literalCount];
            }
            HuffmanTables.AssignCodes(distanceCodes);
        }

        /// <summary>
        /// Decodes count code lengths with the code-length tree. Symbols 0 to 15 are lengths, 16
        /// repeats the previous length 3 to 6 times, 17 gives 3 to 10 zeros and 18 gives 11 to 138
        /// zeros. Zero runs only advance i, because the new array already holds 0. Any run that
        /// would pass count throws.
        /// </summary>
        private static int[] ReadCodeLengths(BitReader reader, HuffmanNode node, int count)
        {
            int[] lengths = new int[count];
            for (int i = 0; i < count; i++)
            {
                int symbol = DecodeSymbol(reader, node);
                if (symbol < 16)
                {
                    lengths[i] = symbol;
                }
                else if (symbol == 16)
                {
                    int repeat = reader.ReadBits(2) + 3;
                    // Symbol 16 needs a previous length. Example: at i 4 with lengths[3] 8 and
                    // extra bits 1, entries 4 to 7 become 8 and i moves to 7, then to 8 after the
                    // loop increment.
                    if (i == 0 || i + repeat > count)
                    {
                        throw new InvalidDataException("Invalid deflate code length repeat.");
                    }
                    for (int n = 0; n < repeat; n++)
                    {
                        lengths[i + n] = lengths[i - 1];
                    }
                    i += repeat - 1;
                }
                else if (symbol == 17)
                {
                    int zeros = reader.ReadBits(3) + 3;
                    if (i + zeros > count)
                    {
                        throw new InvalidDataException("Invalid deflate code length repeat.");
                    }
                    i += zeros - 1;
                }
                else if (symbol == 18)
                {
                    int zeros = reader.ReadBits(7) + 11;
                    if (i + zeros > count)
                    {
                        throw new InvalidDataException("Invalid deflate code length repeat.");
                    }
                    i += zeros - 1;
                }
            }
            return lengths;
        }
    }

    /// <summary>
    /// Reads bits, least significant first, from a stream.
    /// </summary>
    private sealed class BitReader
    {
        /// <summary>
        /// buffer holds bitCount fetched bits, of which the low bitsUsed are consumed; Position
        /// counts all bits consumed, including bits dropped by AlignToByte and bytes read raw.
        /// </summary>
        private uint buffer;
        private int bitsUsed;
        private int bitCount;
        private Stream stream;
        internal long Position;

        internal BitReader(Stream input)
        {
            stream = input;
        }

        /// <summary>
        /// Fetches only as many whole bytes as needed, so fewer than 8 unused bits stay buffered
        /// afterwards. Example on a fresh reader: ReadBits(3) loads one byte and returns its low 3
        /// bits, leaving bitsUsed 3 of bitCount 8; ReadBits(9) then needs 4 more bits, loads one
        /// more byte and ends with bitCount 4 after the shift.
        /// </summary>
        internal int ReadBits(int count)
        {
            Position += count;
            int needed = count - (bitCount - bitsUsed);
            while (needed > 0)
            {
                // ReadByte returns -1 at the end of the stream, and the checked cast to uint turns
                // that into an OverflowException.
                buffer |= checked((uint)stream.ReadByte()) << bitCount;
                bitCount += 8;
                needed -= 8;
            }

            int value = (int)(buffer >> bitsUsed) & ((1 << count) - 1);
            bitsUsed += count;
            if (bitCount == bitsUsed)
            {
                bitCount = bitsUsed = 0;
                buffer = 0u;
                return value;
            }

            // Consumed bits are shifted out once a full byte is used, so the unconsumed bits stay
            // at the bottom of buffer and the next byte can be ORed in at bitCount.
            if (bitsUsed >= 8)
            {
                buffer >>= bitsUsed;
                bitCount -= bitsUsed;
                bitsUsed = 0;
            }
            return value;
        }

        internal void AlignToByte()
        {
            // Drops the rest of the partly read byte; the dropped bits still count in Position.
            if (bitCount != bitsUsed)
            {
                Position += bitCount - bitsUsed;
            }
            bitCount = bitsUsed = 0;
            buffer = 0u;
        }

        internal void ReadRaw(byte[] target, int offset, int count)
        {
            // Read may return fewer bytes than requested, so it is repeated until the count is
            // filled; a stream that ends first throws. The bytes read are added as bits (times 8).
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(target, offset + read, count - read);
                if (n <= 0)
                {
                    throw new EndOfStreamException("Unexpected end of deflate stream.");
                }

                read += n;
            }
            Position += read << 3;
        }
    }

    /// <summary>
    /// Ring buffer holding the most recently decoded bytes.
    /// </summary>
    private sealed class SlidingWindow
    {
        /// <summary>
        /// position is the next write index; totalWritten counts every byte ever written, without a
        /// cap, and the distance check relies on it.
        /// </summary>
        private byte[] data;
        private int position;
        internal int windowSize;
        internal long totalWritten;

        internal SlidingWindow(int size)
        {
            windowSize = size;
            data = new byte[size];
        }

        internal void WriteByte(byte value)
        {
            data[position++] = value;
            if (position >= windowSize)
            {
                position = 0;
            }
            totalWritten++;
        }

        internal void Write(byte[] source, int offset, int count)
        {
            totalWritten += count;

            // Only the last windowSize bytes of a long write are kept; they are placed from index
            // 0, so the next write starts at 0 again.
            if (count >= windowSize)
            {
                Array.Copy(source, offset + count - windowSize, data, 0, windowSize);
                position = 0;
                return;
            }

            // Wraps around the end. Example: with windowSize 10, position 8 and count 5, two bytes
            // go to indexes 8 and 9, three go to 0 to 2, and position becomes 3.
            if (position + count > windowSize)
            {
                int firstPart = windowSize - position;
                int secondPart = position + count - windowSize;
                Array.Copy(source, offset, data, position, firstPart);
                Array.Copy(source, offset + firstPart, data, 0, secondPart);
                position = secondPart;
                return;
            }

            Array.Copy(source, offset, data, position, count);
            position += count;
            if (position == windowSize)
            {
                position = 0;
            }
        }

        /// <summary>
        /// Returns length bytes starting distance bytes before position, reading from the end of
        /// data first when that start lies before index 0. Example: windowSize 10, position 3,
        /// distance 5, length 4 gives tail 2, so data[8..9] and then data[0..1] are returned.
        /// CopyMatch keeps length at most distance.
        /// </summary>
        internal byte[] CopyLast(int distance, int length)
        {
            byte[] result = new byte[length];
            if (position < distance)
            {
                int tail = distance - position;
                if (tail < length)
                {
                    Array.Copy(data, windowSize - tail, result, 0, tail);
                    Array.Copy(data, 0, result, tail, length - tail);
                }
                else
                {
                    Array.Copy(data, windowSize - tail, result, 0, length);
                }
            }
            else
            {
                Array.Copy(data, position - distance, result, 0, length);
            }
            return result;
        }
    }
}

/// <summary>
/// Pairs a code's bit pattern with its length; ReadDynamicTrees fills Length from the decoded code
/// lengths before it calls HuffmanTables.AssignCodes.
/// </summary>
internal struct HuffmanCode
{
    public int Bits;
    public int Length;
}
