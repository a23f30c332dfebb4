/*
 * Decompresses a bit stream into a destination stream by pulling decoded bytes through
 * InflateStream in 4096-byte pieces. InflateStream reads a block header, then either copies a
 * block's bytes raw or decodes Huffman symbols into literal bytes and back-references. It carries
 * a partly copied back-reference across Read calls. BitReader supplies bits least-significant
 * first and can also read whole bytes directly. OutputWindow keeps the most recent output as a
 * ring so back-references can copy from it.
 */
using System;
using System.IO;

internal sealed class Inflater
{
    /// <summary>
    /// Decompresses the entire data from the <paramref name="src"/> stream to the
    /// <paramref name="dst"/> stream.
    /// </summary>
    /// <param name="src">
    /// The source stream to read the compressed data from.
    /// </param>
    /// <param name="dst">
    /// The destination stream to write the decompressed data to.
    /// </param>
    public static void Decompress(Stream src, Stream dst)
    {
        byte[] buf = new byte[0x1000];

        InflateStream ibrs = new InflateStream(src);
        for ( ; ; )
        {
            int outlen = ibrs.Read(buf, 0, buf.Length);
            // Read returns 0 only once the final block is exhausted, so this loop drains the whole
            // stream.
            if (outlen <= 0)
                break;

            dst.Write(buf, 0, outlen);
        }
    }

	public sealed class InflateStream
	{
		private BitReader reader;
		private BlockState codes;
		private bool finalBlock;
		private int storedRemaining;
		private long blockStartBit;
		private long blockEndBit;
		private bool endOfStream;
		/// <summary>
		/// Bytes of the current back-reference not yet copied because the caller's buffer filled;
		/// the next Read resumes the copy with pendingDistance.
		/// </summary>
		private int pendingLength;
		private bool blockDone;
		private OutputWindow window = new OutputWindow( 0x8001 );
		/// <summary>
		/// A negative value means no block is open, so Read must read a header before decoding.
		/// </summary>
		private int blockType = -1;
		private int pendingDistance = -1;

		public InflateStream( Stream s )
		{
			reader = new BitReader( s );
		}

		/// <summary>
		/// Fills up to count bytes, crossing block boundaries as needed, and returns fewer only
		/// when the stream ends. When Inflate produces nothing, the current block is finished, so
		/// blockType is reset to force the next header.
		/// </summary>
		public int Read( byte[] buffer, int offset, int count )
		{
			if ( count == 0 || endOfStream )
				return 0;
			int total = 0;
			while ( total < count )
			{
				while ( blockType < 0 && !endOfStream )
					endOfStream = !ReadBlockHeader();
				if ( endOfStream )
					break;
				int n = Inflate( buffer, offset + total, count - total );
				if ( n <= 0 )
					blockType = -1;
				else
					total += n;
			}
			return total;
		}

		private bool ReadBlockHeader()
		{
			// After the block flagged final has been consumed, no further header is read and Read
			// reports end of stream.
			if ( finalBlock )
				return false;
			blockStartBit = reader.bitPosition;
			finalBlock = reader.ReadBits( 1 ) > 0;
			blockType = reader.ReadBits( 4 );
			if ( blockType == 13 )
			{
				// Dropping buffered bits and then reading exactly 16 bits leaves BitReader's
				// buffer empty, which ReadRaw needs because it reads straight from the stream.
				reader.AlignToByte();
				int length = reader.ReadBits( 16 ) ^ 18434;
				storedRemaining = length;
				codes = null;
				// Setting blockDone keeps the symbol-decoding branch of Inflate from running for a
				// raw-copy block.
				blockDone = true;
			}
			else if ( blockType == 10 )
			{
				storedRemaining = 0;
				codes = DeflateTables.ie;
				blockDone = false;
			}
			else if ( blockType == 4 )
			{
				CodeEntry[] literalCodes, distanceCodes;
				ReadDynamicTables( reader, out literalCodes, out distanceCodes );
				storedRemaining = 0;
				codes = DeflateTables.il( literalCodes, distanceCodes );
				blockDone = false;
			}
			blockEndBit = reader.bitPosition;
			return true;
		}

