/*
 * Builds the serial port used to talk to a printer from the device's port name, baud rate, parity,
 * data bits, stop bits and code page.
 */
#region Imports

using System;
using System.Text;
using Peldevio.ApplicationFramework.Interfaces;

#endregion

namespace Peldevio.ApplicationFramework.Common.Printer.SerialPrinter
{
    /// <summary>
    /// シリアルポートのインスタンスを生成するファクトリクラス
    /// </summary>
    public class SerialPortFactory
    {
        #region Methods

        /// <summary>
        /// プリンタモジュールに適したシリアルポートインスタンスを生成する
        /// </summary>
        /// <param name="printerDevice">プリンタモジュール</param>
        /// <returns>生成したインスタンス</returns>
        public virtual ISerialPort Create(IPrinterDevice printerDevice)
        {
            Encoding encoding;

            // Any exception from looking up the code page, such as an unknown or unsupported
            // number, falls back to UTF-8 instead of failing port creation.
            try
            {
                encoding = Encoding.GetEncoding(printerDevice.CodePage);
            }
            catch (Exception)
            {
                encoding = Encoding.UTF8;
            }

            return new SerialPortWrapper(
                printerDevice.COMPort,
                printerDevice.BaudRate,
                printerDevice.ParityType,
                printerDevice.DataBit,
                printerDevice.StopBit,
                encoding);
        }

        #endregion
    }
}
