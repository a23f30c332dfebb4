/*
 * Provides a controller selection dialog and the logic that keeps global data items consistent
 * with the per-controller data items mapped into them. The window reads and writes project
 * settings through its scene. It keeps OK disabled while a brand has no protocol chosen, and
 * closes with a true dialog result only once the scene validates. DataItemLogic rebuilds array
 * tags through the OPC client service, copies scaling and logging properties from a global item to
 * an added data item, and reconciles their data types. On removal or rename, it keeps the
 * access-rights and sub-item name dictionaries, keyed by controller name, in step with each other.
 */
namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Peldevio.ApplicationFramework.Interfaces;
    using Core.Api.DataSource;
    using Peldevio.ApplicationFramework.Interop.DataSource;
    using Peldevio.ApplicationFramework.Resources;
    using Peldevio.ApplicationFramework.Resources.Texts;

    public partial class ControllerSelectionWindow : System.Windows.Window
    {
        /// <summary>
        /// Backing field for ProjectSettings, created lazily on the first read when no value was
        /// assigned.
        /// </summary>
        private IProjectSettings _projectSettings;

        public ControllerSelectionWindow()
        {
            InitializeComponent();
            // InitializeComponent must run first so the scene's list boxes exist before handlers
            // are attached to them.
            AttachSelectionChangedHandlers();
            // Sets the initial OK state; with no brand selected, the button starts enabled.
            UpdateOkButtonState();
        }

        public IProjectSettings ProjectSettings
        {
            get
            {
                if (_projectSettings == null)
                {
                    _projectSettings = new Wizards.CreateNewProjectWizard.ProjectSettings();
                }

                // Every read pushes the scene's current protocol choice into the settings object,
                // so the getter mutates and returns the same instance each time.
                m_ControllerSelectionScene.GetSelectedProtocol(_projectSettings);
                return _projectSettings;
            }
            set
            {
                _projectSettings = value;
                // Assigning also updates the scene to show the protocol held by the new settings.
                m_ControllerSelectionScene.SetSelectedProtocol(_projectSettings);
            }
        }

        private void AttachSelectionChangedHandlers()
        {
            m_ControllerSelectionScene.m_BrandListBox.SelectionChanged += OnSelectionChanged;
            m_ControllerSelectionScene.m_ProtocolListBox.SelectionChanged += OnSelectionChanged;
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateOkButtonState();
        }

        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            // An invalid selection leaves the window open, because IsSelectionValid has already
            // shown the error.
            if (IsSelectionValid())
            {
                DialogResult = true;
                Close();
            }
        }

        private bool IsSelectionValid()
        {
            // The scene itself acts as the validator; Validate must run before IsValid and
            // ErrorMessage are read.
            IValidator validator = m_ControllerSelectionScene;
            validator.Validate();
            if (validator.IsValid)
            {
                return true;
            }

            // The error text comes from the validator, and the box offers only an OK button.
            IMessageBoxServiceCF messageBoxService = Core.Api.Service.ServiceContainerCF.GetService<IMessageBoxServiceIde>();
            messageBoxService.Show(validator.ErrorMessage, TextsIde.Error, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.OK);
            return false;
        }

        /// <summary>
        /// OK stays off while a brand is chosen without one of its protocols.
        /// </summary>
        private void UpdateOkButtonState()
        {
            // Enabled when no brand is chosen, or when a protocol is also chosen; for example, a
            // selected brand with a null protocol gives false.
            m_OkButton.IsEnabled = m_ControllerSelectionScene.m_BrandListBox.SelectedItem == null || m_ControllerSelectionScene.m_ProtocolListBox.SelectedItem != null;
        }

        private void OnWindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Starts a window drag while the left button is held, so the window can be moved from
            // this area.
            DragMove();
        }
    }

    public class DataItemLogic
    {
        private IOpcClientServiceIde _opcClientService;

        /// <summary>
        /// Resolved from the service container on first use and cached; a null result is looked up
        /// again on the next access.
        /// </summary>
        private IOpcClientServiceIde OpcClientService
        {
            get
            {
                if (_opcClientService == null)
                {
                    _opcClientService = Core.Api.Service.ServiceContainerCF.GetService<IOpcClientServiceIde>();
                }

                return _opcClientService;
            }
        }

        /// <summary>
        /// Updates <paramref name="dataItem"/>'s properties with <paramref name="globalDataItem"/>'s ones.
        /// </summary>
        public void ItemAddedToGlobalDataItem(IGlobalDataItem globalDataItem, IDataItem dataItem, bool isInitialized)
        {
            // Array tags are rebuilt even when the item is not initialized; only the property copy
            // below depends on isInitialized.
            RecreateArrayTags(globalDataItem);

            if (!isInitialized)
            {
                return;
            }

            dataItem.Size = globalDataItem.Size;
            dataItem.Gain = globalDataItem.Gain;
            dataItem.Offset = globalDataItem.Offset;
            dataItem.IndexRegisterNumber = globalDataItem.IndexRegisterNumber;
            dataItem.LogToAuditTrail = globalDataItem.LogToAuditTrail;
            // Runs after the copies because, unlike the other properties, the data type can flow
            // in either direction.
            UpdateDataType(globalDataItem, dataItem);
        }

        /// <summary>
        /// Creates array tags.
        /// </summary>
        public void RecreateArrayTags(IGlobalDataItem globalDataItem)
        {
            OpcClientService.CreateArrayTags(globalDataItem);
        }

        /// <summary>
        /// Removes the controllers that no longer have any data items from <paramref name="globalDataItem"/>.
        /// </summary>
        public void ItemRemovedFromGlobalDataItem(GlobalDataItem globalDataItem, bool resetDataType)
        {
            // The controller names are collected into a list before this loop, so removing
            // dictionary entries here does not disturb the enumeration.
            foreach (var controller in GetControllersWithoutConnDataItems(globalDataItem))
            {
                globalDataItem.AccessRights.Remove(controller);
                // Every sub item drops its name mapping for the controller, not only the first sub
                // item that was checked.
                foreach (var subItem in globalDataItem.GlobalDataSubItems)
                {
                    subItem.DataItemNames.Remove(controller);
                }
            }

            if (resetDataType)
            {
                ResetDataType(globalDataItem);
            }
        }

        /// <summary>
        /// Updates <paramref name="globalDataItem"/>'s access rights and sub items from <paramref name="oldControllerName"/> to <paramref name="newControllerName"/>.
        /// </summary>
        public void ControllerRenamed(IGlobalDataItem globalDataItem, string oldControllerName, string newControllerName)
        {
            // Checks the access rights and the first sub item's names for a collision before
            // changing anything, so a duplicate new name throws ArgumentException and leaves the
            // item untouched.
            if (globalDataItem.AccessRights.ContainsKey(newControllerName) || globalDataItem[0].DataItemNames.ContainsKey(newControllerName))
            {
                throw new System.ArgumentException(string.Format(TextsIde.ControllerNameAlreadyExists, newControllerName));
            }

            // Dictionary keys cannot be changed in place, so the entry is removed and re-added
            // under the new name with the same rights; a controller without a rights entry is
            // skipped.
            if (globalDataItem.AccessRights.TryGetValue(oldControllerName, out var rights))
            {
                globalDataItem.AccessRights.Remove(oldControllerName);
                globalDataItem.AccessRights.Add(newControllerName, rights);
            }

            foreach (var item in globalDataItem.GlobalDataSubItems)
            {
                RefreshControllerNameInSubItem(oldControllerName, newControllerName, item);
            }
        }
        /// <summary>
        /// Updates controllerName for DataItemName in <paramref name="globalDataSubItem"/>.
        /// </summary>
        public void RefreshControllerNameInSubItem(string oldControllerName, string newControllerName, IGlobalDataSubItem globalDataSubItem)
        {
            // If the old name has no entry in this sub item, nothing changes; otherwise its data
            // item name moves to the new key.
            if (globalDataSubItem.DataItemNames.TryGetValue(oldControllerName, out var dataItemName))
            {
                globalDataSubItem.DataItemNames.Remove(oldControllerName);
                globalDataSubItem.DataItemNames.Add(newControllerName, dataItemName);
            }
        }

        /// <summary>
        /// A <see cref="GlobalDataItem"/> can contain information from several controllers.
        /// If <paramref name="globalDataItem"/> is defined by a single OPC item, it takes the datatype of <paramref name="dataItem"/> unless that one is not set.
        /// Otherwise the datatype of <paramref name="globalDataItem"/> is used, unless it is not set.
        /// </summary>
        private static void UpdateDataType(IGlobalDataItem globalDataItem, IDataItem dataItem)
        {
            // A system data item imposes its own type on the data item, and the global type is not
            // overwritten.
            if (globalDataItem is SystemDataItem)
            {
                dataItem.DataType = globalDataItem.DataType;
                return;
            }

            // With exactly one data item in the first sub item, that data item defines the type:
            // an unset (default) type keeps the global type, otherwise it replaces it.
            if (OpcItemDefinesFor(globalDataItem))
            {
                if (dataItem.DataType == default(BEDATATYPE))
                {
                    return;
                }

                globalDataItem.DataType = dataItem.DataType;
                return;
            }

            // With any other count, an unset global type is adopted from this data item; otherwise
            // the global type is forced onto the data item.
            if (globalDataItem.DataType == default(BEDATATYPE))
            {
                globalDataItem.DataType = dataItem.DataType;
                return;
            }

            dataItem.DataType = globalDataItem.DataType;
        }

        private static bool OpcItemDefinesFor(IGlobalDataItem globalDataItem)
        {
            // Counts only the first sub item's data items; sub items at other indexes are not
            // considered.
            return globalDataItem[0].DataItems.Count == 1;
        }

        /// <summary>
        /// Universal item will be reset if its not defined for any OPCItem.
        /// </summary>
        private static void ResetDataType(IGlobalDataItem globalDataItem)
        {
            if (globalDataItem is SystemDataItem)
            {
                return;
            }

            // The type is kept while any sub item still has at least one data item.
            if (IsOpcItemDefined(globalDataItem))
            {
                return;
            }

            globalDataItem.DataType = default(BEDATATYPE);
        }

        private static bool IsOpcItemDefined(IGlobalDataItem globalDataItem)
        {
            return globalDataItem.GlobalDataSubItems.Any(x => x.DataItems.IsNotNullOrEmpty());
        }

        /// <returns>Enumerable of all controllers which doesn't have any opc items defined.</returns>
        private static IEnumerable<string> GetControllersWithoutConnDataItems(IGlobalDataItem globalDataItem)
        {
            List<string> controllerNames = new List<string>();
            // A controller counts as unused when it has a name entry in the first sub item but
            // none of that sub item's data items belongs to a data source container with that
            // name.
            foreach (var controller in globalDataItem[0].DataItemNames.Keys)
            {
                // Comparing FirstOrDefault with null serves as an existence test for a matching
                // data item.
                bool containsConnDataItem = globalDataItem[0]
                        .DataItems
                        .Where(item => item.DataSourceContainer.Name == controller)
                        .FirstOrDefault() is not null;
                if (!containsConnDataItem)
                {
                    controllerNames.Add(controller);
                }
            }

            return controllerNames;
        }
    }
}
