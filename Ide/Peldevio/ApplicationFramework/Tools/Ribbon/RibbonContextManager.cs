/*
 * Keeps the ribbon's contextual tabs and their content in step with the global selection and with
 * object changes. The constructor hooks handlers onto the ribbon control, the selection service,
 * the object notification service and the ribbon options, and picks an IRibbonStrategy from the
 * configured RibbonStrategy value. Selection changes go to that strategy, which is constructed
 * with this manager; the explicit IRibbonContextManager members expose what it can use: fetching
 * and showing containers for a selection, finding the default context and selecting a tab. Tab
 * changes, re-enabled updates and delayed object changes all end in UpdateCurrentContent, which
 * refreshes only the containers on the selected tab.
 */
namespace Peldevio.ApplicationFramework.Tools.Ribbon
{
    public partial class RibbonContextManager : IRibbonContextManager
    {
        public RibbonContextManager(Peldevio.ApplicationFramework.Controls.Ribbon.RibbonControl ribbonControl)
        {
            _ribbonControl = ribbonControl;

            // The ribbon control is subscribed unconditionally; each service subscription below is
            // skipped when that service is not registered.
            _ribbonControl.TabChanged += new System.EventHandler<Peldevio.ApplicationFramework.Controls.Ribbon.RibbonTabChangedEventArgs>(OnTabChanged);
            _ribbonControl.UpdateContentEnabledChanged += new System.EventHandler(OnUpdateContentEnabledChanged);

            // Reading SelectionService here also caches the service in jta, which
            // OnSelectionChanged then reads directly instead of going through the property.
            if (SelectionService != null)
                SelectionService.SelectionChanged += new System.EventHandler(OnSelectionChanged);

            if ((object)ObjectNotificationService != null)
            {
                ObjectNotificationService.DelayedObjectChangedOnSelectionChanged += new Peldevio.ApplicationFramework.Interfaces.ObjectChangedEventHandler(OnDelayedObjectChangedOnSelectionChanged);
                ObjectNotificationService.DelayedObjectChangedOnIdle += new Peldevio.ApplicationFramework.Interfaces.ObjectChangedEventHandler(OnDelayedObjectChangedOnIdle);
            }

            if ((object)IDEOptionsService != null)
            {
                // The returned options instance is used for the initial strategy choice, for later
                // strategy changes and for the quick access toolbar layout.
                RibbonOptions ribbonOptions = IDEOptionsService.AddOption<RibbonOptions>();

                System.ComponentModel.INotifyPropertyChanged notifyPropertyChanged = ribbonOptions;
                if (notifyPropertyChanged == default) return;

                notifyPropertyChanged.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnRibbonOptionsPropertyChanged);

                // default is SimpleRibbonStrategy, the enum's first member; any other value
                // selects GotoDefaultRibbonStrategy. OnRibbonOptionsPropertyChanged applies the
                // same rule when the option changes.
                if (ribbonOptions.RibbonStrategy == default)
                    _ribbonStrategy = new Strategies.SimpleRibbonStrategy(this);
                else
                    _ribbonStrategy = new Strategies.GotoDefaultRibbonStrategy(this);

                LoadQuickAccessToolbar(ribbonOptions);
            }
            else
                _ribbonStrategy = new Strategies.SimpleRibbonStrategy(this);
        }

        private readonly Peldevio.ApplicationFramework.Controls.Ribbon.RibbonControl _ribbonControl;
        private Strategies.IRibbonStrategy _ribbonStrategy;
        /// <summary>
        /// Cache for the selection service, filled by the first lookup through SelectionService
        /// that returns a non-null service.
        /// </summary>
        private System.ComponentModel.Design.ISelectionService jta;