		/// <summary>
		/// Returns the number of bytes written into buffer; 0 means the current block has nothing
		/// left. Each produced byte is also written to the window so later back-references can see
		/// it.
		/// </summary>
		private int Inflate( byte[] buffer, int offset, int count )
		{
			int start = offset;
			if ( blockType == 13 )
			{
				if ( storedRemaining > 0 )
				{
					int length = System.Math.Min( count, storedRemaining );
					reader.ReadRaw( buffer, offset, length );
					window.Write( buffer, offset, length );
					storedRemaining -= length;
					count -= length;
					offset += length;
				}
			}
			else if ( !blockDone )
			{
				if ( pendingLength > 0 )
					CopyPending( buffer, ref offset, ref count );
				while ( count > 0 )
				{
					int symbol = DecodeSymbol( reader, codes.je );
					// Symbol 256 closes the block; symbols below it are literal bytes and 257 to
					// 285 start a back-reference.
					blockDone = symbol == 256;
					if ( blockDone )
						break;
					if ( symbol < 256 )
					{
						buffer[offset++] = (byte) symbol;
						window.WriteByte( (byte) symbol );
						count--;
					}
					else if ( symbol <= 285 )
					{
						int length = ReadValue( reader, symbol );
						int distance = DecodeDistance( reader, codes.jf );
						pendingDistance = distance;
						pendingLength = length;
						CopyPending( buffer, ref offset, ref count );
					}
				}
			}
			blockEndBit = reader.bitPosition;
			return offset - start;
		}

		/// <summary>
		/// Copies at most count bytes of the pending reference. Only min(length, distance) bytes
		/// are taken from history, and that chunk is repeated, so an overlapping reference works:
		/// with distance 2 and length 5, chunk "ab" yields "ababa".
		/// </summary>
		private void CopyPending( byte[] buffer, ref int offset, ref int count )
		{
			int length = System.Math.Min( pendingLength, count );
			byte[] chunk = window.CopyFromHistory( pendingDistance, System.Math.Min( length, pendingDistance ) );
			count = count - length;
			pendingLength = pendingLength - length;
			while ( length > chunk.Length )
			{
				System.Array.Copy( chunk, 0, buffer, offset, chunk.Length );
				offset = offset + chunk.Length;
				length -= chunk.Length;
				window.Write( chunk, 0, chunk.Length );
			}
			System.Array.Copy( chunk, 0, buffer, offset, length );
			offset = offset + length;
			window.Write( chunk, 0, length );
		}

		/// <summary>
		/// Returns true only if e decoded bytes were consumed before the stream ended.
		/// </summary>
		public bool Skip( int e )
		{
			byte[] buffer = new byte[1024];
			while ( e > 0 )
			{
				int read;
				if ( ( read = this.Read( buffer, 0, System.Math.Min( 1024, e ) ) ) <= 0 )
				{
					break;
				}
				e -= read;
			}
			return e <= 0;
		}

		public void Discard()
		{
			byte[] e = new byte[1024];
			while ( this.Read( e, 0, 1024 ) > 0 )
			{
			}
		}

		/// <summary>
		/// Consumes one bit per step while walking the tree and returns the value at the node where
		/// the walk stops.
		/// </summary>
		private static int DecodeSymbol( BitReader e, HuffmanNode node )
		{
			while ( node != null && !node.ja )
			{
				if ( e.ReadBits( 1 ) > 0 )
					node = node.jd;
				else
					node = node.jc;
			}
			return node.jb;
		}

