using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Common.Ribbon;
using Peldevio.ApplicationFramework.Interfaces;
using Tab = Microsoft.Windows.Controls.Ribbon.RibbonTab;

namespace Peldevio.ApplicationFramework.Controls.Ribbon
{
    /// <summary>
    /// The IDE's main ribbon. Contextual containers (the view models the selection asks for) are shown
    /// as groups on the tab each names; the resource dictionaries added to the ribbon template them.
    /// </summary>
    public class RibbonControl : Microsoft.Windows.Controls.Ribbon.Ribbon
    {
        private readonly List<IRibbonContextContainer> _contextualContainers = new List<IRibbonContextContainer>();
        private readonly List<Tab> _contextualTabs = new List<Tab>();
        private readonly List<string> _quickAccessToolbarElements = new List<string>();
        private bool _isUpdateContentEnabled = true;

        public event EventHandler<RibbonTabChangedEventArgs> TabChanged;
        public event EventHandler UpdateContentEnabledChanged;

        /// <summary>Setting a new value raises UpdateContentEnabledChanged.</summary>
        public bool IsUpdateContentEnabled
        {
            get => _isUpdateContentEnabled;
            set
            {
                if (_isUpdateContentEnabled == value)
                    return;

                _isUpdateContentEnabled = value;
                UpdateContentEnabledChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public Tab SelectedRibbonTab
        {
            get => SelectedItem as Tab;
            set => SelectedItem = value;
        }

        public bool IsHomeTabSelected => SelectedRibbonTab?.Name == RibbonConstants.RibbonTabNameHome;

        public void SelectRibbonTab(string name)
        {
            var tab = Items.OfType<Tab>().FirstOrDefault(t => t.Name == name && t.Visibility == Visibility.Visible);
            if (tab != null)
                SelectedRibbonTab = tab;
        }

        public IList<IRibbonContextContainer> GetCurrentContextualRibbonContainers() => _contextualContainers.ToList();

        public void AddContextualRibbonContainers(IList<IRibbonContextContainer> ribbonContextContainers)
        {
            foreach (var container in ribbonContextContainers.Where(c => c != null))
            {
                var tab = Items.OfType<Tab>().FirstOrDefault(t => t.Name == container.TabName);
                if (tab == null)
                {
                    tab = new Tab { Name = container.TabName, Header = container.TabTitle, KeyTip = container.KeyTip };
                    if (!string.IsNullOrEmpty(container.ContextualTabGroupName))
                    {
                        tab.ContextualTabGroupHeader = container.ContextualTabGroupTitle;
                        if (!ContextualTabGroups.Any(g => Equals(g.Header, container.ContextualTabGroupTitle)))
                            ContextualTabGroups.Add(new Microsoft.Windows.Controls.Ribbon.RibbonContextualTabGroup { Header = container.ContextualTabGroupTitle, Visibility = Visibility.Visible });
                    }
                    Items.Add(tab);
                    _contextualTabs.Add(tab);
                }
                tab.Items.Add(container);
                _contextualContainers.Add(container);
            }
        }

        public void RemoveContextualRibbonContainers()
        {
            foreach (var tab in _contextualTabs)
                Items.Remove(tab);
            foreach (var container in _contextualContainers)
                Items.OfType<Tab>().FirstOrDefault(t => t.Items.Contains(container))?.Items.Remove(container);

            ContextualTabGroups.Clear();
            _contextualTabs.Clear();
            _contextualContainers.Clear();
        }

        /// <summary>Has the ribbon's commands ask again whether they can run.</summary>
        public void UpdateContent() => CommandManager.InvalidateRequerySuggested();

        /// <summary>Puts the named ribbon buttons on the quick access toolbar, in the given order.</summary>
        public void LoadQuickAccessToolbarElements(string[] elementNames)
        {
            _quickAccessToolbarElements.Clear();
            _quickAccessToolbarElements.AddRange(elementNames.Where(n => !string.IsNullOrEmpty(n)));

            QuickAccessToolBar = new Microsoft.Windows.Controls.Ribbon.RibbonQuickAccessToolBar();
            foreach (var name in _quickAccessToolbarElements)
            {
                if (!(Items.OfType<Tab>().Select(t => LogicalTreeHelper.FindLogicalNode(t, name)).FirstOrDefault(e => e != null) is RibbonButton button))
                    continue;

                QuickAccessToolBar.Items.Add(new RibbonButton { Label = button.Label, SmallImageSource = button.SmallImageSource, Command = button.Command, CommandParameter = button.CommandParameter, CommandTarget = button.CommandTarget });
            }
        }

        public string SaveQuickAccessToolbarElements() => string.Join(";", _quickAccessToolbarElements);

        public void Show() => Visibility = Visibility.Visible;

        public void Hide() => Visibility = Visibility.Collapsed;

        protected override void OnSelectionChanged(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            TabChanged?.Invoke(this, new RibbonTabChangedEventArgs());
        }
    }

    public class RibbonTabChangedEventArgs : EventArgs
    {
    }
}
