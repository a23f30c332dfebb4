/*
 * Builds BACnet confirmed-service requests for a Schedule object, a device's object list and a
 * trend log, sends them over TCP to localhost on the configured port, and decodes the replies into
 * the shared Schedule model. Each request is assembled in an EncodeBuffer: byte 0 holds the
 * station number and the encoded APDU follows it. The high-level methods (readSchedule,
 * writeThenReadSchedule, readObjectList, readObjectListRPM, readTrendObject) each open one
 * TcpClient. Each then runs a fixed sequence of write-then-read exchanges on that single stream,
 * so every reply must answer the request just sent. Most replies come through Read, which waits at
 * most readTimeout milliseconds, and most callers treat a reply of one byte or less as no answer.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.IO;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;

using System.IO.BACnet;
using System.IO.BACnet.Serialize;

namespace Peldevio.ApplicationFramework.CustomerExtensions.BACnetSchedule.BACnetScheduleControlCF
{
    /// <summary>
    /// Keeps no open connection between calls. Only the port, the running flag and the finished
    /// event persist, and every high-level operation opens and disposes its own TcpClient.
    /// </summary>
    public class Communication
    {
        /// <summary>
        /// The default timeout in reading from another device.
        /// </summary>
        private int readTimeout = 3000;

        /// <summary>
        /// Set by testReadSchedule so a second read is refused while one is in progress, and
        /// cleared after ThreadProcReadSchedule returns.
        /// </summary>
        public bool running;

        private int port;
        /// <summary>
        /// Read each time a TcpClient is created, so a change affects only connections opened
        /// afterwards. The constructor stores its argument through this setter.
        /// </summary>
        public int Port
        {
            get { return port; }
            set { port = value; }
        }
        
        /// <summary>
        /// Raised by readSchedule with the filled schedule after all six property reads have run,
        /// whether or not each read got an answer. writeThenReadSchedule does not raise it.
        /// </summary>
        public event ReadScheduleFinishedEventHandler ReadScheduleFinished;

        /// <summary>
        /// Only stores the port; no connection is made until an operation runs.
        /// </summary>
        public Communication(int port)
        {
            this.Port = port;
        }
               
        #region Socket functions

        /// <summary>
        /// Opens a fresh connection just for this send and closes it when the using block ends, so
        /// no reply can be read on it afterwards. Exchanges that need a reply use the overload that
        /// takes a stream.
        /// </summary>
        public void write(byte[] buffer, int length)
        {
            try
            {
                using (TcpClient client = new TcpClient("localhost", this.port))
                {
                    // Get a connection stream
                    NetworkStream stream = client.GetStream();

                    // Send the data
                    stream.Write(buffer, 0, length);
                    stream.Flush();
                }
            }
            // We can ignore these exceptions since the data was probably still sent successfully.
            // If not, the application should still catch the timeout and not freeze up/crash.
            catch (IOException)
            {
                return;
            }
            catch (SocketException)
            {
                return;
            }
        }

        void socket_DataSent(IAsyncResult ar)
        {
        }

        public byte[] testRead(NetworkStream stream, int bufferSize)
        {
            return null;
        }

        /// <summary>
        /// Performs one stream.Read, with no timeout of its own, and returns a copy trimmed to the
        /// bytes actually received, or null on an IO or socket error. Example: bufferSize 8192 and
        /// a 40-byte reply give a 40-byte array; a stream closed by the peer gives a zero-length
        /// array.
        /// </summary>
        public byte[] read(NetworkStream stream, int bufferSize)
        {
            int byteCount;
            byte[] recBuffer = null;

            try
            {
                byte[] buffer = new byte[bufferSize];
                byteCount = stream.Read(buffer, 0, bufferSize);
                // Copying into a right-sized array lets callers use Length as the reply size,
                // which is what isBufferError checks.
                recBuffer = new byte[byteCount];
                Array.Copy(buffer, recBuffer, byteCount);
            }
            catch (System.IO.IOException)
            {
                return null;
            }
            catch (SocketException)
            {
                return null;
            }
            return recBuffer;
        }


        /// <summary>
        /// Sends on a stream the caller owns and leaves it open, so the caller can read the reply
        /// on the same connection. IO and socket errors are swallowed as in the other overload.
        /// </summary>
        public void write(byte[] buffer, int length, NetworkStream stream)
        {
            try
            {
                // Send the data
                stream.Write(buffer, 0, length);
                stream.Flush();

            }
            // We can ignore these exceptions since the data was probably still sent successfully.
            // If not, the application should still catch the timeout and not freeze up/crash.
            catch (IOException)
            {
                return;
            }
            catch (SocketException)
            {
                return;
            }
        }

        /// <summary>
        /// This method opens a new connection to another device and reads a response
        /// </summary>
        public byte[] read()
        {
            // Opens its own connection and reads once from it without sending anything first.
            // Returns the received bytes trimmed to size, or null on an IO or socket error.
            byte[] readBuffer = null;
            byte[] response = null;
            int byteCount;

            try
            {
                using (TcpClient client = new TcpClient("localhost", this.port))
                {
                    // Get a connection stream
                    NetworkStream stream = client.GetStream();

                    // Read data
                    readBuffer = new byte[client.ReceiveBufferSize];
                    byteCount = stream.Read(readBuffer, 0, client.ReceiveBufferSize);
                    response = new byte[byteCount];
                    Array.Copy(readBuffer, response, byteCount);
                    return response;
                }
            }
            // We can ignore these exceptions
            catch (IOException)
            {
                return null;
            }
            catch (SocketException)
            {
                return null;
            }
        }

        #endregion

        #region SCHEDULE

        /// <summary>
        /// Writes the common head of a ReadProperty or WriteProperty request. It starts with the
        /// confirmed-request header: no segmentation, a maximum APDU of 1476 bytes and invoke id 1.
        /// Then come the object identifier as context tag 0 and the property as context tag 1.
        /// Writes append their value inside tag 3 and reads append nothing, and callers set byte 0
        /// to the station themselves.
        /// </summary>
        public void EncodeAPDUStart(EncodeBuffer buffer, BacnetObjectId objectId, BacnetPropertyIds propertyId, BacnetConfirmedServices serviceId)
        {
            // encode the APDU portion of the packet
            APDU.EncodeConfirmedServiceRequest(buffer,
            BacnetPduTypes.PDU_TYPE_CONFIRMED_SERVICE_REQUEST,
            serviceId,
            BacnetMaxSegments.MAX_SEG0,
            BacnetMaxAdpu.MAX_APDU1476,
            1);

            //encode objectId for schedule
            ASN1.encode_context_object_id(buffer, 0, objectId.type, objectId.instance);

            // The property id is cast to byte, so only ids from 0 to 255 are encoded unchanged.
            ASN1.encode_context_enumerated(buffer, 1, (byte)propertyId);
        }

        /// <summary>
        /// Steps over the object identifier and property identifier at the start of a reply and
        /// returns the offset where the property value begins. It returns 0 when the first tag is
        /// not context 0 or the second is not context 1. The buffer must begin directly with that
        /// context-0 tag. Example: one tag byte, a four-byte object id, one tag byte and a one-byte
        /// property id give 1 + 4 + 1 + 1 = 7.
        /// </summary>
        public int DecodeApduStart(byte[] buffer)
        {
            BacnetObjectId objectid = new BacnetObjectId();
            BacnetPropertyReference property = new BacnetPropertyReference();
            byte tagNumber;
            uint tagLength;
            // buffer offset to start decoding from
            int offset = 0;
            int len;

            if (!ASN1.decode_is_context_tag(buffer, offset, 0))
                return 0;

            // Starts at 1 to step over the object identifier's tag byte, which
            // decode_is_context_tag only inspected.
            len = 1;
            len += ASN1.decode_object_id(buffer, offset + len, out objectid.type, out objectid.instance);
            // The tag length is kept because decode_enumerated needs it to know how many bytes the
            // property id spans.
            len += ASN1.decode_tag_number_and_value(buffer, offset + len, out tagNumber, out tagLength);
            if (tagNumber != 1)
                return 0;

            len += ASN1.decode_enumerated(buffer, offset + len, tagLength, out property.propertyIdentifier);
            return len;
        }

        /// <summary>
        /// Builds a request for the weekly schedule: the APDU head, then inside context tag 3 seven
        /// day lists. Each list is wrapped in tag-0 opening and closing tags and holds that day's
        /// time values in list order. WeekDays must have at least seven entries, and a day with no
        /// times still gets an empty pair of tags. Byte 0 is set by WriteWeekly after this returns.
        /// </summary>
        public EncodeBuffer encodeWeekly(byte station, Schedule schedule, BacnetConfirmedServices serviceId)
		{
			int i = 0;
			// The second argument is the starting write position, which leaves index 0 for the
			// station byte.
			EncodeBuffer buffer = new EncodeBuffer(new byte[13], 1);

            EncodeAPDUStart(buffer, schedule.objectId, BacnetPropertyIds.PROP_WEEKLY_SCHEDULE, serviceId);
             
            // ..
            // SEQUENCE OF SCHEDULE-DAY
            // ..
            ASN1.encode_opening_tag(buffer, 3);

            // Days 0 to 6 are written in order, and decodeWeekly reads them back into the same
            // indices in the same order.
            for (i = 0; i < 7; i++)
            {
                ASN1.encode_opening_tag(buffer, 0);

                foreach (TimeValue currentTimeValue in schedule.WeekDays[i].Times)
                {
                    BACnetTimeValue datenTime = new BACnetTimeValue();
                    datenTime = currentTimeValue.bacnetTimeValue;
                    // Each time value encodes itself, so the element format is whatever
                    // BACnetTimeValue.ASN1encode writes.
                    datenTime.ASN1encode(buffer);
                }
                ASN1.encode_closing_tag(buffer, 0);
            }

			ASN1.encode_closing_tag(buffer, 3);
			return buffer;
		}

        /// <summary>
        /// Parses a weekly-schedule value starting at offset, which ReadWeekly takes from
        /// DecodeApduStart. If the first tag is not 3 it returns and leaves the schedule untouched;
        /// otherwise all seven days are replaced. Within each day it reads pairs of
        /// application-tagged items until a closing tag byte appears. The first item of a pair is
        /// the time and the second is wrapped as the value.
        /// </summary>
        public void decodeWeekly(byte[] buffer, int offset, Schedule schedule)
        {
            BacnetValue value = new BacnetValue();
            TimeValue tempTV = null;
            byte tag;
            uint len_value;

            offset += ASN1.decode_tag_number(buffer, offset, out tag); // opening tag 3
            if (tag != 3)
            {
                return;
            }

			for (int i = 0; i < 7; i++) // decode all 7 weekdays
			{
				// Each day is cleared just before its entries are read, so a day sent empty ends
				// up empty instead of keeping old times.
				schedule.WeekDays[i].Times.Clear(); // clear the list of day time values for each day
				offset += ASN1.decode_tag_number(buffer, offset, out tag); // opening tag for each day

				// IS_CLOSING_TAG only inspects the raw byte at offset, so the loop stops at the
				// day's closing tag without consuming it.
				while (!ASN1.IS_CLOSING_TAG(buffer[offset]))
				{
                    offset += ASN1.decode_tag_number_and_value(buffer, offset, out tag, out len_value);
                    offset += ASN1.bacapp_decode_data(buffer, offset, buffer.Length, (BacnetApplicationTags)tag, len_value, out value);
					// The first item of each pair must decode to a DateTime; any other type throws
					// InvalidCastException here.
					DateTime dateTime = (DateTime) value.Value;
					offset += ASN1.decode_tag_number_and_value(buffer, offset, out tag, out len_value);
					offset += ASN1.bacapp_decode_data(buffer, offset, buffer.Length, (BacnetApplicationTags)tag, len_value, out value); // decode Value
					tempTV = new TimeValue(dateTime, new GenericBacnetValue(value));
                    schedule.WeekDays[i].Times.Add(tempTV);
				}
				// The day's closing tag 0 is a single byte, so one increment moves to the next
				// day's opening tag.
				offset++; // closing tag of the day
			}
            // Reads the closing tag 3 that ends the seven days.
            offset += ASN1.decode_tag_number(buffer, offset, out tag);
		}

		/// <summary>
		/// ReadProperty request for the weekly schedule with the station already in byte 0, ready
		/// to send. Unlike encodeWeekly, no tag-3 value follows the head.
		/// </summary>
		public EncodeBuffer encodeReadWeekly(byte station, Schedule schedule)
		{
			EncodeBuffer buffer = new EncodeBuffer(new byte[13], 1);
            EncodeAPDUStart(buffer, schedule.objectId, BacnetPropertyIds.PROP_WEEKLY_SCHEDULE, BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROPERTY);
            buffer.buffer[0] = station;

            return buffer;
		}

        /// <summary>
        /// Builds a WriteProperty request for the effective period: inside tag 3, a start date and
        /// then an end date, both as application dates. When the matching Always flag is set, new
        /// DateTime(1, 1, 1) is sent instead of the stored date. That value has zero ticks, which
        /// is what UpdateEffectivePeriod tests when a period is read back.
        /// </summary>
        public EncodeBuffer encodeWriteEffectivePeriod(byte station, Schedule schedule, BacnetConfirmedServices serviceId)
        {
            EncodeBuffer buffer = new EncodeBuffer(new byte[19], 1);

            // Byte 0 can be set before encoding because encoding begins at offset 1.
            buffer.buffer[0] = station;
            EncodeAPDUStart(buffer, schedule.objectId, BacnetPropertyIds.PROP_EFFECTIVE_PERIOD, serviceId);
            ASN1.encode_opening_tag(buffer, 3);
            if (schedule.startDateAlways)
            {
                ASN1.encode_application_date(buffer, new DateTime(1, 1, 1));
            }
            else
            {
                ASN1.encode_application_date(buffer, schedule.StartDate);
            }

            if (schedule.endDateAlways)
            {
                ASN1.encode_application_date(buffer, new DateTime(1, 1, 1));
            }
            else
            {
                ASN1.encode_application_date(buffer, schedule.EndDate);
            }
            ASN1.encode_closing_tag(buffer, 3);

            return buffer;
        }

        /// <summary>
        /// Decodes a ReadProperty acknowledgement starting at offset. Only its value list is
        /// returned; the decoded object and property identifiers are dropped.
        /// </summary>
        public IList<BacnetValue> decodeReadProperty(byte[] buffer, int offset)
        {
            BacnetObjectId objectId;
            BacnetPropertyReference property;
            IList<BacnetValue> values;

            Services.DecodeReadPropertyAcknowledge(buffer, offset, buffer.Length, out objectId, out property, out values);

            return values;
        }

        /// <summary>
        /// Unwraps a ReadRange acknowledgement into its encoded log-buffer bytes, then decodes up
        /// to count log records from those bytes. readTrendObject passes the same count it asked
        /// for.
        /// </summary>
        public BacnetLogRecord[] decodeReadRangeOfLogRecords(byte[] buffer, int offset, int count)
        {
            BacnetLogRecord[] records = null;
            byte[] encodedLogRecord;
            // read first APDU layer:
            Services.DecodeReadRangeAcknowledge(buffer, offset, buffer.Length, out encodedLogRecord);
            Services.DecodeLogRecord(encodedLogRecord, 0, encodedLogRecord.Length, count, out records);
            return records;
        }

        /// <summary>
        /// Decodes a ReadProperty acknowledgement the same way as decodeReadProperty but returns
        /// nothing.
        /// </summary>
        public void decodeObjectPropertyList(byte[] buffer, int offset)
        {
            BacnetObjectId objectId;
            BacnetPropertyReference property;
            IList<BacnetValue> values;

            Services.DecodeReadPropertyAcknowledge(buffer, offset, buffer.Length, out objectId, out property, out values);
        }

        /// <summary>
        /// Builds a ReadProperty request for one array element: object as context 0, property as
        /// context 1 and the index as context 2. Under the BACnet standard, index 0 asks for the
        /// array's length. readObjectList and readObjectListRPM use this to get the object-list
        /// count before fetching elements 1 to count.
        /// </summary>
        public EncodeBuffer readProperty(byte station, BacnetObjectId objectId, BacnetPropertyIds propertyId, BacnetConfirmedServices serviceId, uint arrayIndex)
        {
            EncodeBuffer buffer = new EncodeBuffer(new byte[19], 1);

            System.IO.BACnet.Serialize.APDU.EncodeConfirmedServiceRequest(buffer,
                System.IO.BACnet.BacnetPduTypes.PDU_TYPE_CONFIRMED_SERVICE_REQUEST,
                serviceId, System.IO.BACnet.BacnetMaxSegments.MAX_SEG0,
                System.IO.BACnet.BacnetMaxAdpu.MAX_APDU1476, 1);

            System.IO.BACnet.Serialize.ASN1.encode_context_object_id(buffer, 0,
                objectId.type, objectId.instance);
            System.IO.BACnet.Serialize.ASN1.encode_context_enumerated(buffer, 1,
                (byte)propertyId);
            System.IO.BACnet.Serialize.ASN1.encode_context_unsigned(buffer, 2, arrayIndex);

            // Station goes into byte 0 after encoding; the APDU itself starts at index 1.
            buffer.buffer[0] = station;
            return buffer;
        }

        /// <summary>
        /// Same request without an array index, so the whole property is requested. readTrendObject
        /// uses it for the record count.
        /// </summary>
        public EncodeBuffer readProperty(byte station, BacnetObjectId objectId, BacnetPropertyIds propertyId, BacnetConfirmedServices serviceId)
        {
            EncodeBuffer buffer = new EncodeBuffer(new byte[19], 1);

            System.IO.BACnet.Serialize.APDU.EncodeConfirmedServiceRequest(buffer,
                System.IO.BACnet.BacnetPduTypes.PDU_TYPE_CONFIRMED_SERVICE_REQUEST,
                serviceId, System.IO.BACnet.BacnetMaxSegments.MAX_SEG0,
                System.IO.BACnet.BacnetMaxAdpu.MAX_APDU1476, 1);

            System.IO.BACnet.Serialize.ASN1.encode_context_object_id(buffer, 0, objectId.type, objectId.instance);
            System.IO.BACnet.Serialize.ASN1.encode_context_enumerated(buffer, 1, (byte)propertyId);

            buffer.buffer[0] = station;
            return buffer;
        }

        /// <summary>
        /// Builds a ReadRange request: object and property as context 0 and 1, then the range
        /// inside tag 3, the by-position form in BACnet. The range holds the starting index as an
        /// application unsigned and the count as an application signed integer. readTrendObject
        /// passes start 0 and count 50.
        /// </summary>
        public EncodeBuffer readRangeProperty(byte station, BacnetObjectId objectId, BacnetPropertyIds propertyId, BacnetConfirmedServices serviceId, uint start, int count)
        {
            EncodeBuffer buffer = new EncodeBuffer(new byte[19], 1);

            System.IO.BACnet.Serialize.APDU.EncodeConfirmedServiceRequest(buffer,
                System.IO.BACnet.BacnetPduTypes.PDU_TYPE_CONFIRMED_SERVICE_REQUEST,
                serviceId, System.IO.BACnet.BacnetMaxSegments.MAX_SEG0,
                System.IO.BACnet.BacnetMaxAdpu.MAX_APDU1476, 1);

            System.IO.BACnet.Serialize.ASN1.encode_context_object_id(buffer, 0,
                objectId.type, objectId.instance);
            System.IO.BACnet.Serialize.ASN1.encode_context_enumerated(buffer, 1,
                (byte)propertyId);
            System.IO.BACnet.Serialize.ASN1.encode_opening_tag(buffer, 3);
            System.IO.BACnet.Serialize.ASN1.encode_application_unsigned(buffer, start);
            System.IO.BACnet.Serialize.ASN1.encode_application_signed(buffer, count);
            System.IO.BACnet.Serialize.ASN1.encode_closing_tag(buffer, 3);

            buffer.buffer[0] = station;
            return buffer;
        }

        /// <summary>
        /// ReadPropertyMultiple request for several properties of one object, with the body written
        /// by Services.EncodeReadPropertyMultiple. readObjectListRPM builds its RPM packets inline
        /// instead.
        /// </summary>
        public EncodeBuffer createAPDUreadPropertyMultiple(byte station, BacnetObjectId objectId,
            IList<BacnetPropertyReference> propertyIds)
        {
            EncodeBuffer buffer = new EncodeBuffer(new byte[19], 1);

            System.IO.BACnet.Serialize.APDU.EncodeConfirmedServiceRequest(buffer,
                System.IO.BACnet.BacnetPduTypes.PDU_TYPE_CONFIRMED_SERVICE_REQUEST,
                System.IO.BACnet.BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROP_MULTIPLE,
                System.IO.BACnet.BacnetMaxSegments.MAX_SEG0,
                System.IO.BACnet.BacnetMaxAdpu.MAX_APDU1476, 1);

            System.IO.BACnet.Serialize.Services.EncodeReadPropertyMultiple(buffer, objectId, propertyIds);

            buffer.buffer[0] = station;
            return buffer;
        }

        /// <summary>
        /// Decodes a ReadPropertyMultiple acknowledgement, starting at offset, into per-object
        /// results.
        /// </summary>
        public IList<BacnetReadAccessResult> decodeReadPropertyMultiple(byte[] buffer, int offset)
        {
            IList<BacnetReadAccessResult> results;
            Services.DecodeReadPropertyMultipleAcknowledge(buffer, offset, buffer.Length, out results);

            return results;
        }

        /// <summary>
        /// Copies a decoded effective period into the schedule. values must hold at least two
        /// DateTime entries: the start date at index 0 and the end date at index 1. A date with
        /// zero ticks, the same as new DateTime(1, 1, 1), labels that side "Always", and any other
        /// date clears the label. Both dates are stored in every case.
        /// </summary>
        public void UpdateEffectivePeriod(IList<BacnetValue> values, Schedule schedule)
        {
            DateTime StartDate = (DateTime)values[0].Value;
            DateTime EndDate = (DateTime)values[1].Value;

            if (StartDate.Ticks == 0)
                schedule.ValidityStartDate = "Always";
            else
                schedule.ValidityStartDate = "";

            if (EndDate.Ticks == 0)
                schedule.ValidityEndDate = "Always";
            else
                schedule.ValidityEndDate = "";

            schedule.StartDate = StartDate;
            schedule.EndDate = EndDate;
        }

        /// <summary>
        /// Sends the effective-period write on the caller's stream, then consumes one reply, so the
        /// next request on the stream is not paired with this reply.
        /// </summary>
        public void WriteEffectivePeriod(byte station, Schedule schedule, NetworkStream stream, int bufferSize)
        {
            EncodeBuffer buffer = encodeWriteEffectivePeriod(station, schedule, BacnetConfirmedServices.SERVICE_CONFIRMED_WRITE_PROPERTY);

            buffer.buffer[0] = station;

            // Send packet
            write(buffer.buffer, buffer.GetLength(), stream);

            // Read answer
            WriteReadWithSuccess(stream, bufferSize);
        }

        /// <summary>
        /// encodeWeekly does not touch byte 0, so the station is set here before the packet goes
        /// out. Afterwards one reply is read and checked by WriteReadWithSuccess.
        /// </summary>
        public void WriteWeekly(byte station, Schedule schedule, NetworkStream stream, int bufferSize)
        {
            EncodeBuffer buffer = encodeWeekly(station, schedule, BacnetConfirmedServices.SERVICE_CONFIRMED_WRITE_PROPERTY);

            buffer.buffer[0] = station;

            // Send packet
            write(buffer.buffer, buffer.GetLength(), stream);

            // Read answer
            WriteReadWithSuccess(stream, bufferSize);
        }

        /// <summary>
        /// Writes PriorityForWriting as an application unsigned inside the WriteProperty value tag
        /// 3, then consumes the reply.
        /// </summary>
        public void WritePriorityForWriting(byte station, Schedule schedule, NetworkStream stream, int bufferSize)
        {
            EncodeBuffer buffer = new EncodeBuffer(new byte[19], 1);

            EncodeAPDUStart(buffer, schedule.objectId, BacnetPropertyIds.PROP_PRIORITY_FOR_WRITING, BacnetConfirmedServices.SERVICE_CONFIRMED_WRITE_PROPERTY);
            ASN1.encode_opening_tag(buffer, 3);
            ASN1.encode_application_unsigned(buffer, schedule.PriorityForWriting);
            ASN1.encode_closing_tag(buffer, 3);

            buffer.buffer[0] = station;

            // Send packet
            write(buffer.buffer, buffer.GetLength(), stream);

            // Read answer
            WriteReadWithSuccess(stream, bufferSize);
        }

        /// <summary>
        /// Writes OutOfService as an application boolean inside tag 3, then consumes the reply.
        /// </summary>
        public void WriteOutOfService(byte station, Schedule schedule, NetworkStream stream, int bufferSize)
        {
            EncodeBuffer buffer = new EncodeBuffer(new byte[19], 1);

            EncodeAPDUStart(buffer, schedule.objectId, BacnetPropertyIds.PROP_OUT_OF_SERVICE, BacnetConfirmedServices.SERVICE_CONFIRMED_WRITE_PROPERTY);
            ASN1.encode_opening_tag(buffer, 3);
            ASN1.encode_application_boolean(buffer, schedule.OutOfService);
            ASN1.encode_closing_tag(buffer, 3);

            buffer.buffer[0] = station;

            // Send packet
            write(buffer.buffer, buffer.GetLength(), stream);

            // Read answer
            WriteReadWithSuccess(stream, bufferSize);
        }

        /// <summary>
        /// Writes the whole list of object property references. Each entry of
        /// schedule.ObjectReferences is encoded as application data inside tag 3, so an empty list
        /// sends an empty pair of tags.
        /// </summary>
        public void WriteObjectReferences(byte station, Schedule schedule, NetworkStream stream, int bufferSize)
        {
            EncodeBuffer buffer = new EncodeBuffer(new byte[19], 1);

            buffer.buffer[0] = station;
            EncodeAPDUStart(buffer, schedule.objectId, BacnetPropertyIds.PROP_LIST_OF_OBJECT_PROPERTY_REFERENCES, BacnetConfirmedServices.SERVICE_CONFIRMED_WRITE_PROPERTY);
            ASN1.encode_opening_tag(buffer, 3);
            foreach (BacnetDeviceObjectPropertyReference r in schedule.ObjectReferences)
            {
                ASN1.bacapp_encode_application_data(buffer, new BacnetValue(r));
            }
            ASN1.encode_closing_tag(buffer, 3);

            // Send packet
            write(buffer.buffer, buffer.GetLength(), stream);
            
            // Read answer
            WriteReadWithSuccess(stream, bufferSize);
        }

        /// <summary>
        /// Writes the exception schedule from the model's special events. update() is called on
        /// each SpecialEventModel first, and then its BACnetSpecialEvent encodes itself inside tag
        /// 3, in list order.
        /// </summary>
        public void WriteExceptionScheduleModel(byte station, Schedule schedule, NetworkStream stream, int bufferSize)
        {
            EncodeBuffer buffer = new EncodeBuffer(new byte[13], 1);

            buffer.buffer[0] = station;
            EncodeAPDUStart(buffer, schedule.objectId, BacnetPropertyIds.PROP_EXCEPTION_SCHEDULE, BacnetConfirmedServices.SERVICE_CONFIRMED_WRITE_PROPERTY);
            ASN1.encode_opening_tag(buffer, 3);
            foreach (SpecialEventModel currentSpecialEventModel in schedule.exceptionScheduleModel.specialEvents)
            {
                currentSpecialEventModel.update();
                BACnetSpecialEvent currentSpecialEvent = currentSpecialEventModel.specialEvent;
                currentSpecialEvent.ASN1encode(buffer);
            }
            ASN1.encode_closing_tag(buffer, 3);

            // Send packet
            write(buffer.buffer, buffer.GetLength(), stream);

            // Read answer
            WriteReadWithSuccess(stream, bufferSize);
        }

        /// <summary>
        /// True for a null reply or a one-byte reply. A zero-length array returns false here.
        /// </summary>
        public bool isBufferError(byte[] buffer)
        {
            // Buffer is null
            if( buffer == null )
                return true;

            // Or buffer is too small
            if (buffer.Length == 1)
                return true;

            return false;
        }

        // Read functions:
        public string ReadObjectName(byte station, BacnetObjectId objectId, NetworkStream stream, int bufferSize)
        {
            // Requests an object's name on the caller's stream and returns the first decoded value
            // as a string. It returns an empty string when the reply is one byte or less or
            // decodes to no values. The value must be a string, or the cast throws.
            // ReadObjectReferences and readObjectListRPM call this once per object, so each call
            // adds a round trip of up to readTimeout.
            EncodeBuffer buffer = new EncodeBuffer(new byte[19], 1);

            EncodeAPDUStart(buffer, objectId, BacnetPropertyIds.PROP_OBJECT_NAME, BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROPERTY);
            buffer.buffer[0] = station;

            // Send packet
            write(buffer.buffer, buffer.GetLength(), stream);

            // Buffer for read answer:
            byte[] oidBuffer = new byte[bufferSize];

            // Read answer
            if (Read(stream, oidBuffer, 0, bufferSize, readTimeout) > 1)
            {
                IList<BacnetValue> value = decodeReadProperty(oidBuffer, 0);

                // Must contain a result
                if (value != null && value.Count > 0)
                    return (string)value[0].Value;
            }

            return "";
        }

        /// <summary>
        /// Reads the effective period and passes both dates to UpdateEffectivePeriod. With a reply
        /// of one byte or less, the schedule keeps its previous dates.
        /// </summary>
        public void ReadEffectivePeriod(byte station, Schedule schedule, NetworkStream stream, int bufferSize)
        {
            EncodeBuffer buffer = new EncodeBuffer(new byte[19], 1);
            EncodeAPDUStart(buffer, schedule.objectId, BacnetPropertyIds.PROP_EFFECTIVE_PERIOD,
                    BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROPERTY);
            buffer.buffer[0] = station;

            // Send packet
            write(buffer.buffer, buffer.GetLength(), stream);

            // Buffer for read answer:
            byte[] oidBuffer = new byte[bufferSize];

            // Read answer
            if (Read(stream, oidBuffer, 0, bufferSize, readTimeout) > 1)
            {
                IList<BacnetValue> values = decodeReadProperty(oidBuffer, 0);
                UpdateEffectivePeriod(values, schedule);
            }
        }

        /// <summary>
        /// Parses the reply in two steps: DecodeApduStart finds where the value begins and
        /// decodeWeekly parses from there. Without a usable reply, the weekly times stay as they
        /// were.
        /// </summary>
        public void ReadWeekly(byte station, Schedule schedule, NetworkStream stream, int bufferSize)
        {
            // Do encoding first
            EncodeBuffer buffer = encodeReadWeekly(station, schedule);

            // Send packet
            write(buffer.buffer, buffer.GetLength(), stream);

            // Buffer for read answer:
            byte[] answerBuffer = new byte[bufferSize];

            // Read answer
            if (Read(stream, answerBuffer, 0, bufferSize, readTimeout) > 1)
            {
                // A reply whose head does not match gives index 0, and decodeWeekly then starts at
                // offset 0, where it returns at once unless it finds tag 3.
                int index = DecodeApduStart(answerBuffer);
                decodeWeekly(answerBuffer, index, schedule);
            }
        }

        /// <summary>
        /// Reads PriorityForWriting. The reply must decode to at least one value, and that value
        /// must be a uint, for the assignment to succeed.
        /// </summary>
        public void ReadPriorityForWriting(byte station, Schedule schedule, NetworkStream stream, int bufferSize)
        {
            EncodeBuffer buffer = new EncodeBuffer(new byte[19], 1);
            EncodeAPDUStart(buffer, schedule.objectId, BacnetPropertyIds.PROP_PRIORITY_FOR_WRITING,
                BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROPERTY);
            buffer.buffer[0] = station;

            // Send packet
            write(buffer.buffer, buffer.GetLength(), stream);

            // Buffer for read answer:
            byte[] answerBuffer = new byte[bufferSize];

            // Read answer
            if (Read(stream, answerBuffer, 0, bufferSize, readTimeout) > 1)
            {
                IList<BacnetValue> values = decodeReadProperty(answerBuffer, 0);
                schedule.PriorityForWriting = (uint)values[0].Value;
            }
        }

        /// <summary>
        /// Reads OutOfService. The first decoded value must be a bool.
        /// </summary>
        public void ReadOutOfService(byte station, Schedule schedule, NetworkStream stream, int bufferSize)
        {
            EncodeBuffer buffer = new EncodeBuffer(new byte[19], 1);
            EncodeAPDUStart(buffer, schedule.objectId, BacnetPropertyIds.PROP_OUT_OF_SERVICE,
                BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROPERTY);
            buffer.buffer[0] = station;

            // Send packet
            write(buffer.buffer, buffer.GetLength(), stream);

            // Buffer for read answer:
            byte[] answerBuffer = new byte[bufferSize];

            // Read answer
            if (Read(stream, answerBuffer, 0, bufferSize, readTimeout) > 1)
            {
                IList<BacnetValue> values = decodeReadProperty(answerBuffer, 0);
                schedule.OutOfService = (bool)values[0].Value;
            }
        }

        /// <summary>
        /// Reads the list of object property references and rebuilds both ObjectReferences and the
        /// bound display list from it. For each reference it fetches the referenced object's name
        /// with another ReadObjectName on the same stream, so three references mean three extra
        /// requests. ObjectReferenceDataType is set on every pass, so the last reference decides
        /// its value.
        /// </summary>
        public void ReadObjectReferences(byte station, Schedule schedule, NetworkStream stream, int bufferSize)
        {
            EncodeBuffer buffer = new EncodeBuffer(new byte[19], 1);
            EncodeAPDUStart(buffer, schedule.objectId, BacnetPropertyIds.PROP_LIST_OF_OBJECT_PROPERTY_REFERENCES,
                BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROPERTY);
            buffer.buffer[0] = station;

            // Send packet
            write(buffer.buffer, buffer.GetLength(), stream);

            // Buffer for read answer:
            byte[] answerBuffer = new byte[bufferSize];

            // Read answer
            if (Read(stream, answerBuffer, 0, bufferSize, readTimeout) > 1)
            {
                IList<BacnetValue> values = decodeReadProperty(answerBuffer, 0);
                // Both lists are cleared only after a reply longer than one byte has arrived, so a
                // timeout keeps the old references.
                schedule.ObjectReferences.Clear();
                schedule.bindingListObjectPropertyReferences.Clear();
                foreach (BacnetValue value in values)
                {
                    BacnetDeviceObjectPropertyReference r = (BacnetDeviceObjectPropertyReference)value.Value;
                    schedule.ObjectReferences.Add(r);
                    ObjectPropertyReference objPropRef = new ObjectPropertyReference(r);
                    objPropRef.ObjectName = ReadObjectName(station, r.ObjectId, stream, bufferSize);
                    schedule.bindingListObjectPropertyReferences.Add(objPropRef);
                    schedule.ObjectReferenceDataType = GetBackscheduleControlCFTag(r.ObjectId.Type, r.PropertyId);
                }
            }
        }

        /// <summary>
        /// Reads the exception schedule and rebuilds the model's special events and the Dates list.
        /// Nothing changes when the reply is one byte or less or decodes to no values. Each decoded
        /// BACnetSpecialEvent becomes a SpecialEventModel with its time values copied in. If its
        /// period is a calendar reference, that reference is stored; otherwise its calendar entry
        /// feeds Dates.
        /// </summary>
        public void ReadExceptionScheduleModel(byte station, Schedule schedule, NetworkStream stream, int bufferSize)
        {
            // Creating buffer to send
            EncodeBuffer buffer = new EncodeBuffer(new byte[19], 1);
            EncodeAPDUStart(buffer, schedule.objectId, BacnetPropertyIds.PROP_EXCEPTION_SCHEDULE, BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROPERTY);
            buffer.buffer[0] = station;
            // Send packet
            write(buffer.buffer, buffer.GetLength(), stream);

            // Buffer for read answer:
            byte[] answerBuffer = new byte[bufferSize];
            // Read answer
            if (Read(stream, answerBuffer, 0, bufferSize, readTimeout) <= 1)
                return;

            IList<BacnetValue> values = decodeReadProperty(answerBuffer, 0);
            if (values != null && values.Count > 0)
            {
                BindingList<SpecialEventModel> tempBindingList = schedule.exceptionScheduleModel.specialEvents;
                tempBindingList.Clear();
                schedule.Dates.Clear();
                foreach (BacnetValue v in values)
                {
                    BACnetSpecialEvent se = (BACnetSpecialEvent)v.Value;
                    SpecialEventModel sem = new SpecialEventModel(se);
                    tempBindingList.Add(sem);

                    foreach (BACnetTimeValue currentTimeValue in se.timeValues)
                    {
                        TimeValue timeValue = new TimeValue(currentTimeValue.Time, new GenericBacnetValue(currentTimeValue.Value));
                        sem.timeValues.Add(timeValue);
                    }

                    // continue skips the calendar-entry handling below, so events with a calendar
                    // reference add nothing to Dates.
                    if (se.IsPeriodObjectId == true)
                    {
                        sem.calendarReference = se.objectId;
                        continue;
                    }

                    sem.calendarEntry.Entry = se.calendarEntry;

                    CalendarEntryModel cem = sem.calendarEntry;
                    CalendarEntryModel.Type entryType = cem.EntryType;
                    // Only DATE and DATERANGE entries add rows, and any other entry type adds
                    // none. Example: an entry with two date ranges adds two rows, both bound to
                    // the same SpecialEventModel.
                    switch (entryType)
                    {
                        case CalendarEntryModel.Type.DATE:
                            schedule.Dates.Add(new SpecialEventDateBinding(sem, cem.Date.ToShortDateString()));
                            break;
                        case CalendarEntryModel.Type.DATERANGE:
                            foreach (CalendarEntryModel.DateRangeModel dateRange in cem.dateRanges) 
                            {
                                schedule.Dates.Add(new SpecialEventDateBinding (sem, dateRange.ToString()));
                            }
                            break;
                    }
                }
                // After the rebuild, the first special event becomes the current one.
                if (tempBindingList.Count > 0)
                {
                    schedule.exceptionScheduleModel.currentSpecialEvent = tempBindingList[0];
                }
            }
            
        }

        /// <summary>
        /// Reads one reply after a write and reports success only when its first byte is 1. The
        /// buffer starts zeroed, so a timeout or an empty reply gives false.
        /// </summary>
        private bool WriteReadWithSuccess(NetworkStream stream, int bufferSize)
        {
            byte[] buffer = new byte[bufferSize];
            Read(stream, buffer, 0, bufferSize, readTimeout);
            if (buffer[0] == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Synchronous thread method to read the schedule.
        /// </summary>
        public void ThreadProcReadSchedule(object stateInfo)
        {
            try
            {
                // stateInfo must be a TaskInfo; any other object throws here, and the empty catch
                // below swallows the exception.
                BACnetScheduleControlCF.TaskInfo taskInfo = (BACnetScheduleControlCF.TaskInfo)stateInfo;
                // Invoke runs readThreadSchedule on the thread that owns the control and blocks
                // until it finishes, so the whole read happens on that thread.
                taskInfo.control.Invoke(new Action<byte, Schedule>(readThreadSchedule), taskInfo.station, taskInfo.schedule);
                // Reached only when Invoke returned normally; after an exception, running keeps
                // its value here.
                running = false;
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// Checks running, then calls ThreadProcReadSchedule directly on the calling thread. No
        /// thread is started, and this returns only after readSchedule has finished. running is
        /// cleared afterwards, even if ThreadProcReadSchedule swallowed an exception.
        /// </summary>
        public void testReadSchedule(Control control, byte station, Schedule schedule)
        {
            // Dont stat another thread, if one exists
            if (running == true)
                return;

            running = true;
            BACnetScheduleControlCF.TaskInfo taskInfo = new BACnetScheduleControlCF.TaskInfo(control, station, this, null, schedule);
            this.ThreadProcReadSchedule(taskInfo);
            running = false;
        }
        /// <summary>
        /// Reads the schedule
        /// </summary>
        public void readSchedule(byte station, Schedule schedule)
        {
            // One connection carries six ReadProperty exchanges in a fixed order, each waiting for
            // its reply before the next request goes out. ReadScheduleFinished is raised with the
            // schedule at the end. A failed connect throws out of this method, while a failed read
            // only leaves that part of the schedule unchanged.
            using (TcpClient client = new TcpClient("localhost", this.port))
            {
                // Get a connection stream
                NetworkStream stream = client.GetStream();

                // Weekly
                ReadWeekly(station, schedule, stream, client.ReceiveBufferSize);

                // Priority for Writing
                ReadPriorityForWriting(station, schedule, stream, client.ReceiveBufferSize);

                // Out of Service
                ReadOutOfService(station, schedule, stream, client.ReceiveBufferSize);

                // Effective Period
                ReadEffectivePeriod(station, schedule, stream, client.ReceiveBufferSize);

                // Object References
                ReadObjectReferences(station, schedule, stream, client.ReceiveBufferSize);

                // Exception Schedule
                ReadExceptionScheduleModel(station, schedule, stream, client.ReceiveBufferSize);

                // No event handler registered?
                if (ReadScheduleFinished == null)
                    return;

                // Call event handler
                ReadScheduleFinished(this, schedule);
            }
        }

        /// <summary>
        /// Delegates to writeThenReadSchedule, so every write is followed by reading all six
        /// properties back.
        /// </summary>
        public void writeSchedule(byte station, Schedule schedule) 
        {
            this.writeThenReadSchedule(station, schedule);
        }

        /// <summary>
        /// Writes the six schedule properties on one connection and then reads the same six back in
        /// the same order, so the Schedule ends up holding what the device reports. Each write
        /// consumes one reply before the next request, which keeps requests and replies paired on
        /// the stream.
        /// </summary>
        public void writeThenReadSchedule(byte station, Schedule schedule)
        {
            using (TcpClient client = new TcpClient("localhost", this.port))
            {
                // Get a connection stream
                NetworkStream stream = client.GetStream();

                // Write Effective Period
                WriteEffectivePeriod(station, schedule, stream, client.ReceiveBufferSize);

                // Write Weekly
                WriteWeekly(station, schedule, stream, client.ReceiveBufferSize);

                // Write Priority for Writing
                WritePriorityForWriting(station, schedule, stream, client.ReceiveBufferSize);

                // Write Out of Service
                WriteOutOfService(station, schedule, stream, client.ReceiveBufferSize);

                // Write Object References
                WriteObjectReferences(station, schedule, stream, client.ReceiveBufferSize);

                // Write Exception Schedule
                WriteExceptionScheduleModel(station, schedule, stream, client.ReceiveBufferSize);

                // Read Effective Period
                ReadEffectivePeriod(station, schedule, stream, client.ReceiveBufferSize);

                // Read Weekly
                ReadWeekly(station, schedule, stream, client.ReceiveBufferSize);

                // Read Priority for Writing
                ReadPriorityForWriting(station, schedule, stream, client.ReceiveBufferSize);

                // Read Out of Service
                ReadOutOfService(station, schedule, stream, client.ReceiveBufferSize);

                // Read Object References
                ReadObjectReferences(station, schedule, stream, client.ReceiveBufferSize);

                // Read Exception Schedule
                ReadExceptionScheduleModel(station, schedule, stream, client.ReceiveBufferSize);
            }
        }

        /// <summary>
        /// Lists the schedule objects of the device whose instance number equals station. It first
        /// reads element 0 of the device's object list to get its length. Then it requests elements
        /// 1 to count one at a time and keeps only ids of type SCHEDULE. Example: count 3 costs
        /// four requests in total. Null is returned when the count cannot be read, and element
        /// reads that fail are skipped, not retried.
        /// </summary>
        public IList<BacnetObjectId> readObjectList(byte station)
        {
            IList<BacnetValue> values;
            uint count, index = 0;
            BacnetObjectId deviceObjectId = new BacnetObjectId();
            BacnetObjectId objectId = new BacnetObjectId();
            byte[] buffer;
            EncodeBuffer oidBuffer;
            IList<BacnetObjectId> sObjectIdArry;

            // Get socket stream
            using (TcpClient client = new TcpClient("localhost", port))
            {
                // Get a connection stream
                NetworkStream stream = client.GetStream();

                // Initialize device object id
                deviceObjectId.type = BacnetObjectTypes.OBJECT_DEVICE;
                // The device instance comes from the station byte, so only instances 0 to 255 can
                // be addressed this way.
                deviceObjectId.instance = station;

                // Prepare message for reading the size of the object list
                oidBuffer = readProperty(station, deviceObjectId, BacnetPropertyIds.PROP_OBJECT_LIST,
                    BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROPERTY, 0);

                // Write message for reading the size of the object list
                write(oidBuffer.buffer, oidBuffer.GetLength(), stream);

                // Buffer for read answer:
                buffer = new byte[client.ReceiveBufferSize];

                // Read answer
                if (Read(stream, buffer, 0, client.ReceiveBufferSize, readTimeout) <= 1)
                {
                    return null;
                }

                // Decode result
                values = decodeReadProperty(buffer, 0);
                if (values == null || values.Count <= 0)
                {
                    return null;
                }

                // Get object list size from result
                count = (uint)values[0].Value;

                // Create new object id list
                sObjectIdArry = new List<BacnetObjectId>();

                // Elements are read one per request, for indices 1 up to count.
                index = 1;
                // Iterate over object list
                while (index <= count)
                {
                    // Prepare message
                    oidBuffer = readProperty(station, deviceObjectId, BacnetPropertyIds.PROP_OBJECT_LIST,
                        BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROPERTY, index);

                    // Write message
                    write(oidBuffer.buffer, oidBuffer.GetLength(), stream);

                    // Read answer
                    if (Read(stream, buffer, 0, client.ReceiveBufferSize, readTimeout) > 1)
                    {
                        // Decode object id result
                        values = decodeReadProperty(buffer, 0);
                        if (values != null && values.Count > 0)
                        {
                            // Extract object id
                            objectId = (BacnetObjectId)values[0].Value;

                            // If the object type is SCHEDULE the add object id to the list
                            if (objectId.Type == BacnetObjectTypes.OBJECT_SCHEDULE)
                            {
                                sObjectIdArry.Add(objectId);
                            }
                        }
                    }

                    // Increment index
                    index += 1;
                }
            }

            return sObjectIdArry;
        }

        /// <summary>
        /// Gives the same ids as readObjectList, but fetches elements 1 to count with
        /// ReadPropertyMultiple in blocks of 30. It also reads the name of each schedule found and
        /// appends it to objectNames in the same order as the ids, so if objectNames starts empty,
        /// entry i names oIdList[i]. A failed or undecodable block ends the loop and the ids found
        /// so far are returned. Null comes back only when the count cannot be read.
        /// </summary>
        public IList<BacnetObjectId> readObjectListRPM(byte station, IList<string> objectNames)
        {
            IList<BacnetObjectId> oIdList = null;
            byte[] buffer;
            EncodeBuffer encodedBuffer;
            BacnetReadAccessSpecification pick;
            BacnetReadAccessResult result;

            using (TcpClient client = new TcpClient("localhost", this.port))
            {
                // Get a connection stream
                NetworkStream stream = client.GetStream();

                BacnetObjectId deviceObjectId = new BacnetObjectId();
                deviceObjectId.type = BacnetObjectTypes.OBJECT_DEVICE;
                deviceObjectId.instance = station;

                // Prepare packet to read the object_list count
                encodedBuffer = readProperty(station, deviceObjectId, BacnetPropertyIds.PROP_OBJECT_LIST,
                    BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROPERTY, 0);

                // Write packet
                write(encodedBuffer.buffer, encodedBuffer.GetLength(), stream);

                // Read answer
                buffer = new byte[client.ReceiveBufferSize];
                if (Read(stream, buffer, 0, client.ReceiveBufferSize, readTimeout) <= 1)
                {
                    // Read failed
                    return null;
                }

                IList<BacnetValue> countAnswer = decodeReadProperty(buffer, 0);

                if (countAnswer == null || countAnswer.Count < 1)
                {
                    return null;
                }

                // Get the count from the answer packet
                uint count = (uint)countAnswer[0].Value;

                // create new list of object ids
                oIdList = new List<BacnetObjectId>();

                // Object-list indices are requested in blocks of 30 per ReadPropertyMultiple. With
                // count 75 the blocks are 1–30, 31–60 and 61–75.
                for (uint j = 1; j <= count; j += 30)
                {
                    // Creating a new encode buffer
                    encodedBuffer = new EncodeBuffer(new byte[19], 1);
                    // Byte 0 is set before the packet is encoded, which works because encoding
                    // starts at offset 1.
                    encodedBuffer.buffer[0] = station;

                    // Create RPM packet
                    System.IO.BACnet.Serialize.APDU.EncodeConfirmedServiceRequest(encodedBuffer,
                        System.IO.BACnet.BacnetPduTypes.PDU_TYPE_CONFIRMED_SERVICE_REQUEST,
                        System.IO.BACnet.BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROP_MULTIPLE,
                        System.IO.BACnet.BacnetMaxSegments.MAX_SEG0,
                        System.IO.BACnet.BacnetMaxAdpu.MAX_APDU1476, 1);

                    // Pick the object list entries of this block
                    pick = new BacnetReadAccessSpecification();
                    pick.objectIdentifier = deviceObjectId;
                    pick.propertyReferences = new List<BacnetPropertyReference>();
                    // The upper bound k <= count keeps the last block from going past the list.
                    for (uint k = j; k < j + 30 && k <= count; k++)
                    {
                        pick.propertyReferences.Add(new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_OBJECT_LIST, k));
                    }
                    // The read access specification follows the RPM header directly: one object
                    // with up to 30 indexed OBJECT_LIST references.
                    System.IO.BACnet.Serialize.ASN1.encode_read_access_specification(encodedBuffer, pick);

                    // Write paket
                    write(encodedBuffer.buffer, encodedBuffer.GetLength(), stream);

                    // Buffer for read answer:
                    buffer = new byte[client.ReceiveBufferSize];

                    // Read answer
                    if (Read(stream, buffer, 0, client.ReceiveBufferSize, readTimeout) <= 1)
                    {
                        // Read failed
                        break;
                    }

                    // Decode data from answer
                    if (System.IO.BACnet.Serialize.ASN1.decode_read_access_result(buffer, 0, buffer.Length, out result) <= 0)
                    {
                        break;
                    }

                    // Search the results for Schedule objects
                    foreach (BacnetPropertyValue v in result.values)
                    {
                        // Get the object id
                        BacnetObjectId oid = (BacnetObjectId)v.value[0].Value;

                        // Make sure that we only got Schedule objects back
                        if (oid.Type == BacnetObjectTypes.OBJECT_SCHEDULE)
                        {
                            // The name lookup runs on the same stream after this block's reply has
                            // been read, so it does not interleave with the RPM exchange.
                            oIdList.Add(oid);

                            // Read name of the device for that schedule
                            string objName = ReadObjectName(station, oid, stream, client.ReceiveBufferSize);

                            // Add name to outputed list
                            objectNames.Add(objName);
                        }
                    }
                }
            }

            return oIdList;
        }

        /// <summary>
        /// Reads from the stream, waiting at most the given timeout
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="buffer"></param>
        /// <param name="offset"></param>
        /// <param name="size"></param>
        /// <param name="timeout"></param>
        /// <returns>The number of bytes read</returns>
        public int Read(NetworkStream stream, byte[] buffer, int offset, int size, int timeout)
        {
            // Number of bytes read;
            int bytesRead = 0;

            // C# equivalent of C++ event objects
            AutoResetEvent ready = new AutoResetEvent(false);

            // BeginRead starts the read and returns at once. The callback stores the byte count
            // and signals ready, and WaitOne returns on that signal or when timeout runs out. The
            // result is whatever bytesRead holds at that moment, so a reply arriving after the
            // timeout counts as 0 bytes.
            try
            {
                // Start asynchronous read operation
                // state is our stream object
                // ready is the AutoResetEvent object
                // we move a request for socket.EndRead to our
                //callback function signifying that its completed
                // !!! BeginRead does not block !!!
                stream.BeginRead(buffer, offset, size,
                    new AsyncCallback(
                    // Lambda expression
                    (IAsyncResult ar) =>
                        {
                            // EndRead errors, such as the remote side closing the connection, are
                            // swallowed so that ready is still set and bytesRead stays 0.
                            try
                            {
                                // Remote host shutdown the connection
                                bytesRead = (ar.AsyncState as NetworkStream).EndRead(ar);
                            }
                            catch (Exception)
                            {
                            }
                            ready.Set();
                        }
                   ), stream);

                // If no data is available within timeout milliseconds, bytesRead is 0
                ready.WaitOne(timeout, false);
            }
            // We can ignore these exceptions since the data was probably still sent successfully.
            // If not, the application should still catch the timeout and not freeze up/crash.
            catch (SocketException)
            {
            }
            catch (IOException)
            {
            }
            return bytesRead;
        }

        /// <summary>
        /// Reads up to 50 log records from trend log instance 0 of the station. First a
        /// ReadProperty gets the record count, then a ReadRange gets the log buffer from position 0
        /// for 50 records. Both replies come through the blocking read overload, which has no
        /// timeout of its own. It returns null if either reply errors or the count reply holds no
        /// value. The count is only checked for presence and does not limit the range.
        /// </summary>
        public BacnetLogRecord[] readTrendObject(byte station)
        {
            BacnetObjectId objectId = new BacnetObjectId();
            EncodeBuffer buffer;
            byte[] readBuffer;
            int maxRecords;

            // Get socket stream
            using (TcpClient client = new TcpClient("localhost", port))
            {
                // Get a connection stream
                NetworkStream stream = client.GetStream();

                // Write a test packet
                objectId.type = BacnetObjectTypes.OBJECT_TREND_LOG;
                objectId.instance = 0;
                // Used both as the ReadRange count and as the number of records to decode.
                maxRecords = 50;

                // Determine how many records are there in the log record
                buffer = readProperty(station, objectId, BacnetPropertyIds.PROP_RECORD_COUNT, BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROPERTY);

                // Send packet
                write(buffer.buffer, buffer.GetLength(), stream);

                readBuffer = read(stream, client.ReceiveBufferSize);

                if (readBuffer == null)
                    return null;

                // Decode result
                IList<BacnetValue> value = decodeReadProperty(readBuffer, 0);
                if (value == null || value.Count < 1)
                    return null;

                buffer = readRangeProperty(station, objectId, BacnetPropertyIds.PROP_LOG_BUFFER,
                    BacnetConfirmedServices.SERVICE_CONFIRMED_READ_RANGE, 0, maxRecords);

                // Send packet
                write(buffer.buffer, buffer.GetLength(), stream);

                readBuffer = read(stream, client.ReceiveBufferSize);

                if (readBuffer == null)
                    return null;

                BacnetLogRecord[] bacnetLogRecord = decodeReadRangeOfLogRecords(readBuffer, 0, maxRecords);

                // Check for valid log records
                if (bacnetLogRecord == null)
                    return null;

                if (value.Count < 1)
                    return null;

                // return records
                return bacnetLogRecord;
            }
        }

        /// <summary>
        /// Adapter with the Action&lt;byte, Schedule&gt; shape that ThreadProcReadSchedule passes
        /// to Control.Invoke.
        /// </summary>
        private void readThreadSchedule(byte station, Schedule schedule)
        {
            readSchedule(station, schedule);
        }

        #endregion

        /// <summary>
        /// Maps a referenced object type and property to an application tag. PRESENT_VALUE gives
        /// REAL for analog objects and BOOLEAN for binary objects. Multi-state objects, every other
        /// object type and any other property give NULL.
        /// </summary>
        private BacnetApplicationTags GetBackscheduleControlCFTag(System.IO.BACnet.BacnetObjectTypes Type, System.IO.BACnet.BacnetPropertyIds propertyId)
        {
            BacnetApplicationTags backscheduleControlCFTag = BacnetApplicationTags.BACNET_APPLICATION_TAG_NULL;

            if (propertyId != BacnetPropertyIds.PROP_PRESENT_VALUE)
                return backscheduleControlCFTag;

            switch (Type)
            {
                case BacnetObjectTypes.OBJECT_ANALOG_INPUT:
                case BacnetObjectTypes.OBJECT_ANALOG_OUTPUT:
                case BacnetObjectTypes.OBJECT_ANALOG_VALUE:
                    backscheduleControlCFTag = BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL;
                    break;
                case BacnetObjectTypes.OBJECT_MULTI_STATE_INPUT:
                case BacnetObjectTypes.OBJECT_MULTI_STATE_OUTPUT:
                case BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE:
                    backscheduleControlCFTag = BacnetApplicationTags.BACNET_APPLICATION_TAG_NULL;
                    break;
                case BacnetObjectTypes.OBJECT_BINARY_INPUT:
                case BacnetObjectTypes.OBJECT_BINARY_OUTPUT:
                case BacnetObjectTypes.OBJECT_BINARY_VALUE:
                    backscheduleControlCFTag = BacnetApplicationTags.BACNET_APPLICATION_TAG_BOOLEAN;
                    break;
            }
            return backscheduleControlCFTag;
        }
    }
}
