/*
 * Runs the tags page's toolbar actions that bring a controller's server tags into the project. The
 * import handler maps the clicked button to a controller and browses that controller's server. It
 * wraps the import in a progress task and suspends grid updates while it runs. The synchronize
 * handler runs a structured tag synchronization for the clicked controller. The delete handler
 * resolves OPC UA tag names and passes them to UpdateTags while the sync button is disabled. Each
 * async void handler catches its own exceptions and reports them, so none escapes to the caller's
 * synchronization context.
 */
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.LightweightRepresentation;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.ControllerManager.ServerBrowseProvider.Synchronization;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

// *****************************************************************************
//      Controls.TagsControl control
// *****************************************************************************
namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
    public partial class TagsControl : MultiControllersDesignerPageControl
    {
        /// <summary>
        /// Imports every tag reference found on the clicked controller's server. Socket errors get
        /// a message that also carries the exception type. Any other failure shows its own message.
        /// Both cases go through ShowError with the server.
        /// </summary>
        [SuppressMessage("Usage", "VSTHRD100:Avoid async void methods", Justification = "Reexamine when task-returning method/delegate types are supported")]
        private async void CreateEntriesFromServerBrowseWindow(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The cast yields null when the clicked item is not a BarButtonItem, and
            // GetControllerFromButton then receives that null, because only sender is checked
            // below.
            DevExpress.XtraBars.BarButtonItem button = e.Item as DevExpress.XtraBars.BarButtonItem;
            if (sender == null)
            {
                return;
            }

            IDataSourceContainer currentServer = GetControllerFromButton(button);
            IInformationProgressService infoProgress = ServiceContainerCF.GetService<IInformationProgressService>();

            // The using block disposes the progress task only after the finally has restored the
            // grid, so progress stays visible until the import ends or fails.
            using (IProgressTask progress =
                    infoProgress.BeginTask(
                        string.Format("{0}: {1}", currentServer.Name, TextsIde.ImportingTags),
                        true, null, true))
            {
                // BeginDataUpdate stops the grid from refreshing while imported rows arrive. The
                // finally pairs it with EndDataUpdate, so the grid is released even after an
                // exception.
                bandedGridView.BeginDataUpdate();
                try
                {
                    // StructuredTagsEnabled is read from the project at click time and is passed
                    // on to shape how the browser is created.
                    await BrowseAndImport(currentServer, _projectManager.Value.Project.StructuredTagsEnabled);
                }
                catch (System.Net.Sockets.SocketException socketException)
                {
                    // This clause must come before the general Exception clause, because a
                    // SocketException would otherwise be caught there.
                    ShowError(currentServer, socketException, string.Format(CultureInfo.CurrentCulture, TextsIde.Exception_Socket_Message, socketException.Message, socketException.GetType()));
                }
                catch (Exception exception)
                {
                    ShowError(currentServer, exception, exception.Message);
                }
                finally
                {
                    bandedGridView.EndDataUpdate();
                }
            }
        }

        [SuppressMessage("Usage", "VSTHRD100:Avoid async void methods", Justification = "Reexamine when task-returning method/delegate types are supported")]
        private async void DeleteAndCreateEntriesClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // A clicked item that is not a BarButtonItem does nothing.
            if (e.Item is DevExpress.XtraBars.BarButtonItem button)
            {
                var dataSourceContainer = GetControllerFromButton(button);
                // Each click builds a new synchronizer bound to the controller of that button.
                StructuredTagSynchronizer tagSynchronizer = new StructuredTagSynchronizer(dataSourceContainer);
                try
                {
                    await tagSynchronizer.SynchronizeAsync();
                }
                catch (Exception e1)
                {
                    // GetServiceSafe together with the null-conditional Show means the error is
                    // dropped silently when no message box service is registered.
                    IMessageBoxServiceIde messageBoxService = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>();

                    messageBoxService?.Show(
                    e1.Message,
                    TextsIde.Error,
                    PeldevioMessageBoxButtons.OK,
                    PeldevioMessageBoxIcon.Warning,
                    PeldevioDialogResult.OK);
                }
            }
        }

        [SuppressMessage("Usage", "VSTHRD100:Avoid async void methods", Justification = "Reexamine when task-returning method/delegate types are supported")]
        private async void DeleteUnusedTagsForContextDynamicRoutedEvent(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The sync button stays disabled until the finally block, so a second click cannot
            // start an overlapping run while names are resolved.
            m_designerViewControl.SyncButton.Enabled = false;
            try
            {
                // The names are fully resolved before UpdateTags runs, so UpdateTags always
                // receives a complete array.
                string[] tags = await ResolveOpcUaTagNamesAsync();
                UpdateTags(tags);
            }
            catch (Exception exception)
            {
                IMessageBoxServiceIde messageBoxService = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>();

                messageBoxService?.Show(
                    exception.Message,
                    TextsIde.Error,
                    PeldevioMessageBoxButtons.OK,
                    PeldevioMessageBoxIcon.Warning,
                    PeldevioDialogResult.OK);
            }
            finally
            {
                m_designerViewControl.SyncButton.Enabled = true;
            }
        }

        private static async Task BrowseAndImport(IDataSourceContainer currentServer, bool structuredTagsEnabled)
        {
            // Open current server and list all tags, import tags
            IServerBrowserFactory serverBrowserFactory = ServiceContainerCF.GetService<IServerBrowserFactory>();
            IServerBrowser serverBrowser = serverBrowserFactory.CreateServerBrowser(currentServer, false, structuredTagsEnabled);
            // ToArray takes the browse result as a fixed array, so Import receives a materialized
            // set rather than a sequence that could be enumerated again.
            ITagImportReference[] tagImportReferences = (await serverBrowser.BrowseAsync(true)).ToArray();
            serverBrowser.Import(tagImportReferences);
        }
    }
}
