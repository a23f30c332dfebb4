/*
 * Adapts System.IO.Ports.SerialPort to the ISerialPort interface. The constructor passes the line
 * settings to the base port and sets its text encoding, and each explicit interface member
 * forwards straight to the matching base member. Callers that hold an ISerialPort see only the
 * handshake, open, close and the two write calls.
 */
#region Imports

using System.IO.Ports;
using System.Text;

#endregion

namespace Peldevio.ApplicationFramework.Common.Printer.SerialPrinter
{
    /// <summary>
    /// シリアルポートに対するIOを行うクラスのIOHandshake型をnetCFとdesktop双方で使えるようにRapperしたクラス
    /// </summary>
    public class SerialPortWrapper : SerialPort, ISerialPort
    {
        #region Constructor
        /// <summary>
        /// 構築子
        /// </summary>
        /// <param name="comPort">com</param>
        /// <param name="baudRate">baudrate</param>
        /// <param name="parity">parity</param>
        /// <param name="dataBit">dataBits</param>
        /// <param name="stopBit">StopBits</param>
        /// <param name="encoding">encoding</param>
        public SerialPortWrapper(
                        string comPort,
                        int baudRate,
                        Parity parity,
                        int dataBit,
                        StopBits stopBit,
                        Encoding encoding)
            : base(
                 comPort,
                 baudRate,
                 parity,
                 dataBit,
                 stopBit)
        {
            // This is set in the constructor so it is in place before any Write(string).
            // SerialPort uses this encoding to turn text into bytes, so the printer's code page
            // governs how characters are sent.
            base.Encoding = encoding;
        }
        #endregion
        #region ISerialPort Members

        /// <summary>
        /// Handshake
        /// </summary>
        Handshake ISerialPort.Handshake
        {
            get
            {
                return base.Handshake;
            }

            set
            {
                base.Handshake = value;
            }
        }

        /// <summary>
        /// endpoint（start）
        /// </summary>
        void ISerialPort.Open()
        {
            base.Open();
        }

        /// <summary>
        /// endpoint（end）
        /// </summary>
        void ISerialPort.Close()
        {
            base.Close();
        }

        /// <summary>
        /// text
        /// </summary>
        /// <param name="text">text</param>
        void ISerialPort.Write(string text)
        {
            // The text is sent as given, and no newline is added.
            base.Write(text);
        }

        /// <summary>
        /// bytes
        /// </summary>
        /// <param name="buffer">buffer</param>
        /// <param name="offset">offset</param>
        /// <param name="count">count</param>
        void ISerialPort.Write(byte[] buffer, int offset, int count)
        {
            // Bytes go out unchanged, and unlike the string overload, the encoding plays no part.
            base.Write(buffer, offset, count);
        }

        #endregion

    }
}
