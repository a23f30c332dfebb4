/*
 * Turns each instance of the configured CIM class into a v built from its DeviceID, VolumeName and
 * FileSystem text, using the base class's single-session enumeration.
 */
using Microsoft.Management.Infrastructure;
using Peldevio.ApplicationFramework.Tools.Cim;
using System.Collections.Generic;
using System.Linq;

internal sealed class DiskDriveCim : CimQuery
{
  public DiskDriveCim( string nameSpace, string className ) : base( nameSpace, className )
  {
  }

  public IEnumerable<v> GetDiskInfo()
  {
    var cimInstances = GetAllInstances();
    // DeviceID is expected to be present and non-null. VolumeName and FileSystem become null when
    // the property or its value is absent.
    return cimInstances.Select(
      cimInstance => new v(
        cimInstance.CimInstanceProperties[ "DeviceID" ].Value.ToString(),
        cimInstance.CimInstanceProperties[ "VolumeName" ]?.Value?.ToString(),
        cimInstance.CimInstanceProperties[ "FileSystem" ]?.Value?.ToString() ) );
  }
}
