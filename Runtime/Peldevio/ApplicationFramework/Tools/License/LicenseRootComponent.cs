/*
 * Holds a project's license settings as a designer root item: an extended tag limit, the project
 * panel's name and type group, an OEM id, a registry path string, and a map from panel type groups
 * to lists of hardware ids. Each property setter returns early when the new value equals the
 * stored one. Otherwise it stores the value and calls FirePropertyChanged with the property's
 * name. GetPanelTypeGroup finds the group whose list contains a given hardware id. The explicit
 * ILicenseRootComponent members forward to the public properties and the virtual lookup.
 */
using Core.Component.Api.CodeGeneration;
using Core.Component.Api.ComponentModel;
using Core.Component.Api.Instantiation;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.License;
using System;
using System.ComponentModel;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.License
{
    /// <summary>
    /// The named arguments mark this item as single-instance, not deletable, loaded on startup, not
    /// scriptable and always hidden, for whatever designer code reads these attributes.
    /// </summary>
    [DesignerMetadata(typeof(System.ComponentModel.Component), typeof(LicenseRootComponent), AllowMultiple = false, Deletable = false, LoadOnStartup = true, Scriptable = false, AlwaysHidden = true)]
    [PeldevioDesigner("Peldevio.ApplicationFramework.Tools.License.LicenseRootDesigner, ToolsIde", "System.ComponentModel.Design.IRootDesigner")]
    [DesignerPresentation("Functions", null, null, null, null, null, null, null, null)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [CustomTypeCodeDomSerializerOptions(true)]
    [DesignerRuntimeInstantiation(true, true, "LicenseRootComponent")] 
    public class LicenseRootComponent : DesignerItemBase, ILicenseRootComponent
    {
        private int _extendedTagLimit;
        private PanelTypeGroup _projectPanelTypeGroup;
        private int _oemId;
        private string _productFamilyRegistryPath;
        /// <summary>
        /// The constructor creates this map, but the setter accepts any value, including null.
        /// After a null is assigned, GetPanelTypeGroup throws instead of returning a default.
        /// </summary>
        private System.Collections.Generic.Dictionary<PanelTypeGroup, IPanelHardwareIdList> _panelHardwareIDs;
        private string _projectPanelName;


        #region Public Properties


        [PeldevioDefaultValue(0)]
        public int ExtendedTagLimit
        {
            get
            {
                return this._extendedTagLimit;
            }
            set
            {
                // The early return keeps FirePropertyChanged from running when a caller assigns
                // the value already held, so a repeated assignment of 5 raises one notification,
                // not two.
                if (this._extendedTagLimit == value) return;

                this._extendedTagLimit = value;
                FirePropertyChanged("ExtendedTagLimit");
            }
        }

        public string ProjectPanelName
        {
            get { return _projectPanelName; }
            set
            {
                // For strings, == compares contents, so assigning an equal string built elsewhere
                // raises no notification.
                if (_projectPanelName == value) return;

                _projectPanelName = value;
                FirePropertyChanged("ProjectPanelName");
            }
        }

        public PanelTypeGroup ProjectPanelTypeGroup
        {
            get
            {
                return this._projectPanelTypeGroup;
            }
            set
            {
                if (this._projectPanelTypeGroup == value) return;

                this._projectPanelTypeGroup = value;
                FirePropertyChanged("ProjectPanelTypeGroup");
            }
        }

        public int OemId
        {
            get { return _oemId; }
            set
            {
                if (_oemId == value) return;

                _oemId = value;
                FirePropertyChanged("OemId");
            }
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public System.Collections.Generic.Dictionary<PanelTypeGroup, IPanelHardwareIdList> PanelHardwareIDs
        {
            get
            {
                return _panelHardwareIDs;
            }
            set
            {
                // This compares references. Assigning a different dictionary with identical
                // entries still notifies, while adding or removing entries in the current
                // dictionary notifies nothing.
                if (_panelHardwareIDs == value) return;

                _panelHardwareIDs = value;
                FirePropertyChanged("PanelHardwareIDs");
            }
        }

        public string ProductFamilyRegistryPath
        {
            get
            {
                return _productFamilyRegistryPath;
            }
            set
            {
                if (_productFamilyRegistryPath == value) return;

                _productFamilyRegistryPath = value;
                FirePropertyChanged("ProductFamilyRegistryPath");
            }
        }


        #endregion


        #region Constructors


        public LicenseRootComponent()
        {
            // Starting with an empty map lets GetPanelTypeGroup run on a fresh instance, where it
            // returns the default PanelTypeGroup.
            this._panelHardwareIDs = new System.Collections.Generic.Dictionary<PanelTypeGroup, IPanelHardwareIdList>();
        }


        #endregion


        protected virtual PanelTypeGroup GetPanelTypeGroup(int hardwareID)
        {
            // The first entry whose IdList contains the id supplies the result; if no list
            // contains it, FirstOrDefault yields default(PanelTypeGroup). If group A lists {5, 7}
            // and group B lists {7}, id 5 gives A. Id 7 gives whichever group the dictionary
            // enumerates first, and Dictionary does not guarantee that order. An entry whose value
            // is null makes the lookup throw.
            return PanelHardwareIDs
                .Select(x => new { PanelTypeGroup = x.Key, HardwareIDList = x.Value })
                .Where(x => x.HardwareIDList.IdList.Contains(hardwareID))
                .Select(x => x.PanelTypeGroup)
                .FirstOrDefault();

        }
        #region ILicenseRootComponent Members
        
        /// <summary>
        /// Each interface member goes through the public property, so interface callers get the
        /// same equality check and change notification.
        /// </summary>
        int ILicenseRootComponent.ExtendedTagLimit
        {
            get { return this.ExtendedTagLimit; }
            set { this.ExtendedTagLimit = value; }
        }

        string ILicenseRootComponent.ProjectPanelName
        {
            get { return this.ProjectPanelName; }
            set { this.ProjectPanelName = value; }
        }

        PanelTypeGroup ILicenseRootComponent.ProjectPanelTypeGroup
        {
            get { return this.ProjectPanelTypeGroup; }
            set { this.ProjectPanelTypeGroup = value; }
        }

        int ILicenseRootComponent.OemId
        {
            get { return this.OemId; }
            set { this.OemId = value; }
        }

        System.Collections.Generic.Dictionary<PanelTypeGroup, IPanelHardwareIdList> ILicenseRootComponent.PanelHardwareIDs
        {
            get { return this.PanelHardwareIDs; }
            set { this.PanelHardwareIDs = value; }
        }

        /// <summary>
        /// Calling the protected virtual method means an override in a derived class also answers
        /// interface callers.
        /// </summary>
        PanelTypeGroup ILicenseRootComponent.GetPanelTypeGroup(int hardwareID)
        {
            return this.GetPanelTypeGroup(hardwareID);
        }

        string ILicenseRootComponent.ProductFamilyRegistryPath
        {
            get { return this.ProductFamilyRegistryPath; }
            set { this.ProductFamilyRegistryPath = value; }
        }


        #endregion ILicenseRootComponent Members
    }
}
