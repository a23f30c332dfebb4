using System.Collections.ObjectModel;
using System.Windows.Controls;
using Core.Api.Actions.Interfaces;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.Action;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.DataLogger;

namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors
{
    /// <summary>
    /// Editor allowing the selection of a data logger of the project.
    /// </summary>
    public class DataLoggerActionEditor : ActionEditor
    {
        private readonly ImageTextComboBox _cbxDataLoggers;
        private readonly ObservableCollection<DataLoggerInfo> _dataLoggerInformation;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataLoggerActionEditor"/> class.
        /// </summary>
        public DataLoggerActionEditor()
        {
            // The combo box binds to this collection, so clearing and refilling it updates the
            // list in place without reassigning ItemsSource.
            _dataLoggerInformation = new ObservableCollection<DataLoggerInfo>();

            _cbxDataLoggers = new ImageTextComboBox();
            _cbxDataLoggers.UnselectedText = TextsIde.SelectDataLogger;
            _cbxDataLoggers.ItemsSource = _dataLoggerInformation;
            _cbxDataLoggers.ItemStyle = ItemStyles.TextOnly;
            // Subscribing after ItemsSource is set means filling the list itself does not fire
            // this handler before an action exists.
            _cbxDataLoggers.SelectionChanged += _cbxDataLoggers_SelectionChanged;
        }

        /// <summary>
        /// Gets or sets the action.
        /// </summary>
        protected override IAction Action
        {
            get => base.Action;

            set
            {
                base.Action = value;
                // The logger list is rebuilt on every action assignment, so it reflects the
                // project's loggers at that moment and the stored name is reselected.
                UpdateDataLoggerInfo();
            }
        }

        /// <summary>
        /// Gets the editor control.
        /// </summary>
        public override object Control => _cbxDataLoggers;

        /// <summary>
        /// Handles the selection changed event of the cbxDataLogger.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void _cbxDataLoggers_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var dataLoggerInfo = _cbxDataLoggers.SelectedValue as DataLoggerInfo;

            // A null selection, such as after SelectedIndex -1, leaves the stored object name
            // untouched instead of clearing it.
            if (dataLoggerInfo == null)
            {
                return;
            }

            // The logger is stored by name only; renaming the logger in the project breaks the
            // match in SelectSelected.
            this.Action.ActionMethodInfo.ObjectName = dataLoggerInfo.Name;
        }

        /// <summary>
        /// Updates the data logger information.
        /// </summary>
        private void UpdateDataLoggerInfo()
        {
            // Cleared first so that, if the project service is missing, the list ends empty rather
            // than showing loggers from a previous action.
            _dataLoggerInformation.Clear();

            //get all data loggers from active project
            var projectItemFinder = ServiceContainerCF.GetServiceSafe<IProjectItemFinder>();
            if (projectItemFinder == null)
            {
                // Returning here also skips reselection, so no item is selected.
                return;
            }

            foreach (var manager in projectItemFinder.GetProjectItems(typeof(Peldevio.ApplicationFramework.Tools.DataLogger.DataLogger)))
            {
                _dataLoggerInformation.Add(new DataLoggerInfo(manager));
            }

            // Must run after the list is filled, since the selection is resolved by searching the
            // items.
            SelectSelected(this.Action.ActionMethodInfo.ObjectName);
        }

        /// <summary>
        /// Select selected DataLogger.
        /// </summary>
        /// <param name="selectedDataLogger">The selected data logger.</param>
        private void SelectSelected(string selectedDataLogger)
        {
            var index = 0;
            // Items are compared by name in list order; with duplicate names the first match wins.
            foreach (DataLoggerInfo report in _cbxDataLoggers.Items)
            {
                if (report.Name == selectedDataLogger)
                {
                    _cbxDataLoggers.SelectedIndex = index;
                    return;
                }

                index++;
            }

            // A stored name not found among the loggers, including null or empty, shows the
            // unselected text rather than a stale selection.
            _cbxDataLoggers.SelectedIndex = -1;
        }
    }
}
