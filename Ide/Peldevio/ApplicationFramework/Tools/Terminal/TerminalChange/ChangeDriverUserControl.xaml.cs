/*
 * Shows the current driver name of a controller protocol next to the data source name, and lets
 * the user pick a replacement driver. Browse looks up the controller's root designer through
 * ChangeDriversHelper by the data source container's name, opens its controller selection for this
 * terminal, and keeps the returned project settings. Callers read ValidDriver and
 * NewProjectSettings after the user is done, since only a non-empty selection sets them.
 */
using System.Windows;
using System.Windows.Controls;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Tools.Event;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Terminal.TerminalChange
{
    /// <summary>
    /// Interaction logic for ChangeDriverUserControl.xaml
    /// </summary>
    public partial class ChangeDriverUserControl : UserControl
    {
        public ChangeDriverUserControl(IControllerProtocol controllerProtocol, IDataSourceContainer dataSourceContainer, ITerminal newTerminal)
        {
            InitializeComponent();
            ControllerProtocol = controllerProtocol;
            txtDriverName.Text = controllerProtocol.DriverName;
            lbDataSourceName.Content = dataSourceContainer.Name;
            DataSourceContainer = dataSourceContainer;
            // Stays false until a browse returns at least one driver.
            ValidDriver = false;
            Terminal = newTerminal;
        }

        public IControllerProtocol ControllerProtocol { get; private set; }
        public IDataSourceContainer DataSourceContainer { get; }
        public IProjectSettings NewProjectSettings { get; private set; }
        public bool ValidDriver { get; private set; }
        private ITerminal Terminal { get; }

        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            var projectSettings = new ChangeDriversHelper().GetControllerRootDesigner(DataSourceContainer.Name).ShowControllerSelection(DataSourceContainer, Terminal);
            // A cancelled or empty selection leaves any earlier NewProjectSettings and ValidDriver
            // as they were.
            if (projectSettings == null || projectSettings.Drivers.Count == 0) return;

            // Only the first returned driver's name is shown, even when the selection holds
            // several.
            txtNewDriverName.Text = projectSettings.Drivers[0].DriverName;

            NewProjectSettings = projectSettings;
            ValidDriver = true;
        }
    }
}
