/*
 * Holds one controller brand's protocols under unique names sorted by name, and loads the brand's
 * icon from its own folder under the resources path. Protocols are added only through
 * AddControllerProtocol, which settles name clashes by driver format and numbering, and may skip
 * protocols that are not quality assured. Both protocol properties read the same sorted list.
 */
namespace Peldevio.ApplicationFramework.Tools.ControllerManager
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.IO;
    using System.Windows.Media;

    using Core.Api.Feature;
    using Peldevio.ApplicationFramework.Interfaces.Constants;
    using Core.Api.Service;
    using Core.Api.Utilities;

    using log4net;

    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.ApplicationFramework.Interfaces;


    public class ControllerBrand : IControllerBrand
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ControllerBrand));

        private readonly string brand;

        private string imagePath;

        private ImageSource imageSource = null;
        private ILazy<IFeatureSecurityService> featureSecurityService;

        private readonly SortedList<string, IControllerProtocol> controllerProtocolList;

        public ControllerBrand(string brand) : this(brand, ServiceContainerCF.GetServiceLazy<IFeatureSecurityService>())
        {
        }

        public ControllerBrand(string brand, ILazy<IFeatureSecurityService> featureSecurityService)
        {
            this.brand = brand;
            this.imagePath = Path.Combine(PeldevioApplication.ResourcesPath, @"ControllerManager");
            // For a brand "Xyz" the path ends in xyz\lib.png; a null brand would throw at ToLower.
            this.imagePath = Path.Combine(this.imagePath, this.brand.ToLower() + @"\lib.png");

            this.controllerProtocolList = new SortedList<string, IControllerProtocol>();

            this.featureSecurityService = featureSecurityService;

            // Reading the property loads the icon once and stores it in the field; the returned
            // value itself is discarded.
            var tmp = this.ImageSource;
        }

        public string Brand
        {
            get => this.brand;
        }

        public string ImagePath
        {
            get => this.imagePath;
            set => this.imagePath = value;
        }

        /// <summary>
        /// Runs from disk on every call: returns null when the file is missing or the converter
        /// throws, and overwrites the imageSource field only on success.
        /// </summary>
        private ImageSource GetImageSource()
        {
            ImageSource result = null;

            if (File.Exists(this.imagePath))
            {
                try
                {
                    result = (ImageSource)TypeDescriptor.GetConverter(typeof(ImageSource)).ConvertFromInvariantString(this.imagePath);
                    this.imageSource = result;
                }
                catch
                {
                    result = null;
                }
            }

            return result;
        }

        public ImageSource ImageSource
        {
            // Each read reloads from imagePath; the setter writes only the field, which this
            // getter does not return.
            get => this.GetImageSource();
            set => this.imageSource = value;
        }

        public IList<IControllerProtocol> ControllerProtocolList => this.controllerProtocolList.Values;
        
        public ObservableCollection<IControllerProtocol> ControllerProtocolCollection
        {
            get
            {
                // A fresh copy is built on every read, so edits to it do not change the brand's
                // list.
                var collection = new ObservableCollection<IControllerProtocol>();
                foreach (var item in this.ControllerProtocolList)
                {
                    collection.Add(item);
                }
                return collection;
            }
        }

        public void AddControllerProtocol(IControllerProtocol controllerProtocol) 
        {
            IControllerProtocol oldControllerProtocol;
            if (this.controllerProtocolList.ContainsKey(controllerProtocol.ProtocolName))
            {
                // An incoming ForceIO protocol whose name is taken is dropped, neither replacing
                // nor being renamed.
                if (controllerProtocol.DriverFormat == DriverFormat.ForceIO)
                {
                    return;
                }
                else if (controllerProtocol.DriverFormat == DriverFormat.Gen2)
                {
                    this.controllerProtocolList.TryGetValue(controllerProtocol.ProtocolName, out oldControllerProtocol);
                    // TryGetValue always succeeds here because the key was just found; a Gen2
                    // newcomer displaces only a ForceIO entry, while an existing Gen2 entry stays
                    // and the newcomer is numbered below.
                    if (oldControllerProtocol.DriverFormat == DriverFormat.ForceIO)
                    {
                        this.controllerProtocolList.Remove(controllerProtocol.ProtocolName);
                    }
                }

                // Picks the first unused numbered suffix, so "Modbus" clashing with "Modbus" and "Modbus
                // (1)" becomes "Modbus (2)".
                if (this.controllerProtocolList.ContainsKey(controllerProtocol.ProtocolName))
                {
                    int sameKeyPresent = 1;
                    while (this.controllerProtocolList.ContainsKey($"{controllerProtocol.ProtocolName} ({sameKeyPresent.ToString()})"))
                    {
                        sameKeyPresent++;
                    }
                    // The new name is written back through the protocol's own ProtocolName setter
                    // before it is used as the key.
                    controllerProtocol.ProtocolName = $"{controllerProtocol.ProtocolName} ({sameKeyPresent.ToString()})";
                }
            }
            
            // This check runs after clash handling, so a rejected protocol may already be renamed
            // or have removed a ForceIO entry.
            if (!(controllerProtocol.IsQualityAssured) && !(this.featureSecurityService.Value.IsActivated<EnableNotQualityAssuredGen2DriversFeature>()))
            {
                return;
            }

            // SortedList.Add throws on a duplicate key; the steps above make the name unique
            // first.
            this.controllerProtocolList.Add(controllerProtocol.ProtocolName, controllerProtocol);
        }
    }
}
