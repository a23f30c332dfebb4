using System;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Controls.Screen.Alias;

namespace Peldevio.ApplicationFramework.Controls.ScreenBrowseControl
{
    /// <summary>
    /// Lists the instances (alias instances) of one screen and tells when the selected instance changes.
    /// </summary>
    public class ScreenInstanceBrowserComboBox : ComboBox
    {
        private bool settingInCode;

        /// <summary>
        /// Raised when the selected instance changes, by the user or by a default selection.
        /// </summary>
        public event System.Action SelectedScreenNameChanged;

        /// <summary>
        /// The name of the selected instance (empty when none is selected); setting a name not listed clears the selection.
        /// </summary>
        public string SelectedScreenInstanceName
        {
            get => SelectedItem as string ?? string.Empty;
            set
            {
                settingInCode = true;
                try
                {
                    SelectedItem = Items.OfType<string>().FirstOrDefault(name => name == value);
                }
                finally
                {
                    settingInCode = false;
                }
            }
        }

        /// <summary>
        /// Lists the instances of the screen; with <paramref name="selectDefault"/> the first one is selected.
        /// </summary>
        public void RefreshInstanceList(ScreenInfo screenInfo, bool selectDefault)
        {
            settingInCode = true;
            try
            {
                var rootComponent = (screenInfo?.ProjectItem?.DesignerHost as IDesignerHost)?.RootComponent as IScreenRootComponent;
                var instances = rootComponent?.AliasConfiguration?.GetAllInstances() ?? new AliasInstance[0];
                ItemsSource = instances.Select(instance => instance.Name).ToList();
            }
            finally
            {
                settingInCode = false;
            }

            if (selectDefault && Items.Count > 0)
            {
                SelectedIndex = 0;
            }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (!settingInCode)
            {
                SelectedScreenNameChanged?.Invoke();
            }
        }
    }
}
