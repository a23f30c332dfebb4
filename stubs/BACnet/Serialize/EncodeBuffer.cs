// Stand-in for System.IO.BACnet.Serialize.EncodeBuffer: the bytes of a message being encoded, growing as it is written.
namespace System.IO.BACnet.Serialize
{
    public class EncodeBuffer
    {
        /// <summary>
        /// The bytes; a larger array takes its place when a write goes past its end.
        /// </summary>
        public byte[] buffer;

        /// <summary>
        /// Where the next byte is written.
        /// </summary>
        public int offset;

        public EncodeBuffer(byte[] buffer, int offset)
        {
            this.buffer = buffer;
            this.offset = offset;
        }

        public void Add(byte value)
        {
            if (offset >= buffer.Length)
                Array.Resize(ref buffer, Math.Max(2 * buffer.Length, offset + 16));
            buffer[offset++] = value;
        }

        public void Add(byte[] values, int count)
        {
            for (int i = 0; i < count; i++)
                Add(values[i]);
        }

        /// <summary>
        /// The number of bytes written, counted from the start of the array.
        /// </summary>
        public int GetLength()
        {
            return offset;
        }
    }
}
