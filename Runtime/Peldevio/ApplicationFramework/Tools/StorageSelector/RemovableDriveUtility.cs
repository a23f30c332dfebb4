/*
 * Turns the drives reported by a lazily obtained drive service into storage-selector nodes and
 * answers drive lookups. Only drives of type Removable are used, sorted by name. FindDrive and
 * GetNodes therefore see the same order. The path given at construction is compared by
 * SelectActiveNode against each node's path to flag matching nodes as selected.
 */
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Storage;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Cim;
using Peldevio.ApplicationFramework.Tools.StorageSelector.Model;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.StorageSelector
{
    public class RemovableDriveUtility
    {
        private readonly ILazy<IDriveCimService> driveCimService;
        private readonly string selectedPath;

        /// <summary>
        /// With an empty selected path, SelectActiveNode marks no node.
        /// </summary>
        public RemovableDriveUtility() : this("")
        {
        }

        public RemovableDriveUtility(string selectedPath) : this(ServiceContainerCF.GetServiceLazy<IDriveCimService>(), selectedPath)
        {
        }

        public RemovableDriveUtility(ILazy<IDriveCimService> driveCimService, string selectedPath)
        {
            Assert.IsNotNull(driveCimService, "Drive cim service is NULL");

            this.driveCimService = driveCimService;
            this.selectedPath = selectedPath;
        }

        /// <summary>
        /// Returns the name of the first removable drive, in name order, whose PNP device id
        /// matches the requested kind, or an empty string when none matches.
        /// </summary>
        public string FindDrive(FileDirectory fileDirectory)
        {
            foreach (var driveInfo in this.GetOrderedRemovableDrives())
            {
                if (fileDirectory == FileDirectory.Usb && !CimHelper.IsPNPDeviceIdUsb(driveInfo.PNDDeviceId))
                {
                    continue;
                }

                if (fileDirectory == FileDirectory.SdCard && !CimHelper.IsPNPDeviceIdSdCard(driveInfo.PNDDeviceId))
                {
                    continue;
                }

                // Any kind other than Usb or SdCard skips every drive, so the result is the empty
                // string.
                if (fileDirectory != FileDirectory.Usb && fileDirectory != FileDirectory.SdCard)
                {
                    continue;
                }

                return driveInfo.Name;
            }


            return string.Empty;
        }

        public IList<Node> GetNodes()
        {
            return this.GetOrderedRemovableDrives()
                .Select(RemovableDriveUtility.CreateNode)
                .ToList();
        }

        /// <summary>
        /// Marks matching nodes in place and returns a new list of the same node objects. Nodes
        /// that don't match keep their current IsSelected value.
        /// </summary>
        public IList<Node> SelectActiveNode(IList<Node> nodes)
        {
            return nodes.Select(x =>
            {
                this.SelectIfMatchingPath(x);
                return x;
            }).ToList();
        }
        
        private static Node CreateNode(IDriveInfoWrapper driveInfo)
        {
            // A blank label shows only the drive name without backslashes, so E:\ becomes E:.
            // Otherwise the result reads like "Stick (E:)".
            var volumeLabel = driveInfo.VolumeLabel switch
            {
                var empty when string.IsNullOrWhiteSpace(empty) => driveInfo.Name.Replace(@"\", @""),
                var label => $"{label} ({driveInfo.Name.Replace(@"\", @"")})"
            };

            var toolTip = $"{volumeLabel} ({RemovableDriveUtility.SizeToString(driveInfo.AvailableFreeSpace)}{" of "}{RemovableDriveUtility.SizeToString(driveInfo.TotalSize)})";

            var nodeType = RemovableDriveUtility.ConvertToNodeType(driveInfo.PNDDeviceId);

            // The node's name is the raw drive name, while the readable label appears only in the
            // tooltip.
            return new Node(driveInfo.Name, nodeType, toolTip, string.Empty, RemovableDriveUtility.GetIconPath(nodeType));
        }

        /// <summary>
        /// Usb is tested first, so an id matching both tests counts as Usb. An id matching neither
        /// also falls back to Usb.
        /// </summary>
        private static NodeType ConvertToNodeType(string pndDeviceId)
        {
            if (CimHelper.IsPNPDeviceIdUsb(pndDeviceId))
            {
                return NodeType.Usb;
            }

            if (CimHelper.IsPNPDeviceIdSdCard(pndDeviceId))
            {
                return NodeType.SdCard;
            }
            
            return NodeType.Usb;
        }

        private static string GetIconPath(NodeType nodeType)
        {
            if (nodeType == NodeType.SdCard)
            {
                return @"StorageSelector\sdcard-512.png";
            }

            return @"StorageSelector\usbdrive.png";
        }

        /// <summary>
        /// Values above 10^9 bytes are shown in GB, others in MB, each with 1024-based divisors and
        /// two decimals. For example, 2,000,000,000 gives 1.86 GB and 900,000,000 gives 858.31 MB.
        /// </summary>
        private static string SizeToString(long size)
        {
            return size switch
            {
                var _ when size / System.Math.Pow(10, 9) > 1 => $"{System.Math.Round(size / System.Math.Pow(1024, 3), 2)} GB",
                _ => $"{System.Math.Round(size / System.Math.Pow(1024, 2), 2)} MB"
            };
        }

        private IEnumerable<IDriveInfoWrapper> GetOrderedRemovableDrives()
        {
            return this.driveCimService.Value
                .GetDrives()
                .Where(driveInfo => driveInfo.DriveType == DriveType.Removable)
                .OrderBy(driveInfo => driveInfo.Name);
        }

        private void SelectIfMatchingPath(Node node)
        {
            if (string.IsNullOrWhiteSpace(this.selectedPath))
            {
                return;
            }

            // Full paths are compared ignoring case, so relative or differently cased spellings of
            // the same location still match.
            if (Path.GetFullPath(this.selectedPath).Equals(Path.GetFullPath(node.FileSystemPath), System.StringComparison.OrdinalIgnoreCase))
            {
                node.IsSelected = true;
            }
        }
    }
}
