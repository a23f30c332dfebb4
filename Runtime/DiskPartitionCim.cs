/*
 * For each given v, queries the partitions associated with its physical drive number (knb) through
 * Win32_DiskDriveToDiskPartition. Each partition's DeviceID is then paired with the drive it came
 * from in a w.
 */
using Microsoft.Management.Infrastructure;
using System.Collections.Generic;
using System.Linq;

internal class DiskPartitionCim : QueryBase
{
  public DiskPartitionCim( string nameSpace ) : base( nameSpace )
  {
  }

  public IEnumerable<w> GetPartitionInfo( IEnumerable<v> diskDrives )
  {
    using ( var session = CimSession.Create( null ) )
    {
      // ToArray forces every per-drive query to run before the shared session is disposed. A
      // deferred sequence would only be enumerated after the using block ends.
      return diskDrives.SelectMany( diskDrive =>
      {
        // Tip: To manually test the SQL statement, use WBEMTest.exe
        string sql = @"ASSOCIATORS OF {Win32_DiskDrive.DeviceID='\\\\.\\PHYSICALDRIVE" + diskDrive.knb + @"'} WHERE AssocClass = Win32_DiskDriveToDiskPartition";

        return GetAllInstances( session, sql )
            .Select( cimInstance =>
            {
              var location = cimInstance.CimInstanceProperties[ "DeviceID" ].Value.ToString();

              return new w( location, diskDrive );
            } );
      } ).ToArray();
    }
  }
}
