/*
 * Sends one alarm event to a distributor server by opening a TCP connection and writing the event
 * onto the stream as XML.
 */
using System;
using System.Net.Sockets;
using System.Xml.Serialization;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.AlarmDistributorClient
{
    public static class AlarmDistributorClientHelper
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(AlarmDistributorClientHelper));

        /// <summary>
        /// Returns false without connecting when the event is null. True means the XML was written
        /// and the connection closed; nothing is read back. Every exception is logged as a warning
        /// and turned into false, which AlarmCallThreader treats as a failed send to retry. That
        /// includes a refused connection, a null host, or a port outside 0 to 65535 from the
        /// TcpClient constructor.
        /// </summary>
        public static bool SendAlarmMessageToServerWithResponse(ITransferAlarmEvent alarmEvent, string ipNumber, int portNumber)
        {
            if (alarmEvent == null)
            {
                return false;
            }

            XmlSerializer serializer = new XmlSerializer(typeof(TransferAlarmEvent));
            try
            {
                TcpClient client = new TcpClient(ipNumber, portNumber);
                NetworkStream nwStream = client.GetStream();
                // The serializer is built for the concrete TransferAlarmEvent, so the interface is
                // cast to that type before writing.
                serializer.Serialize(nwStream, alarmEvent as TransferAlarmEvent);

                nwStream.Close();
                client.Close();
                return true;
            }
            catch (ArgumentNullException ex)
            {
                log.Warn("Exception while call to Distributor Server", ex);
            }
            catch (SocketException ex)
            {
                log.Warn("Exception while call to Distributor Server", ex);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                log.Warn("Exception while call to Distributor Server", ex);
            }
            catch (Exception ex)
            {
                log.Warn("Exception while call to Distributor Server", ex);
            }
            return false;
        }
    }
}
