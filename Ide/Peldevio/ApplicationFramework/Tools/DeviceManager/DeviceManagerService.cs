/*
 * Keeps a single device manager project item in the project and files output device project items
 * under it, using its name as their group. The manager item is looked up through the project item
 * finder service and is created and added through the project manager service when first needed.
 * Default devices come from the type list service: each one marked to load on startup is added
 * unless a project item of that device type already exists. When the finder service is missing,
 * the manager item reads as absent and no device type counts as already added.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;

#endregion

namespace Peldevio.ApplicationFramework.Tools.DeviceManager
{
    /// <summary>
    /// Manages devices.
    /// </summary>
    public class DeviceManagerService : IDeviceManagerService
    {
        #region Fields
        private List<Type> alreadyAddedDeviceTypes;
        #endregion

        #region C'Tors

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceManagerService"/> class.
        /// </summary>
        public DeviceManagerService()
        {
            alreadyAddedDeviceTypes = new List<Type>();
        }

        #endregion

        #region Protected
        /// <summary>
        /// Gets the device manager project item.
        /// </summary>
        /// <value>The device manager project item.</value>
        protected virtual IProjectItem DeviceManagerProjectItem
        {
            get
            {
                // Each read can add a new manager item to the project when none is found, so this
                // getter has a side effect.
                return GetDeviceManagerProjectItemAddIfNeeded();
            }
        }

        private IProjectManager ProjectManager => ServiceContainerCF.GetService<IProjectManager>();

        private DeviceManagerProjectItem GetDeviceManagerProjectItemAddIfNeeded()
        {
            DeviceManagerProjectItem device = GetDeviceManagerProjectItem();
            if (device == null)
            {
                device = new DeviceManagerProjectItem();
                // The new item is returned even when no project manager is available to add it.
                AddProjectItem(device);
            }
            return device;
        }

        private void AddProjectItem(IProjectItem projectItem)
        {
            // ProjectManager resolves the service on every access; with no service registered,
            // adding an item does nothing.
            if (ProjectManager == null)
            {
                return;
            }

            ProjectManager.AddProjectItem(projectItem);
        }

        /// <summary>
        /// Creates a set of output devices.
        /// </summary>
        protected virtual bool CreateDefaultDevices()
        {
            bool addedDevice = false;

            foreach (IDesignerInfo deviceInfo in ServiceContainerCF.GetService<ITypeListService>().GetDevices())
            {
                // The check asks the project rather than keeping local state, so a type that is
                // already present is skipped. If two entries share a type, the second is skipped
                // once the first is in the project.
                if (deviceInfo.Metadata.LoadOnStartup && !IsDeviceOfTypeAlreadyAdded(deviceInfo.Type))
                {
                    AddDevice(deviceInfo.Type);
                    addedDevice = true;
                }
            }
            // True when at least one device was added on this call, false when every startup
            // device already existed or none is marked.
            return addedDevice;
        }
        #endregion

        #region Private

        private DeviceManagerProjectItem GetDeviceManagerProjectItem()
        {
            var service = ServiceContainerCF.GetServiceSafe<IProjectItemFinder>();
            if (service != null)
            {
                // Matches only the exact DeviceManagerProjectItem type, so a derived class is not
                // found.
                var items = service.GetProjectItems(item => item.GetType() == typeof(DeviceManagerProjectItem));
                for (int i = 0; i < items.Length; i++)
                {
                    // The loop returns on its first pass, giving the first match or null when the
                    // array is empty.
                    return items[i] as DeviceManagerProjectItem;
                }
            }
            return null;
        }

        private bool IsDeviceOfTypeAlreadyAdded(Type deviceType)
        {
            IProjectItemFinder itemFinder = ServiceContainerCF.GetServiceSafe<IProjectItemFinder>();
            if (itemFinder != null)
            {
                // Device types are compared with ==, so an item holding a subclass of deviceType
                // does not count as the same type.
                return itemFinder.GetProjectItems(item => item is OutputDeviceProjectItem && ((OutputDeviceProjectItem)item).DeviceType == deviceType).Any();
            }
            else
            {
                return false;
            }
        }        

        /// <summary>
        /// Adds the device.
        /// </summary>
        protected virtual void AddDevice(Type deviceType)
        {
            // The manager item must exist first, because it supplies both the free name and the
            // group for the new device.
            IProjectItem device = GetDeviceManagerProjectItemAddIfNeeded();

            var item = new OutputDeviceProjectItem(deviceType);

            // The name starts as the device's own default name; GetNextFreeName turns a duplicate
            // into a distinct one, and setting Name also writes it back to the device.
            string name = device.GetNextFreeName(item.Name);
            item.Name = name;
            item.IsAlwaysHidden = true;
            ((IProjectItem)item).Group = device.Name;
            AddProjectItem(item);
        }

        /// <summary>
        /// Deletes a device.
        /// </summary>
        /// <param name="outputDeviceProjectItem">The projectItem to delete</param>
        protected virtual void DeleteDevice(IProjectItem outputDeviceProjectItem)
        {
            ((IProjectItem)GetDeviceManagerProjectItem()).DeleteChildItem(outputDeviceProjectItem);
        }

        /// <summary>
        /// Gets an IList of OutputDeviceProjectItems.
        /// </summary>
        /// <returns>IList</returns>
        protected virtual IList<IProjectItem> OutputDeviceProjectItems
        {
            get
            {
                DeviceManagerProjectItem device = GetDeviceManagerProjectItem();

                if (device == null)
                {
                    // With no manager item this returns an empty list instead of null and, unlike
                    // DeviceManagerProjectItem, does not create one.
                    return new List<IProjectItem>();
                }
                else
                {
                    return device.ProjectItems;
                }
            }
        }

        /// <summary>
        /// Gets an output device of the given type.
        /// </summary>
        /// <typeparam name="T">Outputdevice type</typeparam>
        /// <returns>An outputdevice of the given type</returns>
        protected T GetOutputDevice<T>() where T : class
        {
            foreach (IProjectItem currentItem in OutputDeviceProjectItems)
            {
                // Takes the first device assignable to T, in project item order; it is returned
                // only if it is also an IOutputDevice, otherwise the result is null.
                if (currentItem.ContainedObject is T device)
                {
                    return (device as IOutputDevice) as T;
                }
            }

            // Returns null when this lookup finds no match.
            return null;
        }
        #endregion

        #region IDeviceManagerService implementation
        /// <summary>
        /// These explicit members only forward to the protected virtual ones, so overrides in a
        /// derived class also apply to calls made through IDeviceManagerService.
        /// </summary>
        IProjectItem IDeviceManagerService.DeviceManagerProjectItem
        {
            get
            {
                return DeviceManagerProjectItem;
            }
        }

        bool IDeviceManagerService.CreateDefaultDevices()
        {
            return CreateDefaultDevices();
        }

        void IDeviceManagerService.AddDevice(Type deviceType)
        {
            AddDevice(deviceType);
        }

        void IDeviceManagerService.DeleteDevice(IProjectItem outputDeviceProjectItem)
        {
            DeleteDevice(outputDeviceProjectItem);
        }

        IList<IProjectItem> IDeviceManagerService.OutputDeviceProjectItems
        {
            get
            {
                return OutputDeviceProjectItems;
            }
        }

        T IDeviceManagerService.GetOutputDevice<T>()
        {
            return GetOutputDevice<T>();
        }
        #endregion
    }
}
