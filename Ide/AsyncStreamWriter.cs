/*
 * Serializes single int, long and string values to a wrapped stream asynchronously. Each Write
 * method encodes its value with a BinaryWriter into a fresh MemoryStream, then CopyBufferAsync
 * rewinds that buffer and copies its bytes to the target.
 */
using Transfer.Communication;

using System;
using System.IO;
using System.Threading.Tasks;

sealed class AsyncStreamWriter : IDisposable
{
    readonly Stream stream;
    public Stream UnderlyingStream => stream;
    public AsyncStreamWriter(Stream target) => stream = target;
    async public Task WriteStringAsync(string value)
    {
        using (BinaryWriter writer = new(new MemoryStream()))
        {
            // BinaryWriter writes the string's UTF-8 bytes after a length prefix, so a
            // BinaryReader on the other side can read it back with ReadString.
            writer.Write(value);
            await CopyBufferAsync(writer).ConfigureAwait(false);
        }
    }
    async public Task WriteIntAsync(int value)
    {
        using (BinaryWriter writer = new(new MemoryStream()))
        {
            writer.Write(value);
            await CopyBufferAsync(writer).ConfigureAwait(false);
        }
    }
    async public Task WriteLongAsync(long value)
    {
        using (BinaryWriter writer = new(new MemoryStream()))
        {
            writer.Write(value);
            await CopyBufferAsync(writer).ConfigureAwait(false);
        }
    }
    async Task CopyBufferAsync(BinaryWriter writer)
    {
        // Writing left the position at the end of the buffer; without rewinding, the read would
        // return no bytes.
        writer.BaseStream.Position = 0L;
        int length = (int)writer.BaseStream.Length;
        byte[] buffer = new byte[length];
        await writer.BaseStream.ReadAsync(buffer, 0, length).ConfigureAwait(false);
        await stream.WriteAsync(buffer, 0, length).ConfigureAwait(false);
    }
    /// <summary>
    /// Disposing does nothing, so the target stream stays open and its owner must close it.
    /// </summary>
    public void Dispose() {}
}