		/// <summary>
		/// The symbol's base value is extended by the given number of extra bits read from the
		/// stream, for example base 11 with one extra bit 1 gives 12.
		/// </summary>
		private static int ReadValue( BitReader e, int symbol )
		{
			int baseValue, extraBits;
			DeflateTables.il( symbol, out baseValue, out extraBits );
			if ( extraBits > 0 )
			{
				return baseValue + e.ReadBits( extraBits );
			}
			return baseValue;
		}

		private static int DecodeDistance( BitReader e, HuffmanNode node )
		{
			int symbol = DecodeSymbol( e, node );
			int baseValue = DeflateTables.ij[symbol];
			int extraBits = DeflateTables.ik[symbol];
			if ( extraBits <= 0 )
				return baseValue;
			return baseValue + e.ReadBits( extraBits );
		}

		/// <summary>
		/// Header counts are biased: 5 bits plus 257 literal/length lengths, 5 bits plus 1 distance
		/// lengths and 4 bits plus 4 code-length lengths. Both length sets are decoded as one
		/// sequence and then split at literalCount.
		/// </summary>
		private void ReadDynamicTables( BitReader e, out CodeEntry[] literalCodes, out CodeEntry[] distanceCodes )
		{
			int literalCount = e.ReadBits( 5 ) + 257;
			int distanceCount = e.ReadBits( 5 ) + 1;
			int codeLengthCount = e.ReadBits( 4 ) + 4;
			int[] order = DeflateTables.ig;
			int[] codeLengthLengths = new int[19];
			for ( int i = 0; i < codeLengthCount; i++ )
			{
				codeLengthLengths[order[i]] = e.ReadBits( 3 );
			}
			HuffmanNode codeLengthTree = DeflateTables.li( DeflateTables.il( codeLengthLengths ) );
			int[] lengths = ReadCodeLengths( e, codeLengthTree, literalCount + distanceCount );
			literalCodes = new CodeEntry[literalCount];
			for ( int i = 0; i < literalCount; i++ )
			{
				literalCodes[i].Length = lengths[i];
			}
			DeflateTables.il( literalCodes );
			distanceCodes = new CodeEntry[distanceCount];
			for ( int i = 0; i < distanceCount; i++ )
			{
				distanceCodes[i].Length = lengths[i + literalCount];
			}
			DeflateTables.il( distanceCodes );
		}

		/// <summary>
		/// Symbols below 16 are literal lengths. Symbol 16 repeats the previous length 3 to 6
		/// times. Symbols 17 and 18 skip 3 to 10 or 11 to 138 entries, which stay zero from the
		/// fresh array. Subtracting 1 accounts for the loop's own increment: at i 5 with repeat 4,
		/// entries 5 to 8 are filled and the next symbol goes to 9.
		/// </summary>
		private static int[] ReadCodeLengths( BitReader e, HuffmanNode tree, int count )
		{
			int[] lengths = new int[count];
			for ( int i = 0; i < count; i++ )
			{
				int symbol = DecodeSymbol( e, tree );
				if ( symbol < 16 )
				{
					lengths[i] = symbol;
				}
				else if ( symbol == 16 )
				{
					int repeat = e.ReadBits( 2 ) + 3;
					for ( int j = 0; j < repeat; j++ )
					{
						lengths[i + j] = lengths[i - 1];
					}
					i += repeat - 1;
				}
				else if ( symbol == 17 )
				{
					int zeros = e.ReadBits( 3 ) + 3;
					i += zeros - 1;
				}
				else if ( symbol == 18 )
				{
					int zeros = e.ReadBits( 7 ) + 11;
					i += zeros - 1;
				}
			}
			return lengths;
		}
	}

	private sealed class BitReader
	{
		private uint bitBuffer;
		private int bitIndex;
		private int bitCount;
		private Stream stream;
		internal long bitPosition;

		internal BitReader( Stream e )
		{
			stream = e;
		}

