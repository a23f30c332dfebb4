/*
 * Writes values to a stream through a wrapped BinaryWriter. Most overloads forward unchanged,
 * while decimals, nullable strings and raw array slices get their own byte layout. Close and Flush
 * act on the shared writer and through it on the stream, so the output is complete only after one
 * of them is called.
 */
namespace Peldevio.ApplicationFramework.Tools.Alarm.Remoting.Serializers
{
    using System;
    using System.IO;

    public class FSBinWriter
    {
        private readonly BinaryWriter writer;

        public FSBinWriter(Stream s)
        {
            this.writer = new BinaryWriter(s);
        }

        /// <summary>
        /// decimal.GetBits returns four ints. BlockCopy lays them out in their in-memory byte order
        /// as exactly 16 raw bytes with no length prefix, so a reader must take back a fixed 16
        /// bytes.
        /// </summary>
        public void Write(decimal value)
        {
            int[] src = decimal.GetBits(value);
            byte[] bytes = new byte[0x10];
            Buffer.BlockCopy(src, 0, bytes, 0, 0x10);
            this.writer.Write(bytes, 0, 0x10);
        }

        /// <summary>
        /// Null is written as a single 0 byte. A non-null string is written as a 1 byte followed by
        /// BinaryWriter's length-prefixed string, so an empty string stays distinct from null.
        /// </summary>
        public void Write(string value)
        {
            byte hasValue = 0;
            if (value == null)
            {
                // hasValue is a byte here, so this resolves to Write(byte) and emits the same
                // single 0 byte as the non-null path's marker.
                this.Write(hasValue);
                return;
            }

            hasValue = 1;
            this.writer.Write(hasValue);
            this.writer.Write(value);
        }

        /// <summary>
        /// Offset and count are in bytes, not elements, and BlockCopy accepts only arrays of
        /// primitive types. For example, with an int[] of 3, start 4 and count 8, it copies
        /// elements 1 and 2 as 8 bytes with no length prefix.
        /// </summary>
        public void WriteGenericArray(Array Src, int StartPosInBytes, int BytesToWrite)
        {
            byte[] dst = new byte[BytesToWrite];
            System.Buffer.BlockCopy(Src, StartPosInBytes, dst, 0, BytesToWrite);
            this.writer.Write(dst, 0, BytesToWrite);
        }

        /// <summary>
        /// BinaryWriter.Close also closes the stream passed to the constructor.
        /// </summary>
        public void Close()
        {
            this.writer.Close();
        }

        public void Flush()
        {
            this.writer.Flush();
        }

        /// <summary>
        /// BinaryWriter.Seek flushes and then seeks the underlying stream, so it needs a seekable
        /// stream.
        /// </summary>
        public long Seek(int offset, SeekOrigin origin)
        {
            return this.writer.Seek(offset, origin);
        }

        public void Write(bool value)
        {
            this.writer.Write(value);
        }

        public void Write(byte value)
        {
            this.writer.Write(value);
        }

        public void Write(byte[] buffer)
        {
            this.writer.Write(buffer);
        }

        public void Write(char ch)
        {
            this.writer.Write(ch);
        }

        public void Write(char[] chars)
        {
            this.writer.Write(chars);
        }

        public void Write(double value)
        {
            this.writer.Write(value);
        }

        public void Write(float value)
        {
            this.writer.Write(value);
        }

        public void Write(int value)
        {
            this.writer.Write(value);
        }

        public void Write(long value)
        {
            this.writer.Write(value);
        }

        public void Write(sbyte value)
        {
            this.writer.Write(value);
        }

        public void Write(short value)
        {
            this.writer.Write(value);
        }

        public void Write(uint value)
        {
            this.writer.Write(value);
        }

        public void Write(ulong value)
        {
            this.writer.Write(value);
        }

        public void Write(ushort value)
        {
            this.writer.Write(value);
        }

        public void Write(byte[] buffer, int index, int count)
        {
            this.writer.Write(buffer, index, count);
        }

        public void Write(char[] chars, int index, int count)
        {
            this.writer.Write(chars, index, count);
        }

        /// <summary>
        /// Goes through BinaryWriter.Write(int), which emits a fixed four little-endian bytes.
        /// </summary>
        protected void Write7BitEncodedInt(int value)
        {
            this.writer.Write(value);
        }
    }
}
