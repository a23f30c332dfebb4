using System;
using System.Collections.Generic;
using System.IO.BACnet;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Peldevio.ApplicationFramework.CustomerExtensions.BACnetSchedule.BACnetScheduleControlCF;
using Xunit;

namespace Tests.Extensions
{
    /// <summary>
    /// The local BACnet gateway the schedule control talks to: it takes a request (the station,
    /// then the APDU) and answers a ReadProperty with the service data of its acknowledge, as a
    /// device encodes it, and a WriteProperty with 1.
    /// </summary>
    internal sealed class BACnetGateway : IDisposable
    {
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly Dictionary<byte, byte[]> properties;
        private readonly Thread thread;

        public readonly List<byte[]> Writes = new List<byte[]>();

        public readonly List<byte> Stations = new List<byte>();

        public BACnetGateway(Dictionary<byte, byte[]> properties)
        {
            this.properties = properties;
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        private void Serve()
        {
            try
            {
                while (true)
                {
                    using (var client = listener.AcceptTcpClient())
                    {
                        Answer(client.GetStream());
                    }
                }
            }
            catch (Exception)
            {
                // Stopped.
            }
        }

        private void Answer(NetworkStream stream)
        {
            var request = new byte[4096];
            int count;
            while ((count = stream.Read(request, 0, request.Length)) > 0)
            {
                // Station, PDU type, max APDU, invoke id, service, [0] object id (5 bytes), [1] property.
                byte service = request[4];
                byte property = request[11];
                byte[] reply;
                lock (Stations)
                {
                    Stations.Add(request[0]);
                }
                if (service == 15)
                {
                    lock (Writes)
                    {
                        Writes.Add(request.Take(count).ToArray());
                    }
                    reply = new byte[] { 1 };
                }
                else
                {
                    reply = request.Skip(5).Take(5).Concat(new byte[] { 0x19, property }).Concat(properties[property]).ToArray();
                }
                stream.Write(reply, 0, reply.Length);
            }
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }

    public class BACnetScheduleTests
    {
        // Schedule 1: Monday 08:00 21.5 and 17:00 18.0, the other days empty.
        private static readonly byte[] Weekly =
            new byte[] { 0x3E, 0x0E, 0xB4, 8, 0, 0, 0, 0x44, 0x41, 0xAC, 0, 0, 0xB4, 17, 0, 0, 0, 0x44, 0x41, 0x90, 0, 0, 0x0F }
            .Concat(Enumerable.Repeat(new byte[] { 0x0E, 0x0F }, 6).SelectMany(b => b)).Concat(new byte[] { 0x3F }).ToArray();

        // One special event: 25 December 2024 (any weekday), 08:00 16.0, priority 5.
        private static readonly byte[] ExceptionSchedule =
            { 0x3E, 0x0E, 0x0C, 124, 12, 25, 0xFF, 0x0F, 0x2E, 0xB4, 8, 0, 0, 0, 0x44, 0x41, 0x80, 0, 0, 0x2F, 0x39, 5, 0x3F };

        private static Dictionary<byte, byte[]> Device() => new Dictionary<byte, byte[]>
        {
            { 123, Weekly },
            { 88, new byte[] { 0x3E, 0x21, 10, 0x3F } },
            { 81, new byte[] { 0x3E, 0x11, 0x3F } },
            // 1 January 2024 (a Monday) to any date.
            { 32, new byte[] { 0x3E, 0xA4, 124, 1, 1, 1, 0xA4, 0xFF, 0xFF, 0xFF, 0xFF, 0x3F } },
            // Present value of analog value 3.
            { 54, new byte[] { 0x3E, 0x0C, 0x00, 0x80, 0x00, 0x03, 0x19, 85, 0x3F } },
            { 77, new byte[] { 0x3E, 0x75, 0x05, 0x00, (byte)'R', (byte)'o', (byte)'o', (byte)'m', 0x3F } },
            { 38, ExceptionSchedule },
        };

        [Fact]
        public void ReadingAScheduleTakesEveryPropertyTheDeviceAnswers()
        {
            using (var gateway = new BACnetGateway(Device()))
            {
                var schedule = new Schedule("Heating", 1);

                new Communication(gateway.Port).readSchedule(2, schedule);

                var monday = schedule.WeekDays[0].Times;
                Assert.Equal(new[] { "08:00 21.5", "17:00 18" }, monday.Select(t => t.Time.ToString("HH:mm") + " " + t.Value.Value.Value).ToArray());
                Assert.All(schedule.WeekDays.Skip(1), day => Assert.Empty(day.Times));
                Assert.Equal(10u, schedule.PriorityForWriting);
                Assert.True(schedule.OutOfService);
                Assert.Equal(new DateTime(2024, 1, 1), schedule.StartDate);
                Assert.Equal("Always", schedule.ValidityEndDate);
                var reference = Assert.Single(schedule.ObjectReferences);
                Assert.Equal(new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 3), reference.ObjectId);
                Assert.Equal("Room", Assert.Single(schedule.bindingListObjectPropertyReferences).ObjectName);
                Assert.Equal(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, schedule.ObjectReferenceDataType);
                var specialEvent = Assert.Single(schedule.exceptionScheduleModel.specialEvents);
                Assert.Equal(5u, specialEvent.EventPriority);
                Assert.Equal(new DateTime(2024, 12, 25), specialEvent.calendarEntry.Date);
                Assert.Equal("08:00 16", string.Join(",", specialEvent.timeValues.Select(t => t.Time.ToString("HH:mm") + " " + t.Value.Value.Value)));
            }
        }

        [Fact]
        public void ReadingAScheduleAddressesEveryRequestToTheGivenStation()
        {
            using (var gateway = new BACnetGateway(Device()))
            {
                new Communication(gateway.Port).readSchedule(2, new Schedule("Heating", 1));

                // Weekly, priority, out of service, period, references, the referenced object's name, exceptions.
                Assert.Equal(new byte[] { 2, 2, 2, 2, 2, 2, 2 }, gateway.Stations);
            }
        }

        [Fact]
        public void WritingAScheduleSendsItsPropertiesAsTheDeviceEncodesThem()
        {
            using (var gateway = new BACnetGateway(Device()))
            {
                var schedule = new Schedule("Heating", 1);
                var communication = new Communication(gateway.Port);
                communication.readSchedule(2, schedule);

                communication.writeSchedule(2, schedule);

                // Station 2, confirmed request (no segments, 1476 octets, invoke id 1), WriteProperty, schedule 1.
                byte[] header = { 2, 0x00, 0x05, 1, 15, 0x0C, 0x04, 0x40, 0x00, 0x01, 0x19 };
                Assert.Equal(6, gateway.Writes.Count);
                Assert.Contains(gateway.Writes, w => w.SequenceEqual(header.Concat(new byte[] { 123 }).Concat(Weekly)));
                Assert.Contains(gateway.Writes, w => w.SequenceEqual(header.Concat(new byte[] { 38 }).Concat(ExceptionSchedule)));
                Assert.Contains(gateway.Writes, w => w.SequenceEqual(header.Concat(new byte[] { 88, 0x3E, 0x21, 10, 0x3F })));
            }
        }
    }
}