        /// <summary>
        /// Only the selection service is cached; the options, notification and provider services
        /// are looked up again on every access.
        /// </summary>
        private System.ComponentModel.Design.ISelectionService SelectionService => jta ?? (jta = Core.Api.Service.ServiceContainerCF.GetServiceSafe<Interfaces.IGlobalSelectionService>());
        private Interfaces.IIDEOptionsService IDEOptionsService => Core.Api.Service.ServiceContainerCF.GetServiceSafe<Interfaces.IIDEOptionsService>();
        private Interfaces.IObjectNotificationService ObjectNotificationService => Core.Api.Service.ServiceContainerCF.GetServiceSafe<Interfaces.IObjectNotificationService>();
        protected virtual Interfaces.IRibbonContextProviderService RibbonContextProviderService => Core.Api.Service.ServiceContainerCF.GetService<Interfaces.IRibbonContextProviderService>();

        /// <summary>
        /// Asks the provider service for every container matching the selection, puts them on the
        /// ribbon in place of the current contextual ones, and returns that same list to the
        /// caller.
        /// </summary>
        protected virtual System.Collections.Generic.List<Peldevio.ApplicationFramework.Interfaces.IRibbonContextContainer> SetVisibleContextContainersForSelection(System.Collections.ICollection selection)
        {
            var ribbonContextContainers = RibbonContextProviderService.GetRibbonContextContainers(selection);
            SetContextualRibbonContainers(ribbonContextContainers);

            return ribbonContextContainers;
        }

        private void SetContextualRibbonContainers(System.Collections.Generic.List<Peldevio.ApplicationFramework.Interfaces.IRibbonContextContainer> ribbonContextContainers)
        {
            try
            {
                // Updates are switched off while old containers are removed and new ones added, so
                // UpdateContent does not run against a half-replaced set; the finally block
                // restores the flag even if adding throws.
                _ribbonControl.IsUpdateContentEnabled = false;

                _ribbonControl.RemoveContextualRibbonContainers();
                _ribbonControl.AddContextualRibbonContainers(ribbonContextContainers);
            }
            finally
            {
                _ribbonControl.IsUpdateContentEnabled = true;
            }
        }

        /// <summary>
        /// The whole selection collection is passed as the single object argument the provider
        /// service takes.
        /// </summary>
        protected virtual string GetDefaultRibbonContext(System.Collections.ICollection selection)
            => RibbonContextProviderService.GetDefaultRibbonContext(selection);

        protected virtual Microsoft.Windows.Controls.Ribbon.RibbonTab SelectedRibbonTab
        {
            get => _ribbonControl.SelectedRibbonTab;
            set => _ribbonControl.SelectedRibbonTab = value;
        }

        protected virtual void SelectRibbonTab(string name) => _ribbonControl.SelectRibbonTab(name);

        /// <summary>
        /// Works on the contextual containers the ribbon currently shows, not on a freshly computed
        /// set.
        /// </summary>
        private void UpdateCurrentContent()
        {
            var ribbonContextContainers = _ribbonControl.GetCurrentContextualRibbonContainers();
            UpdateContent(ribbonContextContainers);
        }

        protected virtual void UpdateContent(System.Collections.Generic.IList<Peldevio.ApplicationFramework.Interfaces.IRibbonContextContainer> ribbonContextContainers)
        {
            // Returns at once while SetContextualRibbonContainers has updates switched off.
            if (_ribbonControl.IsUpdateContentEnabled == default) return;

            foreach (var ribbonContextContainer in ribbonContextContainers)
            {
                // Only containers whose TabName equals the selected tab's Name are refreshed; with
                // no tab selected none are, but the ribbon-wide UpdateContent below still runs.
                // For example, with containers on tabs Format and Design and Design selected, only
                // the Design container updates.
                if (_ribbonControl.SelectedRibbonTab == default || ribbonContextContainer.TabName != _ribbonControl.SelectedRibbonTab.Name)
                    continue;

                ribbonContextContainer.UpdateContent();
            }

            _ribbonControl.UpdateContent();
        }

        /// <summary>
        /// Reads false when there is no ribbon control.
        /// </summary>
        protected virtual bool IsRibbonMinimized
            => _ribbonControl != null ? ((Microsoft.Windows.Controls.Ribbon.Ribbon)_ribbonControl).IsMinimized : false;

