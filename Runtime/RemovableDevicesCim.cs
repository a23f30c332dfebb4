/*
 * Maps partitions to logical disks and to drive-to-partition associations. GetRemovableDevices
 * runs one Win32_LogicalDisk query per partition, matching on its kne, and builds a CimDriveInfo
 * from each result plus data carried in the partition's knf. GetInterface returns the Dependent
 * path of the first partition that has an association.
 */
using Microsoft.Management.Infrastructure;
using Peldevio.ApplicationFramework.Tools.Cim;
using System;
using System.Collections.Generic;
using System.Linq;

internal class RemovableDevicesCim : QueryBase
{
  public RemovableDevicesCim( string nameSpace ) : base( nameSpace )
  {
  }

  public IEnumerable<CimDriveInfo> GetRemovableDevices( IEnumerable<w> partitions )
  {
    using ( var session = CimSession.Create( null ) )
    {
      // Results from all partitions are flattened and sorted by Name. Both steps are deferred
      // until ToArray, which runs inside the using block while the session is open.
      var drives = partitions.SelectMany( partition =>
      {
        // Tip: To manually test the SQL statement, use WBEMTest.exe
        var sql = @"SELECT * FROM Win32_LogicalDisk WHERE DeviceID = """ + partition.kne + "\"";

        return GetAllInstances( session, sql )
            .Select( cimInstance =>
            {
              var name = cimInstance.CimInstanceProperties[ "DeviceID" ]?.Value?.ToString();
              // Drive type comes from the partition's knf.knc text, matched case-insensitively.
              // For example, "Removable Media" gives DriveType.Removable, and null or unrecognised
              // text gives DriveType.Unknown.
              var driveType = CimHelper.MapMediaTypeToDriveType( partition.knf.knc );
              var diskDescription = partition.knf.knd;
              // Property names are resolved at runtime by StringResolver. Convert.ToInt64 yields 0
              // when the property or its value is null.
              long totalSize = Convert.ToInt64( cimInstance.CimInstanceProperties[ StringResolver.Resolve( "", 61580 ) ]?.Value );
              long freeSpace = Convert.ToInt64( cimInstance.CimInstanceProperties[ StringResolver.Resolve( "", 62517 ) ]?.Value );
              var volumeName = cimInstance.CimInstanceProperties[ StringResolver.Resolve( "", 59251 ) ]?.Value?.ToString();

              return new CimDriveInfo( name, driveType, diskDescription, totalSize, freeSpace, volumeName );
            } );
      } ).OrderBy( drive => drive.Name );

      return drives?.ToArray() ?? Array.Empty<CimDriveInfo>();
    }
  }

  public string GetInterface( IEnumerable<w> partitions )
  {
    using ( var session = CimSession.Create( null ) )
    {
      // Partitions are tried in order, and those with no association are skipped. Null is returned
      // when none match, including for an empty sequence.
      foreach ( var partition in partitions )
      {
        // Tip: To manually test the SQL statement, use WBEMTest.exe
        var sql = @"SELECT * FROM Win32_DiskDriveToDiskPartition WHERE Antecedent = ""\\\\.\\PHYSICALDRIVE" + partition.kne + "\"";

        var cimInstances = GetAllInstances( session, sql ).ToArray();
        if ( cimInstances.Length == 0 )
        {
          continue;
        }

        return cimInstances[ 0 ].CimInstanceProperties[ "Dependent" ].Value.ToString();
      }

      return null;
    }
  }
}
