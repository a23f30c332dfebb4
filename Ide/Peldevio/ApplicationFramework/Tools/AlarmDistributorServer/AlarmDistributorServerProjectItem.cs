/*
 * Project item for an alarm distributor server. When built by name, it makes sure a root designer
 * item exists and registers each device type from the type list service with the device manager
 * service. On deletion it removes the root item and every child of the device manager's project
 * item before the base deletion runs. The root item is found on each access by way of an address
 * book from the global reference service.
 */
using Core.Api.GlobalReference;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using System.Collections.Generic;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.AlarmDistributorServer
{
    public class AlarmDistributorServerProjectItem : DesignerProjectItem
    {
        /// <summary>
        /// Cached device manager service; it stays null until a lookup succeeds, so later accesses
        /// retry the lookup.
        /// </summary>
        private IDeviceManagerService m_DeviceManagerService;
        /// <summary>
        /// Creates no root item and registers no devices; only the named constructor does that
        /// work.
        /// </summary>
        public AlarmDistributorServerProjectItem()
        {

        }

        public AlarmDistributorServerProjectItem(string name)
            : base(name, typeof(AlarmDistributorServer))
        {
            // The root item is created before devices are added, and both steps run only when the
            // item is built by name.
            CreateVariableManagerProjectItem();
            AddAlarmDistributorServerVariable();
        }

        /// <summary> 
        /// 삭제시 발생되는 이벤트
        /// </summary>
        protected override void NotifyToBeDeleted()
        {
            // Order on deletion: first the root item, then the device items, then the base
            // notification.
            CheckVariableManagerProjectItem();

            DeleteAlarmDistributor();

            base.NotifyToBeDeleted();
        }

        internal static IProjectItem AlarmDistributorRootProjectItem
        {
            get
            {
                IProjectItemFinder projectItemFinder = ServiceContainerCF.GetServiceSafe<IProjectItemFinder>();
                IGlobalReferenceService globalReference = ServiceContainerCF.GetServiceSafe<IGlobalReferenceService>();
                // A missing service or a missing address book gives null here.
                if ((projectItemFinder == null) || (globalReference == null))
                    return null;

                IAddressBook addressBook = globalReference.GetObject<IAddressBook>(global::dgk.aair(157997));
                if (addressBook == null)
                    return null;

                return projectItemFinder.GetProjectItem(addressBook);
            }
        }

        private void CreateVariableManagerProjectItem()
        {
            // Skips creation when a root item already exists, so a second server item does not add
            // a duplicate root.
            if (AlarmDistributorRootProjectItem != null)
                return;

            IProjectManager project = ServiceContainerCF.GetService<IProjectManager>();
            foreach (ITypeInfo info in project.Project.GetDesignerTypeInfoList())
            {

                // Only the first designer type whose short type name equals the looked-up string
                // is added, and then the loop stops.
                if (info.Type.Name == global::dgk.aair(157975))
                {
                    project.AddNewDesigner(info.Type, true, true);
                    break;
                }
            }
        }

        private void CheckVariableManagerProjectItem()
        {
            this.ProjectManager.Project.DeleteChildItem(AlarmDistributorRootProjectItem);
        }


        /// <summary> 
        /// 등록된 모든 Device를 추가한다.
        /// </summary>
        private void AddAlarmDistributorServerVariable()
        {
            // Each device type goes through AddDevice, which skips types already present.
            List<IDesignerInfo> deviceInfos = ServiceContainerCF.GetService<ITypeListService>().GetDevices();
            foreach (ITypeInfo deviceInfo in deviceInfos)
                AddDevice(deviceInfo.Type);
        }

        /// <summary>
        /// Device를 추가한다.
        /// </summary>
        /// <param name="deviceType"> Device의 Type정보 </param>
        private void AddDevice(System.Type deviceType)
        {
            if ((DeviceManagerService != null) && !IsExistDevice(deviceType))
                DeviceManagerService.AddDevice(deviceType);
        }

        /// <summary>
        /// Device가 존재하는지 확인
        /// </summary>
        /// <param name="deviceType"> Device의 Type정보 </param>
        /// <returns></returns>
        private bool IsExistDevice(System.Type deviceType)
        {
            // A device counts as present when some output device item holds an object of exactly
            // this type; subclasses do not match.
            return (from IProjectItem item in DeviceManagerService.OutputDeviceProjectItems where item.ContainedObject.GetType() == deviceType select item) .Count() > 0;
        }

        /// <summary>
        ///  AlarmDistributorServer를 삭제할시 DeviceManagerProjectItem을 삭제한다.
        /// </summary>
        private void DeleteAlarmDistributor()
        {
            if (DeviceManagerService == null)
                return;

            // Always deletes the first child and re-reads the array, so the loop ends only when
            // each delete shrinks ProjectItems.
            while (DeviceManagerService.DeviceManagerProjectItem.ProjectItems.Length > 0)
                this.ProjectManager.Project.DeleteChildItem(m_DeviceManagerService.DeviceManagerProjectItem.ProjectItems[0]);
        }

        /// <summary>
        /// Device 장치의 정보를 가지고 있는 DeviceManergerService
        /// </summary>
        private IDeviceManagerService DeviceManagerService
        {
            get
            {
                // When the service is unavailable this stays null, and AddDevice and
                // DeleteAlarmDistributor then skip their work.
                if (this.m_DeviceManagerService == null)
                    this.m_DeviceManagerService = ServiceContainerCF.GetServiceSafe<IDeviceManagerService>();

                return this.m_DeviceManagerService;
            }

        }
    }
}