		/// <summary>
		/// Bytes are loaded above the unread bits until e bits are available. For example, with
		/// bitCount 8 and bitIndex 5, reading 6 bits loads one byte, takes bits 5 to 10, and then
		/// shifts the buffer so that bitCount is 5 and bitIndex is 0.
		/// </summary>
		internal int ReadBits( int e )
		{
			bitPosition += e;
			int missing = e - ( bitCount - bitIndex );
			while ( missing > 0 )
			{
				// ReadByte returns -1 at end of input, and the checked cast then throws
				// OverflowException.
				bitBuffer |= checked( (uint) stream.ReadByte() ) << bitCount;
				bitCount += 8;
				missing -= 8;
			}
			int value = (int) ( bitBuffer >> bitIndex ) & ( ( 1 << e ) - 1 );
			bitIndex += e;
			if ( bitCount == bitIndex )
			{
				bitCount = bitIndex = 0;
				bitBuffer = 0;
				return value;
			}
			if ( bitIndex >= 8 )
			{
				bitBuffer >>= bitIndex;
				bitCount -= bitIndex;
				bitIndex = 0;
			}
			return value;
		}

		internal void AlignToByte()
		{
			// Discarded bits are still counted in bitPosition, so it keeps tracking the stream
			// offset in bits.
			bitPosition += bitCount - bitIndex;
			bitCount = bitIndex = 0;
			bitBuffer = 0;
		}

		/// <summary>
		/// Reads from the stream directly and ignores buffered bits, so it is called only when the
		/// bit buffer is empty. It throws EndOfStreamException if the input runs short.
		/// </summary>
		internal void ReadRaw( byte[] e, int offset, int count )
		{
			int read = 0;
			while ( read < count )
			{
				int n = stream.Read( e, offset + read, count - read );
				if ( n <= 0 )
					throw new EndOfStreamException();
				read += n;
			}
			bitPosition += read << 3;
		}
	}

	private sealed class OutputWindow
	{
		private byte[] window;
		private int position;
		internal int windowSize;
		internal long totalWritten;

		internal OutputWindow( int e )
		{
			windowSize = e;
			window = new byte[e];
		}

		internal void WriteByte( byte e )
		{
			byte[] buffer = window;
			int index = position++;
			byte value = e;
			buffer[index] = value;
			if ( position >= windowSize )
			{
				position = 0;
			}
			totalWritten++;
		}

		/// <summary>
		/// A wrapping write is split in two. With a window size of 10, position 8 and count 5, two
		/// bytes go to the end, three go to the start, and position becomes 3.
		/// </summary>
		internal void Write( byte[] e, int offset, int count )
		{
			totalWritten += count;
			if ( count >= windowSize )
			{
				Array.Copy( e, offset, window, 0, windowSize );
				position = 0;
				return;
			}
			if ( position + count > windowSize )
			{
				int first = windowSize - position;
				int rest = position + count - windowSize;
				Array.Copy( e, offset, window, position, first );
				Array.Copy( e, offset + first, window, 0, rest );
				position = rest;
				return;
			}
			Array.Copy( e, offset, window, position, count );
			position += count;
			if ( position == windowSize )
			{
				position = 0;
			}
		}

		/// <summary>
		/// Returns length bytes starting distance bytes back from position, reading around the
		/// ring's end when needed. With position 3, distance 5 and length 4, it takes indexes 8 and
		/// 9 of a ten-byte window and then 0 and 1.
		/// </summary>
		internal byte[] CopyFromHistory( int distance, int length )
		{
			byte[] result = new byte[length];
			if ( position < distance )
			{
				int wrapped = distance - position;
				if ( wrapped < length )
				{
					Array.Copy( window, windowSize - wrapped, result, 0, wrapped );
					Array.Copy( window, 0, result, wrapped, length - wrapped );
				}
				else
				{
					Array.Copy( window, windowSize - wrapped, result, 0, length );
				}
				return result;
			}
			Array.Copy( window, position - distance, result, 0, length );
			return result;
		}
	}
}
