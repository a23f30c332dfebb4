/*
 * Collects ribbon items by region name and shows each region's items in one RibbonView registered
 * with the region manager. Within a region items are keyed by their Text, so adding one with an
 * existing Text replaces the earlier one. Every view is refreshed when the target changes or a
 * project is opened.
 */
using Peldevio.ApplicationFramework.Interfaces;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Core.Api.RibbonView;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.WindowManagement;

namespace Peldevio.ApplicationFramework.Tools.RibbonView
{
    public class RibbonViewServiceIde : IRibbonViewService
    {
        #region Constructor

        public RibbonViewServiceIde()
        {
            this.regions = new Dictionary<string, RegionItem>();

            // The region manager is resolved lazily, but the event broker and project manager are
            // fetched at once, so they must be registered before this service is constructed.
            this.regionManager = ServiceContainerCF.GetServiceLazy<IRegionManager>();

            ServiceContainerCF.GetService<IEventBrokerService>().Subscribe<TargetChangedEvent, TargetChangedEventArgs>(eventArg => this.UpdateRegionItems(), null);
            ServiceContainerCF.GetService<IProjectManager>().ProjectOpened += (s, e) => this.UpdateRegionItems();
        }

        #endregion

        #region Public Method

        public void AddRibbonItem(IRibbonItem ribbonItem)
        {
            RegionItem regionItem;
            // The first item for a region creates its RegionItem; later items for the same region
            // reuse it and therefore share one RibbonView.
            if (this.regions.ContainsKey(ribbonItem.Region))
            {
                regionItem = this.regions[ribbonItem.Region];
            }
            else
            {
                regionItem = new RegionItem();
                this.regions.Add(ribbonItem.Region, regionItem);
            }
            regionItem.AddRibbonItem(ribbonItem);

            // Registration happens on every add, also for regions already seen; the factory always
            // returns the region's single view.
            this.regionManager.Value.RegisterViewWithRegion(ribbonItem.Region, () => regionItem.RibbonView);
        }

        #endregion

        #region Private Method

        private void UpdateRegionItems()
        {
            // Values are copied to a list before refreshing each region's view.
            this.regions.Values
                .ToList()
                .ForEach(itemUpdate => itemUpdate.RibbonView.Update());
        }

        #endregion

        #region Class::RegionItem

        /// <summary>
        /// One region's items and the single view that displays them.
        /// </summary>
        private class RegionItem
        {
            #region Field

            private readonly RibbonView ribbonView = new RibbonView();

            private readonly Dictionary<string, IRibbonItem> dictionaryByText = new Dictionary<string, IRibbonItem>();

            #endregion

            #region Property

            public RibbonView RibbonView
            {
                get { return this.ribbonView; }
            }

            private Dictionary<string, IRibbonItem> DictionaryByText
            {
                get { return this.dictionaryByText; }
            }

            #endregion
            
            #region Public Method

            public void AddRibbonItem(IRibbonItem ribbonItem)
            {
                // Assigning by Text instead of Add lets a duplicate Text overwrite the earlier
                // item without throwing, and the view is then rebuilt from the full set.
                this.DictionaryByText[ribbonItem.Text] = ribbonItem;
            
                this.RibbonView.ReplaceItems(this.DictionaryByText.Values);
            }

            #endregion
        }

        #endregion

        #region Field

        private readonly Dictionary<string, RegionItem> regions;

        private readonly ILazy<IRegionManager> regionManager;

        #endregion
    }
}
