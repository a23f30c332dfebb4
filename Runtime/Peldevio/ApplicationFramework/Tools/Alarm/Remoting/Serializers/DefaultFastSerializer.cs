/*
 * Converts alarm remoting messages to and from a compact binary stream: alarm group and event
 * records, three command types, and primitives such as strings, GUIDs, colors and times. Any other
 * type goes to a pluggable formatter and is stored as a length-prefixed blob. Each value is
 * written as a one-byte ObjType code followed by its payload, and WriteObject and ReadObject
 * dispatch on that code, recursing for array elements. Every Write helper must emit its fields in
 * the same order its Read counterpart consumes them. Serialize and Deserialize store a fresh
 * writer or reader in an instance field that all helpers share, so one instance must not run two
 * calls at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using DotNetRemoting;

using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Alarm.Remoting.Commands;

namespace Peldevio.ApplicationFramework.Tools.Alarm.Remoting.Serializers
{
	/// <summary>
	/// Fast binary serializer for the alarm remoting messages.
	/// Types that are not known by the serializer are handed to the generic formatter.
	/// </summary>
	public class DefaultFastSerializer : IFastSerializer, IDNR_Formatter
	{
		/// <summary>
		/// Presence byte written in place of a value that is null. The readers test only for this
		/// byte, so any other byte means a value follows.
		/// </summary>
		private const byte NullMarker = 2;
		/// <summary>
		/// Written by WriteGeneric before a formatter blob; ReadGeneric treats it like any other
		/// byte that is not NullMarker.
		/// </summary>
		private const byte ValueMarker = 1;
		/// <summary>
		/// Lowest code that GetTypes probes; it counts upward from here.
		/// </summary>
		private const int FirstKnownTypeCode = 5;
		/// <summary>
		/// Length of Guid.ToByteArray, and of the raw block that ReadGuid consumes.
		/// </summary>
		private const int GuidSize = 16;
		/// <summary>
		/// Upper bound for one read in ReadBytes, so the buffer size never follows a length field
		/// taken from the stream.
		/// </summary>
		private const int ReadChunkSize = 4096;

		private FSBinWriter m_Writer;
		private FSBinReader m_Reader;
		/// <summary>
		/// Type of the last object WriteObject classified, kept together with its code, so runs of
		/// one type skip the string comparisons in GetObjType. The cache persists across Serialize
		/// calls.
		/// </summary>
		private Type m_LastType;
		private ObjType m_LastObjType;
		/// <summary>
		/// May be null, but then WriteGeneric and ReadGeneric throw as soon as a value needs it.
		/// </summary>
		private IDNR_Formatter m_GenericFormatter;

		/// <summary>
		/// Creates a serializer without a generic formatter.
		/// </summary>
		public DefaultFastSerializer() : this((IDNR_Formatter)null)
		{
		}

		/// <summary>
		/// Creates a serializer that uses the given formatter for unknown types.
		/// </summary>
		/// <param name="generic_formatter">The formatter used for unknown types.</param>
		public DefaultFastSerializer(IDNR_Formatter generic_formatter)
		{
			m_GenericFormatter = generic_formatter;
		}

		/// <summary>
		/// Gets or sets the formatter used for types that are not known by the serializer.
		/// </summary>
		public IDNR_Formatter GenericFormatter
		{
			get { return m_GenericFormatter; }
			set { m_GenericFormatter = value; }
		}

		/// <summary>
		/// Gets the name of the serializer.
		/// </summary>
		public string Name
		{
			get { return "DefaultFastSerializer"; }
		}

		/// <summary>
		/// Gets the types handled by the serializer.
		/// </summary>
		public Type[] GetTypes()
		{
			// Collects the types for consecutive codes from FirstKnownTypeCode until
			// GetTypeFromCode returns null. The known types must therefore keep contiguous codes,
			// because a gap would hide every type after it.
			ArrayList types = new ArrayList();
			int code = FirstKnownTypeCode;
			while (true)
			{
				Type type = GetTypeFromCode((byte)code);
				if (type == null)
					break;

				types.Add(type);
				code++;
			}

			// ArrayList.Remove leaves the list unchanged when Array was not collected.
			types.Remove(typeof(Array));
			return (Type[])types.ToArray(typeof(Type));
		}

		/// <summary>
		/// Serializes an object to the stream.
		/// </summary>
		public void Serialize(Stream s, object Obj)
		{
			// A new writer wraps the caller's stream, and every Write helper uses m_Writer until
			// the next Serialize replaces it.
			m_Writer = new FSBinWriter(s);
			WriteObject(Obj);
		}

		/// <summary>
		/// Deserializes an object from the stream.
		/// </summary>
		public object Deserialize(Stream s)
		{
			m_Reader = new FSBinReader(s);
			return ReadObject();
		}

		private object ReadArray()
		{
			// Element code written by WriteArray; only GENERIC is followed by a type name.
			ObjType elementObjType = (ObjType)m_Reader.ReadByte();
			Type elementType = null;
			// The assembly resolver returns null, so a name with an assembly part cannot resolve,
			// and throwOnError makes an unresolved name throw instead of leaving a null element
			// type. WriteArray writes Type.ToString(), which has no assembly part.
			if (elementObjType == ObjType.GENERIC)
				elementType = Type.GetType(m_Reader.ReadString(), assemblyName => null, null, true);
			else
				elementType = GetTypeFromCode((byte)elementObjType);

			// Each element carries its own type code, so elements are read with ReadObject and may
			// differ in runtime type.
			int length = ReadCount();
			ArrayList items = new ArrayList();
			for (int i = 0; i < length; i++)
			{
				items.Add(ReadObject());
			}

			// Items are buffered first and the typed array is created afterward. SetValue throws
			// if an element cannot be stored as elementType.
			Array array = Array.CreateInstance(elementType, items.Count);
			for (int i = 0; i < items.Count; i++)
			{
				array.SetValue(items[i], i);
			}
			return array;
		}

		private int ReadCount()
		{
			// A negative count is rejected before any loop or allocation uses it; zero gives an
			// empty result.
			int count = m_Reader.ReadInt32();
			if (count < 0)
				throw new InvalidDataException("Invalid length in stream.");
			return count;
		}

		private byte[] ReadBytes(int length)
		{
			if (length < 0)
				throw new InvalidDataException("Invalid length in stream.");

			// Reading in chunks into a growing MemoryStream means a corrupt large length fails
			// with EndOfStreamException once the data runs out, instead of allocating the full
			// size first. For length 10000 the reads request 4096, 4096 and 1808 bytes; length 0
			// returns an empty array without reading.
			MemoryStream stream = new MemoryStream();
			byte[] chunk = new byte[Math.Min(length, ReadChunkSize)];
			int remaining = length;
			while (remaining > 0)
			{
				// Read may return fewer bytes than requested, so the loop continues until
				// remaining reaches zero.
				int read = m_Reader.Read(chunk, 0, Math.Min(remaining, chunk.Length));
				if (read <= 0)
					throw new EndOfStreamException();
				stream.Write(chunk, 0, read);
				remaining -= read;
			}
			return stream.ToArray();
		}

		/// <summary>
		/// Writes the element code, the type name only for GENERIC, the count, and then each item
		/// with its own type code, which is the layout ReadArray expects.
		/// </summary>
		private void WriteArray(object obj)
		{
			ICollection collection = (ICollection)obj;
			Type elementType = obj.GetType().GetElementType();
			ObjType elementObjType = GetObjType(elementType);

			m_Writer.Write((byte)elementObjType);
			if (elementObjType == ObjType.GENERIC)
				m_Writer.Write(elementType.ToString());

			m_Writer.Write(collection.Count);
			foreach (object item in collection)
			{
				WriteObject(item);
			}
		}

		private void WriteGeneric(object obj)
		{
			// The formatter check comes before the null check, so even a null value fails here
			// when no formatter is set.
			if (m_GenericFormatter == null)
				throw new Exception("No generic formatter is set for serialization.");

			if (obj == null)
			{
				m_Writer.Write(NullMarker);
				return;
			}

			m_Writer.Write(ValueMarker);
			try
			{
				// Serializing into a separate empty stream makes Position equal to the blob's
				// length. That length is written ahead of the bytes so ReadGeneric can take
				// exactly that many.
				MemoryStream stream = new MemoryStream();
				m_GenericFormatter.Serialize(stream, obj);
				int length = (int)stream.Position;
				m_Writer.Write(length);
				m_Writer.Write(stream.ToArray(), 0, length);
			}
			catch (Exception ex)
			{
				// Any failure in the formatter or in writing the blob surfaces as a plain
				// Exception carrying the original message.
				throw new Exception("Generic serialization failed: " + ex.Message);
			}
		}

		private object ReadGeneric()
		{
			object result = null;
			if (m_GenericFormatter == null)
				throw new Exception("No generic formatter is set for deserialization.");

			try
			{
				// Any byte other than NullMarker means a length and a blob follow; on NullMarker,
				// result stays null.
				if (m_Reader.ReadByte() != NullMarker)
				{
					int length = m_Reader.ReadInt32();
					byte[] buffer = ReadBytes(length);
					// The formatter reads from its own MemoryStream over exactly the blob, so it
					// cannot consume bytes that belong to the next value.
					MemoryStream stream = new MemoryStream(buffer);
					result = m_GenericFormatter.Deserialize(stream);
				}
			}
			catch (Exception ex)
			{
				throw new Exception("Generic deserialization failed: " + ex.Message);
			}

			return result;
		}

		/// <summary>
		/// Writes a presence byte, two strings and eight colors as ARGB integers;
		/// ReadAlarmGroupInfo reads them back in exactly this order.
		/// </summary>
		private void WriteAlarmGroupInfo(AlarmGroupInfo info)
		{
			if (info == null)
			{
				m_Writer.Write(NullMarker);
				return;
			}

			m_Writer.Write((byte)7);
			m_Writer.Write(info.Name);
			m_Writer.Write(info.Text);
			WriteColor(info.NormalBackColor);
			WriteColor(info.NormalForeColor);
			WriteColor(info.AcknowledgeBackColor);
			WriteColor(info.AcknowledgeForeColor);
			WriteColor(info.ActiveBackColor);
			WriteColor(info.ActiveForeColor);
			WriteColor(info.InactiveBackColor);
			WriteColor(info.InactiveForeColor);
		}

		private void WriteAlarmEventInfoArray(AlarmEventInfo[] infos)
		{
			if (infos == null)
			{
				m_Writer.Write(NullMarker);
				return;
			}

			m_Writer.Write((byte)12);
			// Each element follows with its own presence byte, so null entries keep their place in
			// the array.
			m_Writer.Write(infos.Length);
			foreach (AlarmEventInfo info in infos)
			{
				WriteAlarmEventInfo(info);
			}
		}

		private void WriteAlarmEventInfo(AlarmEventInfo info)
		{
			if (info == null)
			{
				m_Writer.Write(NullMarker);
				return;
			}

			// The field order must match ReadAlarmEventInfo: id, state as int, three strings, four
			// times, then count and sort index.
			m_Writer.Write((byte)12);
			WriteGuid(info.Id);
			m_Writer.Write((int)info.State);
			m_Writer.Write(info.Text);
			m_Writer.Write(info.AlarmGroupName);
			m_Writer.Write(info.AlarmItemDisplayName);
			WriteNullableDateTime(info.AcknowledgeTime);
			WriteNullableDateTime(info.ActiveTime);
			WriteNullableDateTime(info.InActiveTime);
			WriteNullableDateTime(info.NormalTime);
			m_Writer.Write(info.Count);
			m_Writer.Write(info.SortIndex);
		}

		private void WriteAlarmEventsCommand(AlarmEventsCommand command)
		{
			if (command == null)
			{
				m_Writer.Write(NullMarker);
				return;
			}

			m_Writer.Write((byte)14);
			// The nested array writes its own presence byte, so a command whose AlarmEvents is
			// null stays distinct from a null command.
			WriteAlarmEventInfoArray(command.AlarmEvents);
		}

		private void WriteAlarmServerStateChangedCommand(AlarmServerStateChangedCommand command)
		{
			if (command == null)
			{
				m_Writer.Write(NullMarker);
				return;
			}

			m_Writer.Write((byte)15);
			// The state goes out as an int, and ReadAlarmServerStateChangedCommand casts it back
			// before reading the flag.
			m_Writer.Write((int)command.AlarmState);
			m_Writer.Write(command.IsStateActive);
		}

		private void WriteAlarmEventsDeletedCommand(AlarmEventsDeletedCommand command)
		{
			if (command == null)
			{
				m_Writer.Write(NullMarker);
				return;
			}

			m_Writer.Write((byte)16);
			WriteGuidArray(command.AlarmEventIds);
		}

		private void WriteDateTime(DateTime value)
		{
			// Only Ticks is written, so DateTime.Kind is lost and ReadDateTime builds a value of
			// Unspecified kind.
			m_Writer.Write(value.Ticks);
		}

		private void WriteNullableDateTime(DateTime? value)
		{
			if (value.HasValue)
			{
				m_Writer.Write(value.Value.Ticks);
				return;
			}

			// Null is encoded as zero ticks, which ReadNullableDateTime maps back to null. A
			// present DateTime.MinValue, also 0 ticks, therefore comes back as null.
			m_Writer.Write(0L);
		}

		private void WriteColor(Color color)
		{
			// Only the ARGB value travels. Color.FromArgb on read yields an unnamed color, so
			// Color.Red comes back with the same ARGB but does not compare equal to Color.Red.
			m_Writer.Write(color.ToArgb());
		}

		private void WriteGuidArray(Guid[] ids)
		{
			if (ids == null)
			{
				m_Writer.Write(NullMarker);
				return;
			}

			m_Writer.Write((byte)8);
			m_Writer.Write(ids.Length);
			foreach (Guid id in ids)
			{
				WriteGuid(id);
			}
		}

		private void WriteGuid(Guid id)
		{
			// ReadGuid reads back exactly GuidSize raw bytes, so this write must place the 16
			// bytes with no prefix.
			byte[] bytes = id.ToByteArray();
			m_Writer.Write(bytes);
		}

		/// <summary>
		/// The caller passes a new instance, which is filled in place; ref lets the method replace
		/// it with null when the stream holds NullMarker.
		/// </summary>
		private void ReadAlarmGroupInfo(ref AlarmGroupInfo info)
		{
			Color color;
			if (m_Reader.ReadByte() == NullMarker)
			{
				info = null;
				return;
			}

			info.Name = m_Reader.ReadString();
			info.Text = m_Reader.ReadString();
			ReadColor(out color);
			info.NormalBackColor = color;
			ReadColor(out color);
			info.NormalForeColor = color;
			ReadColor(out color);
			info.AcknowledgeBackColor = color;
			ReadColor(out color);
			info.AcknowledgeForeColor = color;
			ReadColor(out color);
			info.ActiveBackColor = color;
			ReadColor(out color);
			info.ActiveForeColor = color;
			ReadColor(out color);
			info.InactiveBackColor = color;
			ReadColor(out color);
			info.InactiveForeColor = color;
		}

		private void ReadAlarmEventInfoArray(ref AlarmEventInfo[] infos)
		{
			if (m_Reader.ReadByte() == NullMarker)
			{
				infos = null;
				return;
			}

			int length = ReadCount();
			List<AlarmEventInfo> items = new List<AlarmEventInfo>();
			for (int i = 0; i < length; i++)
			{
				// Each slot gets a fresh instance that ReadAlarmEventInfo may replace with null,
				// so null entries are kept.
				AlarmEventInfo info = new AlarmEventInfo();
				ReadAlarmEventInfo(ref info);
				items.Add(info);
			}
			infos = items.ToArray();
		}

		private void ReadAlarmEventInfo(ref AlarmEventInfo info)
		{
			DateTime? time;
			if (m_Reader.ReadByte() == NullMarker)
			{
				info = null;
				return;
			}

			Guid id;
			ReadGuid(out id);
			info.Id = id;
			info.State = (AlarmState)m_Reader.ReadInt32();
			info.Text = m_Reader.ReadString();
			info.AlarmGroupName = m_Reader.ReadString();
			info.AlarmItemDisplayName = m_Reader.ReadString();
			// Each ReadNullableDateTime call overwrites time completely, so one local serves all
			// four fields without carrying a value from one to the next.
			time = null;
			ReadNullableDateTime(ref time);
			info.AcknowledgeTime = time;
			ReadNullableDateTime(ref time);
			info.ActiveTime = time;
			ReadNullableDateTime(ref time);
			info.InActiveTime = time;
			ReadNullableDateTime(ref time);
			info.NormalTime = time;
			info.Count = m_Reader.ReadInt32();
			info.SortIndex = m_Reader.ReadInt32();
		}

		private void ReadAlarmEventsCommand(ref AlarmEventsCommand command)
		{
			if (m_Reader.ReadByte() == NullMarker)
			{
				command = null;
				return;
			}

			// The nested array has its own presence byte, so AlarmEvents can come back null even
			// when the command itself is present.
			AlarmEventInfo[] alarmEvents = null;
			ReadAlarmEventInfoArray(ref alarmEvents);
			command.AlarmEvents = alarmEvents;
		}

		private void ReadAlarmServerStateChangedCommand(ref AlarmServerStateChangedCommand command)
		{
			if (m_Reader.ReadByte() == NullMarker)
			{
				command = null;
				return;
			}

			command.AlarmState = (AlarmState)m_Reader.ReadInt32();
			command.IsStateActive = m_Reader.ReadBoolean();
		}

		private void ReadAlarmEventsDeletedCommand(ref AlarmEventsDeletedCommand command)
		{
			if (m_Reader.ReadByte() == NullMarker)
			{
				command = null;
				return;
			}

			Guid[] alarmEventIds = null;
			ReadGuidArray(ref alarmEventIds);
			command.AlarmEventIds = alarmEventIds;
		}

		private void ReadDateTime(ref DateTime value)
		{
			long ticks = m_Reader.ReadInt64();
			value = new DateTime(ticks);
		}

		private void ReadNullableDateTime(ref DateTime? value)
		{
			long ticks = m_Reader.ReadInt64();
			// Zero ticks is the null encoding from WriteNullableDateTime; any other value builds a
			// DateTime of Unspecified kind.
			if (ticks == 0L)
				value = null;
			else
				value = new DateTime(ticks);
		}

		private void ReadColor(out Color color)
		{
			int argb = m_Reader.ReadInt32();
			color = Color.FromArgb(argb);
		}

		private void ReadGuidArray(ref Guid[] ids)
		{
			if (m_Reader.ReadByte() == NullMarker)
			{
				ids = null;
				return;
			}

			int length = ReadCount();
			List<Guid> items = new List<Guid>();
			for (int i = 0; i < length; i++)
			{
				Guid id;
				ReadGuid(out id);
				items.Add(id);
			}
			ids = items.ToArray();
		}

		private void ReadGuid(out Guid id)
		{
			byte[] bytes = new byte[GuidSize];
			m_Reader.Read(bytes, 0, GuidSize);
			// new Guid(byte[]) uses the same byte layout as ToByteArray, so the value round-trips
			// with WriteGuid.
			id = new Guid(bytes);
		}

		/// <summary>
		/// Classifies a type by comparing its ToString name against each known type, and maps any
		/// unlisted type to GENERIC. Arrays are checked first, so every array goes through
		/// WriteArray whatever its element type.
		/// </summary>
		private ObjType GetObjType(Type type)
		{
			if (type == null)
				return ObjType.NULL;

			if (type.IsArray)
				return ObjType.ARRAY;

			string typeName = type.ToString();
			if (typeName == typeof(object).ToString())
				return ObjType.System_Object;
			if (typeName == typeof(Color).ToString())
				return ObjType.System_Drawing_Color;
			if (typeName == typeof(string).ToString())
				return ObjType.System_String;
			if (typeName == typeof(AlarmGroupInfo).ToString())
				return ObjType.Peldevio_ApplicationFramework_Tools_Alarm_AlarmGroupInfo;
			if (typeName == typeof(Guid).ToString())
				return ObjType.System_Guid;
			if (typeName == typeof(AlarmState).ToString())
				return ObjType.Peldevio_ApplicationFramework_Interfaces_AlarmState;
			// A boxed DateTime? reports DateTime from GetType, so WriteObject meets this code only
			// as an array element type, for example in DateTime?[].
			if (typeName == typeof(DateTime?).ToString())
				return ObjType.System_Nullable_DateTime_;
			if (typeName == typeof(int).ToString())
				return ObjType.System_Int32;
			if (typeName == typeof(AlarmEventInfo).ToString())
				return ObjType.Peldevio_ApplicationFramework_Tools_Alarm_AlarmEventInfo;
			if (typeName == typeof(DateTime).ToString())
				return ObjType.System_DateTime;
			if (typeName == typeof(AlarmEventsCommand).ToString())
				return ObjType.Peldevio_ApplicationFramework_Tools_Alarm_Remoting_Commands_AlarmEventsCommand;
			if (typeName == typeof(AlarmServerStateChangedCommand).ToString())
				return ObjType.Peldevio_ApplicationFramework_Tools_Alarm_Remoting_Commands_AlarmServerStateChangedCommand;
			if (typeName == typeof(AlarmEventsDeletedCommand).ToString())
				return ObjType.Peldevio_ApplicationFramework_Tools_Alarm_Remoting_Commands_AlarmEventsDeletedCommand;

			return ObjType.GENERIC;
		}

		/// <summary>
		/// Inverse of GetObjType for the known codes. GENERIC, NULL, ARRAY and any unknown code
		/// yield null, which GetTypes uses as its stop condition.
		/// </summary>
		private Type GetTypeFromCode(byte code)
		{
			switch ((ObjType)code)
			{
				case ObjType.GENERIC:
				case ObjType.NULL:
					return null;
				case ObjType.System_Object:
					return typeof(object);
				case ObjType.System_Drawing_Color:
					return typeof(Color);
				case ObjType.System_String:
					return typeof(string);
				case ObjType.Peldevio_ApplicationFramework_Tools_Alarm_AlarmGroupInfo:
					return typeof(AlarmGroupInfo);
				case ObjType.System_Guid:
					return typeof(Guid);
				case ObjType.Peldevio_ApplicationFramework_Interfaces_AlarmState:
					return typeof(AlarmState);
				case ObjType.System_Nullable_DateTime_:
					return typeof(DateTime?);
				case ObjType.System_Int32:
					return typeof(int);
				case ObjType.Peldevio_ApplicationFramework_Tools_Alarm_AlarmEventInfo:
					return typeof(AlarmEventInfo);
				case ObjType.System_DateTime:
					return typeof(DateTime);
				case ObjType.Peldevio_ApplicationFramework_Tools_Alarm_Remoting_Commands_AlarmEventsCommand:
					return typeof(AlarmEventsCommand);
				case ObjType.Peldevio_ApplicationFramework_Tools_Alarm_Remoting_Commands_AlarmServerStateChangedCommand:
					return typeof(AlarmServerStateChangedCommand);
				case ObjType.Peldevio_ApplicationFramework_Tools_Alarm_Remoting_Commands_AlarmEventsDeletedCommand:
					return typeof(AlarmEventsDeletedCommand);
				default:
					return null;
			}
		}

		private void WriteObject(object obj)
		{
			if (obj == null)
			{
				m_Writer.Write(NullMarker);
				return;
			}

			ObjType objType;
			Type type = obj.GetType();
			// Compares Type references, so only an exact repeat of the previous type reuses the
			// cached code.
			if (type == m_LastType)
			{
				objType = m_LastObjType;
			}
			else
			{
				objType = GetObjType(obj.GetType());
				m_LastObjType = objType;
				m_LastType = type;
			}

			// The type code always comes before the payload. The record and command helpers then
			// add their own presence byte, which their Read counterparts consume after ReadObject
			// has read this code.
			m_Writer.Write((byte)objType);
			switch (objType)
			{
				case ObjType.ARRAY:
					WriteArray(obj);
					return;
				case ObjType.System_Object:
					// A plain object holds no value: the object that the reader reads after this type is written as null.
					m_Writer.Write(NullMarker);
					return;
				case ObjType.GENERIC:
					WriteGeneric(obj);
					return;
				case ObjType.System_Drawing_Color:
					WriteColor((Color)obj);
					return;
				case ObjType.System_String:
					m_Writer.Write((string)obj);
					return;
				case ObjType.Peldevio_ApplicationFramework_Tools_Alarm_AlarmGroupInfo:
					WriteAlarmGroupInfo((AlarmGroupInfo)obj);
					return;
				case ObjType.System_Guid:
					WriteGuid((Guid)obj);
					return;
				case ObjType.Peldevio_ApplicationFramework_Interfaces_AlarmState:
					// Unboxing a boxed enum to int needs AlarmState's underlying type to be int.
					m_Writer.Write((int)obj);
					return;
				case ObjType.System_Nullable_DateTime_:
					WriteNullableDateTime((DateTime?)obj);
					return;
				case ObjType.System_Int32:
					m_Writer.Write((int)obj);
					return;
				case ObjType.Peldevio_ApplicationFramework_Tools_Alarm_AlarmEventInfo:
					WriteAlarmEventInfo((AlarmEventInfo)obj);
					return;
				case ObjType.System_DateTime:
					WriteDateTime((DateTime)obj);
					return;
				case ObjType.Peldevio_ApplicationFramework_Tools_Alarm_Remoting_Commands_AlarmEventsCommand:
					WriteAlarmEventsCommand((AlarmEventsCommand)obj);
					return;
				case ObjType.Peldevio_ApplicationFramework_Tools_Alarm_Remoting_Commands_AlarmServerStateChangedCommand:
					WriteAlarmServerStateChangedCommand((AlarmServerStateChangedCommand)obj);
					return;
				case ObjType.Peldevio_ApplicationFramework_Tools_Alarm_Remoting_Commands_AlarmEventsDeletedCommand:
					WriteAlarmEventsDeletedCommand((AlarmEventsDeletedCommand)obj);
					return;
				default:
					throw new Exception("The type can not be serialized.");
			}
		}

		private object ReadObject()
		{
			// Reads the code that WriteObject wrote first, and dispatches to the reader for that
			// payload.
			ObjType objType = (ObjType)m_Reader.ReadByte();
			switch (objType)
			{
				case ObjType.ARRAY:
					return ReadArray();
				case ObjType.System_Object:
					return ReadObject();
				case ObjType.GENERIC:
					return ReadGeneric();
				case ObjType.System_Drawing_Color:
					Color color;
					ReadColor(out color);
					return color;
				case ObjType.System_String:
					return m_Reader.ReadString();
				case ObjType.Peldevio_ApplicationFramework_Tools_Alarm_AlarmGroupInfo:
					// The fresh instance is filled by ReadAlarmGroupInfo, or becomes null if its
					// presence byte is NullMarker.
					AlarmGroupInfo groupInfo = new AlarmGroupInfo();
					ReadAlarmGroupInfo(ref groupInfo);
					return groupInfo;
				case ObjType.System_Guid:
					Guid id;
					ReadGuid(out id);
					return id;
				case ObjType.Peldevio_ApplicationFramework_Interfaces_AlarmState:
					return (AlarmState)m_Reader.ReadInt32();
				case ObjType.System_Nullable_DateTime_:
					DateTime? nullableTime = null;
					ReadNullableDateTime(ref nullableTime);
					return nullableTime;
				case ObjType.System_Int32:
					return m_Reader.ReadInt32();
				case ObjType.Peldevio_ApplicationFramework_Tools_Alarm_AlarmEventInfo:
					AlarmEventInfo eventInfo = new AlarmEventInfo();
					ReadAlarmEventInfo(ref eventInfo);
					return eventInfo;
				case ObjType.System_DateTime:
					DateTime time = default(DateTime);
					ReadDateTime(ref time);
					return time;
				case ObjType.Peldevio_ApplicationFramework_Tools_Alarm_Remoting_Commands_AlarmEventsCommand:
					AlarmEventsCommand eventsCommand = new AlarmEventsCommand();
					ReadAlarmEventsCommand(ref eventsCommand);
					return eventsCommand;
				case ObjType.Peldevio_ApplicationFramework_Tools_Alarm_Remoting_Commands_AlarmServerStateChangedCommand:
					AlarmServerStateChangedCommand stateCommand = new AlarmServerStateChangedCommand();
					ReadAlarmServerStateChangedCommand(ref stateCommand);
					return stateCommand;
				case ObjType.Peldevio_ApplicationFramework_Tools_Alarm_Remoting_Commands_AlarmEventsDeletedCommand:
					AlarmEventsDeletedCommand deletedCommand = new AlarmEventsDeletedCommand();
					ReadAlarmEventsDeletedCommand(ref deletedCommand);
					return deletedCommand;
				// An unknown code returns null without consuming any further bytes, so the stream
				// then sits just after the code.
				default:
					return null;
			}
		}
	}
}
