/*
 * Lists removable drives and finds the drive letter of an SD card or USB memory through CIM
 * queries on the root/CIMV2 namespace. Both public methods chain the same three steps: disk
 * drives, then their partitions, then the removable devices built from those partitions. A
 * CimException ends either call early, giving an empty array or a logged null.
 */
using System;
using System.IO;
using System.Linq;
using log4net;
using Microsoft.Management.Infrastructure;
using Peldevio.ApplicationFramework.Common.Storage;
using Peldevio.ApplicationFramework.Tools.Cim;

namespace Peldevio.ApplicationFramework.Tools.StorageSelector.DriveInfo
{
 public sealed class DriveCimService : IDriveCimService
 {
  private static readonly ILog Log = LogManager.GetLogger(typeof(DriveCimService));
  private readonly DiskDriveCim _wmi = new DiskDriveCim("root/CIMV2","Win32_DiskDrive");
  private readonly DiskPartitionCim _query = new DiskPartitionCim("root/CIMV2");
  private readonly RemovableDevicesCim _propertyCast = new RemovableDevicesCim("root/CIMV2");
  private const string WmiNamespace = "root/CIMV2";

  public IDriveInfoWrapper[] GetDrives() 
  {
   try 
   {
    var diskDrives = _wmi.GetDiskInfo();
    var partitions = _query.GetPartitionInfo(diskDrives);
    return _propertyCast.GetRemovableDevices(partitions).ToArray();
   }
   catch (CimException)
   {
   }
   return Array.Empty<IDriveInfoWrapper>();
  }

  public string GetDriveLetter(ScriptRequest scriptRequest) 
  {
   try
   {
    foreach (var diskDrive in _wmi.GetDiskInfo())
    {
     // Only the first disk that passes this check is examined; if it yields no removable device,
     // null is returned and later disks are not tried.
     if (!IsRequestedDrive(scriptRequest, diskDrive))
     {
      continue;
     }

     var partitions = _query.GetPartitionInfo(new[] { diskDrive });
     return _propertyCast.GetRemovableDevices(partitions).FirstOrDefault()?.Name;
    }
   }
   catch (CimException ex)
   {
    Log.Error(StringResolver.Resolve("", 63298) + ex.Message, ex);
   }
   return null;
  }

  /// <summary>
  /// A disk qualifies only when its media type maps to Removable; an SD card request also needs an
  /// SD card PNP id, a USB request needs a USB one, and any other request is rejected.
  /// </summary>
  private bool IsRequestedDrive(ScriptRequest scriptRequest, v diskDrive)
  {
   if (CimHelper.MapMediaTypeToDriveType(diskDrive.MediaType) != DriveType.Removable)
   {
    return false;
   }

   if (scriptRequest == ScriptRequest.SdCard && CimHelper.IsPNPDeviceIdSdCard(diskDrive.PNPDeviceID))
   {
    return true;
   }

   if (scriptRequest == ScriptRequest.UsbMemory)
   {
    return CimHelper.IsPNPDeviceIdUsb(diskDrive.PNPDeviceID);
   }

   return false;
  }
 }
}