        private void LoadQuickAccessToolbar(RibbonOptions ribbonOptions)
        {
            if (_ribbonControl == default)
                return;

            // The layout is a semicolon-separated list of element names; the default
            // "Save;New;Open;Undo;Relay" yields five entries, and an empty layout yields one empty
            // entry.
            string[] strArray = ribbonOptions.QuickAccessToolbarLayout.Split(';');
            _ribbonControl.LoadQuickAccessToolbarElements(strArray);
        }

        private void OnTabChanged(object sender, Peldevio.ApplicationFramework.Controls.Ribbon.RibbonTabChangedEventArgs e) => UpdateCurrentContent();
        private void OnUpdateContentEnabledChanged(object sender, System.EventArgs e)
        {
            // A change to disabled is ignored; a refresh runs only when the flag now reads true.
            if (_ribbonControl.IsUpdateContentEnabled == default)
                return;

            UpdateCurrentContent();
        }

        private void OnSelectionChanged(object sender, System.EventArgs e)
        {
            // Uses the cached jta directly; with nothing cached, all contextual containers are
            // removed and the strategy is not asked.
            if (jta == null)
            {
                _ribbonControl.RemoveContextualRibbonContainers();
                return;
            }

            // An empty selection reaches the strategy as an empty array with a null primary
            // selection, without calling GetSelectedComponents.
            if (jta.SelectionCount == default)
                _ribbonStrategy.Update(new object[0], null);
            else
            {
                var selectedComponents = jta.GetSelectedComponents();
                _ribbonStrategy.Update(selectedComponents, jta.PrimarySelection);
            }
        }

        /// <summary>
        /// Both delayed notifications, the one after a selection change and the one on idle, only
        /// refresh the containers already shown.
        /// </summary>
        private void OnDelayedObjectChangedOnSelectionChanged(object sender, System.EventArgs e) => UpdateCurrentContent();
        private void OnDelayedObjectChangedOnIdle(object sender, System.EventArgs e) => UpdateCurrentContent();

        private void OnRibbonOptionsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (!(sender is RibbonOptions ribbonOptions)) return;

            // Only a RibbonStrategy change replaces the strategy; a new instance is created each
            // time rather than reusing the old one.
            if (e.PropertyName == "RibbonStrategy")
                if (ribbonOptions.RibbonStrategy == default)
                    _ribbonStrategy = new Strategies.SimpleRibbonStrategy(this);
                else
                    _ribbonStrategy = new Strategies.GotoDefaultRibbonStrategy(this);
        }

        /// <summary>
        /// The explicit interface members forward to the protected virtual ones, so overrides in
        /// derived classes also apply to calls made through IRibbonContextManager.
        /// </summary>
        bool IRibbonContextManager.IsRibbonMinimized => IsRibbonMinimized;
        Microsoft.Windows.Controls.Ribbon.RibbonTab IRibbonContextManager.SelectedRibbonTab { get => SelectedRibbonTab; set => SelectedRibbonTab = value; }
        Interfaces.IRibbonContextProviderService IRibbonContextManager.RibbonContextProviderService => RibbonContextProviderService;
        string IRibbonContextManager.GetDefaultRibbonContext(System.Collections.ICollection a) => GetDefaultRibbonContext(a);
        System.Collections.Generic.List<Peldevio.ApplicationFramework.Interfaces.IRibbonContextContainer> IRibbonContextManager.SetVisibleContextContainersForSelection(System.Collections.ICollection a) => SetVisibleContextContainersForSelection(a);
        void IRibbonContextManager.UpdateContent(System.Collections.Generic.List<Peldevio.ApplicationFramework.Interfaces.IRibbonContextContainer> a) => UpdateContent(a);
        void IRibbonContextManager.SelectRibbonTab(string a) => SelectRibbonTab(a);
    }
}
