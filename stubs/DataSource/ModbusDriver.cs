// Stand-in for the native Modbus controller driver the data source loads: talks Modbus TCP (holding registers) to the device its settings name.
using System;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Interop.DataSource
{
    /// <summary>
    /// The driver object of the data source (BEDataSource.Driver). Its public properties are the
    /// driver settings, which the runtime stores and restores through the property bag
    /// (&lt;controller&gt;.settings). Requests go to Host:Port over Modbus TCP; the unit (station) is the
    /// one an item names ("5:40000") or else Station.
    /// </summary>
    public class ModbusDriver : IDisposable
    {
        /// <summary>
        /// ErrorCode of the COMException thrown when the device can not be reached or does not answer.
        /// </summary>
        public const int CommunicationFailure = unchecked((int)0x80070079);

        private const int HResultFail = unchecked((int)0x80004005);
        private const byte ReadHoldingRegisters = 0x03;
        private const byte WriteSingleRegister = 0x06;
        private const byte WriteMultipleRegisters = 0x10;

        private readonly object requestLock = new object();
        private TcpClient client;
        private NetworkStream stream;
        private ushort transactionId;

        public ModbusDriver()
        {
            Port = 502;
            Station = 1;
            Timeout = 1000;
        }

        /// <summary>
        /// Host name or address of the Modbus TCP device.
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        /// TCP port of the device.
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// Unit (station) of items that name none.
        /// </summary>
        public byte Station { get; set; }

        /// <summary>
        /// Connect and answer timeout, milliseconds.
        /// </summary>
        public int Timeout { get; set; }

        public ushort[] ReadRegisters(byte station, ushort start, ushort count)
        {
            var answer = Request(station, new[]
            {
                ReadHoldingRegisters, (byte)(start >> 8), (byte)start, (byte)(count >> 8), (byte)count
            });
            if (answer.Length != 2 + count * 2 || answer[1] != count * 2)
            {
                throw new COMException("Modbus: wrong answer length", HResultFail);
            }

            var registers = new ushort[count];
            for (var i = 0; i < count; i++)
            {
                registers[i] = (ushort)((answer[2 + i * 2] << 8) | answer[3 + i * 2]);
            }

            return registers;
        }

        public void WriteRegisters(byte station, ushort start, ushort[] registers)
        {
            byte[] pdu;
            if (registers.Length == 1)
            {
                pdu = new[] { WriteSingleRegister, (byte)(start >> 8), (byte)start, (byte)(registers[0] >> 8), (byte)registers[0] };
            }
            else
            {
                pdu = new byte[6 + registers.Length * 2];
                pdu[0] = WriteMultipleRegisters;
                pdu[1] = (byte)(start >> 8);
                pdu[2] = (byte)start;
                pdu[3] = (byte)(registers.Length >> 8);
                pdu[4] = (byte)registers.Length;
                pdu[5] = (byte)(registers.Length * 2);
                for (var i = 0; i < registers.Length; i++)
                {
                    pdu[6 + i * 2] = (byte)(registers[i] >> 8);
                    pdu[7 + i * 2] = (byte)registers[i];
                }
            }

            Request(station, pdu);
        }

        public void Dispose()
        {
            lock (requestLock)
            {
                Close();
            }
        }

        /// <summary>
        /// Sends one request PDU in an MBAP frame and gives the answer PDU. Any failure closes the
        /// connection (the next request connects again) and throws a COMException.
        /// </summary>
        private byte[] Request(byte station, byte[] pdu)
        {
            lock (requestLock)
            {
                try
                {
                    Connect();
                    var id = ++transactionId;
                    var frame = new byte[7 + pdu.Length];
                    frame[0] = (byte)(id >> 8);
                    frame[1] = (byte)id;
                    frame[4] = (byte)((pdu.Length + 1) >> 8);
                    frame[5] = (byte)(pdu.Length + 1);
                    frame[6] = station;
                    Array.Copy(pdu, 0, frame, 7, pdu.Length);
                    stream.Write(frame, 0, frame.Length);

                    var header = ReadExactly(7);
                    var length = (header[4] << 8) | header[5];
                    if (((header[0] << 8) | header[1]) != id || header[2] != 0 || header[3] != 0 || length < 2 || header[6] != station)
                    {
                        throw new IOException("Modbus: answer does not match the request");
                    }

                    var answer = ReadExactly(length - 1);
                    if (answer[0] == (pdu[0] | 0x80))
                    {
                        throw new COMException("Modbus: exception code " + answer[1], HResultFail);
                    }

                    if (answer[0] != pdu[0])
                    {
                        throw new IOException("Modbus: answer to another function");
                    }

                    return answer;
                }
                catch (COMException)
                {
                    throw;
                }
                catch (Exception exception)
                {
                    Close();
                    throw new COMException("Modbus: " + exception.Message, CommunicationFailure);
                }
            }
        }

        private void Connect()
        {
            if (client != null)
            {
                return;
            }

            if (string.IsNullOrEmpty(Host))
            {
                throw new InvalidOperationException("no device host in the driver settings");
            }

            var newClient = new TcpClient { NoDelay = true };
            try
            {
                var connecting = newClient.BeginConnect(Host, Port, null, null);
                if (!connecting.AsyncWaitHandle.WaitOne(Timeout))
                {
                    throw new TimeoutException("no connection to " + Host + ":" + Port);
                }

                newClient.EndConnect(connecting);
                stream = newClient.GetStream();
                stream.ReadTimeout = Timeout;
                stream.WriteTimeout = Timeout;
                client = newClient;
            }
            catch
            {
                newClient.Close();
                throw;
            }
        }

        private byte[] ReadExactly(int count)
        {
            var buffer = new byte[count];
            var read = 0;
            while (read < count)
            {
                var got = stream.Read(buffer, read, count - read);
                if (got == 0)
                {
                    throw new IOException("connection closed by the device");
                }

                read += got;
            }

            return buffer;
        }

        private void Close()
        {
            if (client != null)
            {
                client.Close();
            }

            client = null;
            stream = null;
        }
    }
}
