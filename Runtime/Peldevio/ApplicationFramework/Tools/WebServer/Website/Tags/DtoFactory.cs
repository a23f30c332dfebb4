/*
 * Converts a tag proxy into the plain objects the tag endpoints send. A TagDto carries name,
 * connected controllers, a lower-case friendly type name, description, initial and current values,
 * and quality. A TagValueDto carries just name and value. Values are unwrapped from VariantValue
 * into a plain CLR value chosen by the tag's data type.
 */
using System.Linq;
using Core.Api.DataSource;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.Interop.DataSource;

namespace Peldevio.ApplicationFramework.Tools.WebServer.Website.Tags
{
	public class DtoFactory
	{
		public static TagDto ToTagDto(IDataItemProxy tagProxy)
		{
			// A null proxy gives a null DTO rather than an exception.
			if (tagProxy == null)
			{
				return null;
			}

			// The explicit cast throws if DataItem is not an IBasicTag.
			var tag = (IBasicTag) tagProxy.DataItem;
			// value comes from the proxy but quality from the tag's own Value. readonly is true
			// only for Read access. initialValue stays null when the tag has none.
			return new TagDto
			{
				name = tag.Name,
				controllers = tag.GetConnectedDataItems(AccessRights.ReadWrite).Select(it => it.DataSourceContainer.Name).ToList(),
				dataType = BEDATATYPENameConverter.DataTypeToFriendlyName(tag.GlobalDataTypeOrDataTypeIfDefault).ToLower(),
				description = tag.Description,
				initialValue = tag.InitialValue != null ? GetStrippedCipValue(tag.InitialValue, tag.GlobalDataTypeOrDataTypeIfDefault) : null,
				value = GetStrippedCipValue((VariantValue) tagProxy.Value, tag.GlobalDataTypeOrDataTypeIfDefault),
				quality = GetQuality((VariantValue) ((IValue) tag).Value),
				@readonly = tag.AccessRight == AccessRights.Read
			};
		}

		public static TagValueDto ToTagValueDto(IDataItemProxy tagProxy)
		{
			if (tagProxy == null)
			{
				return null;
			}

			var tag = (IBasicTag) tagProxy.DataItem;
			return new TagValueDto
			{
				name = tag.Name,
				value = GetStrippedCipValue((VariantValue) tagProxy.Value, tag.GlobalDataTypeOrDataTypeIfDefault)
			};
		}

		private static object GetStrippedCipValue(VariantValue value, BEDATATYPE dataType)
		{
			// A value whose text form is empty maps to null before any type switch.
			if (string.IsNullOrEmpty(value.ToString()))
			{
				return null;
			}

			// DT_DEFAULT, DT_BIT and signed integers map to Int, unsigned ones to UInt and reals
			// to Double. Unlisted types return the VariantValue itself.
			switch (dataType)
			{
				case BEDATATYPE.DT_DEFAULT:
					return value.Int;
				case BEDATATYPE.DT_INTEGER2:
					return value.Int;
				case BEDATATYPE.DT_INTEGER4:
					return value.Int;
				case BEDATATYPE.DT_REAL4:
					return value.Double;		// This shows too many SigFigs. Still not perfect, but better (e.g. 23.25 instead of 23.250021)
				case BEDATATYPE.DT_REAL8:
					return value.Double;
				case BEDATATYPE.DT_DATETIME:
					return value.DateTime;
				case BEDATATYPE.DT_STRING:
					return value.String;
				case BEDATATYPE.DT_BOOLEAN:
					return value.Bool;
				case BEDATATYPE.DT_UINTEGER2:
					return value.UInt;
				case BEDATATYPE.DT_UINTEGER4:
					return value.UInt;
				case BEDATATYPE.DT_BIT:
					return value.Int;

				default:
					return value;
			}
		}

		private static string GetQuality(VariantValue value)
		{
			// A null value gives an empty string rather than null.
			return (value != null) ? value.Quality.ToString() : "";
		}
	}
}
