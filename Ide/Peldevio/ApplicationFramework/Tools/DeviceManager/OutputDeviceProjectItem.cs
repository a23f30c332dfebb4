#region using

using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Common;
using Core.Api.DI;
using Core.Api.Service;

#endregion

namespace Peldevio.ApplicationFramework.Tools.DeviceManager
{
    /// <summary>
    /// A project item representing an output device, e.g. an email.
    /// </summary>
    public class OutputDeviceProjectItem : ProjectItem
    {
        #region Data

        /// <summary>
        /// Not used; FileExtension returns its own literal.
        /// </summary>
        private const string XmlFileExtension = ".xml";
        private Peldevio.ApplicationFramework.Interfaces.IOutputDevice outputDevice;
        /// <summary>
        /// Field that handles this projectItem in case it contains a not serializable device type
        /// </summary>
        private readonly System.Type outputDeviceType;

        #endregion

        #region C'Tors

        /// <summary>
        /// Default parameterless constructor.
        /// </summary>
        public OutputDeviceProjectItem()
        {
        }

        /// <summary>
        /// This CTor is used on adding projectitems, otherwise the Device is loaded from XML 
        /// in Load().
        /// </summary>
        /// <param name="type"></param>
        public OutputDeviceProjectItem(Type type)
        {
            // Stored so DeviceType still answers when the device cannot be serialized or loaded.
            this.outputDeviceType = type;
            CreateNewOutputDevice(type);
        }
        #endregion

        #region Private
        private IObjectSerializer RuntimeSerializer
        {
            get
            {
                // Returns null if the factory service is missing is not handled; a missing factory
                // throws here.
                return ServiceContainerCF.GetServiceSafe<IObjectSerializerFactoryIde>().GetSerializer((ISerializedObjectComponentCreator)null, true);
            }
        }

        /// <summary>
        /// This method will be called after the ProjectItem is created and 
        /// all the rest of the stuff is created.
        /// </summary>
        private void CreateNewOutputDevice(Type type)
        {
            // The type must have a public parameterless constructor and implement both
            // IOutputDevice and INotifyPropertyChanged, or this throws.
            outputDevice = (Peldevio.ApplicationFramework.Interfaces.IOutputDevice)Activator.CreateInstance(type);

            ((INotifyPropertyChanged)outputDevice).PropertyChanged += OnDevicePropertyChanged;

            // The item takes the device's name first; later renames flow from the item to the
            // device through Name.
            this.Name = outputDevice.Name;
        }

        /// <summary>
        /// Projectitem does know nothing about Alias, because the Alias is saved in the device which is
        /// know nothing about Project management stuff.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDevicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // An alias change only renames the item; any other property change marks the item
            // changed for saving.
            if (e.PropertyName == "Alias")
            {
                this.Name = outputDevice.Name;
            }
            else //Only stuff that's not alias is expected to fire serialization notification
            {
                FireItemChanged();
            }
        }

        /// <summary>
        /// The known device type named by the root element of the item's file, or null.
        /// </summary>
        private Type GetSavedDeviceType()
        {
            if (!File.Exists(FilePath))
            {
                return null;
            }

            string rootName;
            try
            {
                using (XmlReader reader = XmlReader.Create(FilePath))
                {
                    rootName = reader.MoveToContent() == XmlNodeType.Element ? reader.LocalName : null;
                }
            }
            catch (XmlException)
            {
                return null;
            }

            return ServiceContainerCF.GetService<ITypeListService>().GetDevices().Select(device => device.Type).FirstOrDefault(type => type.Name == rootName);
        }
        #endregion

        #region Overrides

        /// <summary>
        /// <see cref="ProjectItem.Name"/>
        /// </summary>
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                //Without this check the renaming will cause a loop getting triggered by PropertyChanged event
                if (base.Name == value)
                {
                    // Stops the loop where setting the device name raises PropertyChanged, which
                    // sets Name again.
                    return;
                }

                // Null while a parameterless item is loading, so only the base name is set then.
                if (outputDevice != null)
                {
                    outputDevice.Name = value;
                }

                base.Name = value;
                FireItemChanged();
            }
        }

        /// <summary>
        /// <see cref="ProjectItem.FileExtension"/>
        /// </summary>
        public override string FileExtension
        {
            get
            {
                return ".xml";
            }
        }

        /// <summary>
        /// <see cref="ProjectItem.ContainedObject"/>
        /// </summary>
        public override object ContainedObject
        {
            get
            {
                return this.outputDevice;
            }
        }

        /// <summary>
        /// Prefers the type given at construction, then the loaded device's runtime type, else
        /// null.
        /// </summary>
        public Type DeviceType
        {
            get
            {
                if (outputDeviceType != null)
                {
                    return outputDeviceType;
                }
                if (ContainedObject != null)
                {
                    return ContainedObject.GetType();
                }
                else
                {
                    return outputDeviceType;
                }
            }
        }
        #endregion

        #region ProjectItem overrides
        /// <summary>
        /// Loads the outputDevice
        /// This method is called by ProjectItem.Load() and is only
        /// used to load the hole outputDevice like Email,Fax or SNMP
        /// </summary>
        protected override void Load()
        {
            if (RuntimeSerializer != null)
            {
                // Save writes the device with its own type, so the root element of the file names
                // that type. It is read as the known device of that name; a missing file or one of
                // no known device leaves the device null.
                Type deviceType = GetSavedDeviceType();
                if (deviceType != null)
                {
                    this.outputDevice =
                    OutputDeviceSerializerHelper.Load(this.FilePath, deviceType);
                }

                // Null after a failed or skipped load, leaving the item without a device and
                // without change tracking.
                if (this.outputDevice != null)
                {
                    ((INotifyPropertyChanged)outputDevice).PropertyChanged += OnDevicePropertyChanged;

                    this.Name = outputDevice.Name;
                }
            }

            base.Load();
        }

        /// <summary>
        /// Saves the outputDevice
        /// This method is called by ProjectItem.Save() and is used to save the whole outputDevice
        /// </summary>
        protected override void Save()
        {
            //If file already exists, but we got no real change of the date, we skip this save
            if (!SaveNeededAndPossible(FolderPath, Filename))
            {
                // Skips writing when nothing changed or the target cannot be written.
                return;
            }

            if (this.RuntimeSerializer != null && this.outputDevice != null)
            {
                // Serializes with the runtime type, so a derived device saves its own fields; a
                // null device is not written.
                OutputDeviceSerializerHelper.Save(this.FilePath, this.outputDevice.GetType(), this.outputDevice);
            }

            base.Save();
        }


        /// <summary>
        /// See <see cref="ProjectItem.Delete"/>
        /// </summary>
        protected override void Delete()
        {
            // Removes the XML file before the base deletion; a missing file is not an error.
            if (File.Exists(this.FilePath))
            {
                File.Delete(this.FilePath);
            }

            base.Delete();
        }

        /// <summary>
        /// Gets the Type of the containing class, used for resolving the corresponding icon.
        /// Inherntiance is maintained and used to find the icon.
        /// </summary>
        /// <returns>Type containedObject</returns>
        protected override Type GetIconAttributeType()
        {
            if (outputDevice == null)
            {
                // Null lets the base fall back to a default icon when no device was loaded.
                return null;
            }

            return outputDevice.GetType();
        }
        #endregion
    }
}
