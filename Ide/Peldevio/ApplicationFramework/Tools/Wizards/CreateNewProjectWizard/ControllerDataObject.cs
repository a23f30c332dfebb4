/*
 * Keeps the brand and protocol lists behind a controller-selection wizard page, along with the
 * brand and protocol the user has picked. Setting Terminal starts the work. The controller manager
 * service is asked for the brands that terminal supports, and each brand is given its sorted
 * protocols. If none come back, a fixed list of brands is used instead. After a rebuild from the
 * service, the earlier choice is restored by matching names, and if that fails the "LSIS" brand is
 * chosen. Listeners hear about changes through the PropertyChanged event, which is implemented
 * explicitly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ControllerManager;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.Wizards.CreateNewProjectWizard
{
    public class ControllerDataObject : INotifyPropertyChanged
    {
        private BindingList<BrandInfo> brandInfos;
        private BrandInfo selectedBrandInfo;
        /// <summary>
        /// Stored as the interface type, while SelectedProtocolInfo reads and writes it as
        /// ControllerProtocol.
        /// </summary>
        private IControllerProtocol selectedProtocolInfo;
        private PropertyChangedEventHandler propertyChanged;
        private ITerminal terminal;

        public ControllerDataObject()
        {
            // The list starts out empty, not null, so the rebuild methods can call Clear and Add
            // before any list has been assigned.
            BrandInfos = new BindingList<BrandInfo>();
        }

        public ITerminal Terminal
        {
            get
            {
                return terminal;
            }
            set
            {
                // Assigning the same reference again does nothing, so the list is not rebuilt and
                // the selection is kept.
                if ((object)terminal == value)
                    return;

                terminal = value;

                // The fixed list is used only when the service is missing (null) or returns no
                // brands.
                if (UpdateControllerWithTerminalSupportedController())
                    return;

                CreateDefaultBrandControllerList();
            }
        }

        public BindingList<BrandInfo> BrandInfos
        {
            get
            {
                return brandInfos;
            }
            set
            {
                // Putting a new list in place raises no PropertyChanged notification.
                if ((object)brandInfos == value)
                    return;

                brandInfos = value;
            }
        }

        /// <summary>
        /// Returns true only when the service gave at least one brand and the list was rebuilt from
        /// those brands.
        /// </summary>
        private bool UpdateControllerWithTerminalSupportedController()
        {
            IList<IControllerBrand> supportedBrand = new List<IControllerBrand>();
            IControllerManagerService ctrlManagerService = ServiceContainerCF.GetServiceSafe<IControllerManagerService>();
            if (ctrlManagerService != null)
                supportedBrand = ctrlManagerService.GetControllerBrandAndTargetCollection(terminal);

            if (supportedBrand.Count == 0)
                return false;

            UpdateControllerWithSupportedControllers(supportedBrand, ctrlManagerService);

            return true;
        }

        private void UpdateControllerWithSupportedControllers(IList<IControllerBrand> controllerBrands, IControllerManagerService controllerManager)
        {
            BrandInfo brandInfo = null;

            // The names are saved before Clear because the selected objects belong to the old
            // list; they are matched again by name later.
            string currentBrand = SelectedBrandInfo == null
                ? string.Empty
                : SelectedBrandInfo.BrandName;
            string currentProtocol = SelectedProtocolInfo == null
                ? string.Empty
                : SelectedProtocolInfo.DriverName;

            BrandInfos.Clear();
            foreach (var brand in controllerBrands)
            {
                brandInfo = new BrandInfo(brand.Brand, brand.ImagePath);
                brandInfo.ControllerProtocols = controllerManager.GetSortedProtocolListForBrandAndTarget(brand.Brand, terminal);
                BrandInfos.Add(brandInfo);
            }

            // The notification is raised before reselection, so listeners bind to the new list
            // first and then receive the selection changes.
            FirePropertyChanged("BrandInfos");

            // For example, if SIEMENS and OMRON_RPC were selected and the new SIEMENS entry lists
            // a protocol with DriverName OMRON_RPC, both are selected again; if not, the default
            // selection is used.
            if (UpdateControllerSelection(currentBrand, currentProtocol))
                return;

            CreateDefaultControllerList();
        }

        public BrandInfo SelectedBrandInfo
        {
            get
            {
                return selectedBrandInfo;
            }
            set
            {
                if ((object)selectedBrandInfo == value)
                    return;

                selectedBrandInfo = value;
                FirePropertyChanged("SelectedBrandInfo");
            }
        }

        public ControllerProtocol SelectedProtocolInfo
        {
            get
            {
                // Returns null if the stored protocol is not a ControllerProtocol.
                return selectedProtocolInfo as ControllerProtocol;
            }
            set
            {
                // Compares references, so an equal but different protocol object still replaces
                // the old one and raises the event.
                if ((object)selectedProtocolInfo == value)
                    return;

                selectedProtocolInfo = value;
                FirePropertyChanged("SelectedProtocolInfo");
            }
        }

        private bool UpdateControllerSelection(string brand, string protocol)
        {
            // With no earlier brand or protocol there is nothing to restore, so the caller moves
            // on to the default selection.
            if (String.IsNullOrEmpty(brand) || String.IsNullOrEmpty(protocol))
                return false;

            // String.Compare here is case-sensitive and depends on the current culture, so names
            // must match exactly, including case.
            var brandInfo = BrandInfos.FirstOrDefault(bi => String.Compare(bi.BrandName, brand) == 0);
            if (brandInfo == null)
                return false;

            var protocolInfo = brandInfo.ControllerProtocols.FirstOrDefault(pi => String.Compare(pi.DriverName, protocol) == 0);

            if (protocolInfo == null)
                return false;

            // The selection only changes once both the brand and the protocol are found; on any
            // failure it stays as it was.
            SelectedBrandInfo = brandInfo;
            SelectedProtocolInfo = protocolInfo as ControllerProtocol;

            return true;
        }

        private void CreateDefaultControllerList()
        {
            foreach (BrandInfo brandInfo in BrandInfos)
            {
                // Only the first brand named "LSIS" is chosen; if there is none, the selection is
                // left unchanged.
                if (brandInfo.BrandName == "LSIS")
                {
                    SelectedBrandInfo = brandInfo;
                    // If LSIS has no protocols, the protocol chosen before stays selected.
                    if (brandInfo.ControllerProtocols.Count > 0)
                        SelectedProtocolInfo = brandInfo.ControllerProtocols[0] as ControllerProtocol;

                    break;
                }
            }
        }

        #region createdefaultbrandcontrollerlist
        /// <summary>
        /// The list is rebuilt without using the service. The selection is not changed and no
        /// PropertyChanged is raised, but the BindingList itself reports the Clear and Add calls.
        /// </summary>
        private void CreateDefaultBrandControllerList()
        {
            BrandInfo mitsubishiInfo;
            BrandInfo siemensInfo;
            BrandInfo lsisInfo;
            BrandInfo omronInfo;
            BrandInfo delta_v2;

            BrandInfos.Clear();

            //MITSUBISHI
            mitsubishiInfo = new BrandInfo("MITSUBISHI", string.Empty);
            // Each protocol is made from three strings; the third names a brand.
            mitsubishiInfo.ControllerProtocols.Add(new ControllerProtocol("MITSUBISHI_FXSERIES", "MITSUBISHI_FXSERIES", "MITSUBISHI"));
            mitsubishiInfo.ControllerProtocols.Add(new ControllerProtocol("SIEMENS_S7_200", "SIEMENS_S7_200", "SIEMENS"));

            //SIEMENS
            siemensInfo = new BrandInfo("SIEMENS", string.Empty);
            siemensInfo.ControllerProtocols.Add(new ControllerProtocol("LSIS_LS", "LSIS_LS", "LSIS"));
            siemensInfo.ControllerProtocols.Add(new ControllerProtocol("OMRON_RPC", "OMRON_RPC", "OMRON"));
            siemensInfo.ControllerProtocols.Add(new ControllerProtocol("DELTA_DRV_04", "DELTA_DRV_04", "DELTA_V2"));

            //LSIS
            lsisInfo = new BrandInfo("LSIS", string.Empty);

            //OMRON
            omronInfo = new BrandInfo("OMRON", string.Empty);
            omronInfo.ControllerProtocols.Add(new ControllerProtocol("DELTA_DRV_40_80", "DELTA_DRV_40_80", "DELTA_V5"));

            //DELTA_V2
            delta_v2 = new BrandInfo("DELTA_V2", string.Empty);

            //Add to collection of brand info
            BrandInfos.Add(delta_v2);
            // Brands are added in a fixed order that differs from the order they are built in
            // above; LSIS and DELTA_V2 are added with no protocols.
            BrandInfos.Add(mitsubishiInfo);
            BrandInfos.Add(omronInfo);
            BrandInfos.Add(lsisInfo);
            BrandInfos.Add(siemensInfo);
        }
        #endregion

        protected virtual void FirePropertyChanged(string changedPropertyName)
        {
            // Does nothing when no handler is subscribed.
            if (this.propertyChanged != null)
                this.propertyChanged(this, new PropertyChangedEventArgs(changedPropertyName));
        }

        #region INotifyPropertyChanged members

        /// <summary>
        /// Because the event is implemented explicitly, handlers can only subscribe through an
        /// INotifyPropertyChanged reference.
        /// </summary>
        event PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                this.propertyChanged += value;
            }

            remove
            {
                this.propertyChanged -= value;
            }
        }
        #endregion
    }
}
