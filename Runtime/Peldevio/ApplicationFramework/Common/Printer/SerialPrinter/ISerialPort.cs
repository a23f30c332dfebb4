using System;
using System.IO.Ports;

namespace Peldevio.ApplicationFramework.Common.Printer.SerialPrinter
{
    /// <summary>
    /// Disposable; callers should dispose the port so the underlying connection is released even if
    /// Close is never called.
    /// </summary>
    public interface ISerialPort : IDisposable
    {
        /// <summary>
        /// Gets or sets the Handshaking.
        /// </summary>
        Handshake Handshake { get; set; }

        /// <summary>
        /// Opens a new serial port connection.
        /// </summary>
        void Open();

        /// <summary>
        /// Closes the port connection, sets the IsOpen property to false, and disposes of the internal Stream object.
        /// </summary>
        void Close();

        /// <summary>
        /// Writes a specified number of bytes to the serial port using  data from a buffer.
        /// </summary>
        /// <param name="text">Text string to write.</param>
        void Write(string text);

        /// <summary>
        /// Writes a specified number of bytes to the serial port.
        /// </summary>
        /// <param name="buffer"> A Byte array that can contain data.</param>
        /// <param name="offset"> The zero-based byte offset in the buffer parameter at which to begin copying bytes to the port.</param>
        /// <param name="count">The number of bytes to write.</param>
        void Write(byte[] buffer, int offset, int count);
    }
}
