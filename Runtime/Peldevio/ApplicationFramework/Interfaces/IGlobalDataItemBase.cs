/*
 * Read-only settings of a global data item: name, access right, data types, size, offset and gain,
 * read and write expressions, audit logging, an always-active flag, poll group and trigger.
 */
using Core.Api.DataSource;
using Peldevio.ApplicationFramework.Interop.DataSource;

namespace Peldevio.ApplicationFramework.Interfaces
{
	public interface IGlobalDataItemBase
  {
    string Name { get; }

	  AccessRights AccessRight { get; }

    BEDATATYPE DataType { get; }

    BEDATATYPE GlobalDataTypeOrDataTypeIfDefault { get; }

    short Size { get; }

    double Offset { get; }

    double Gain { get; }

    string ReadExpression { get; }

    string WriteExpression { get; }

    bool LogToAuditTrail { get; }

    bool AlwaysActive { get; }

    IPollGroup PollGroup { get; }

    IDataTrigger Trigger { get; }
  }
}
