namespace Peldevio.ApplicationFramework.Tools.Alarm.Remoting.Serializers
{
    using System.IO;

    /// <summary>
    /// Reads what <see cref="FSBinWriter"/> writes.
    /// </summary>
    public class FSBinReader
    {
        private readonly BinaryReader reader;

        public FSBinReader(Stream s)
        {
            this.reader = new BinaryReader(s);
        }

        public string ReadString()
        {
            if (this.reader.ReadByte() == 0)
            {
                return null;
            }

            return this.reader.ReadString();
        }

        public int Read(byte[] buffer, int index, int count)
        {
            return this.reader.Read(buffer, index, count);
        }

        public bool ReadBoolean()
        {
            return this.reader.ReadBoolean();
        }

        public byte ReadByte()
        {
            return this.reader.ReadByte();
        }

        public int ReadInt32()
        {
            return this.reader.ReadInt32();
        }

        public long ReadInt64()
        {
            return this.reader.ReadInt64();
        }
    }
}
