namespace Peldevio.ApplicationFramework.Tools.Terminal.TerminalChange
{
    using Peldevio.ApplicationFramework.Common.Dialogs;
    using Peldevio.ApplicationFramework.Interfaces;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using Core.Api.ProjectTarget;
    using Core.Api.Service;
    using System.Linq;
    using Peldevio.ApplicationFramework.Resources.Texts;
    using System.Windows.Forms.Integration;
    using Peldevio.ApplicationFramework.Tools;
    using System.Windows;
    using System.Windows.Controls;
    using Peldevio.ApplicationFramework.Common;
    using Peldevio.ApplicationFramework.Tools.OpcClient;

    /// <summary>
    /// Represents Terminal-Change-Dialog.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "Needed for PresentationFramework.Classic.")]
    public partial class ChangeDriversDialog : DialogWindow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeDriversDialog"/> class.
        /// </summary>
        public ChangeDriversDialog()
        {
            this.InitializeComponent();

            // Owner and modeless keyboard interop let this WPF window work as a child of the
            // Windows Forms main window and receive keyboard input.
            this.MakeMainWindowOwner();
            ElementHost.EnableModelessKeyboardInterop(this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeDriversDialog"/> class with old and new terminal information.
        /// </summary>
        /// <param name="oldTerminal">The current/old terminal.</param>
        /// <param name="newTerminal">The new/selected terminal.</param>
        /// <param name="controllerProtocolsDictionary">The controller protocol dictionary containing the drivers.</param>
        public ChangeDriversDialog(string oldTerminal, ITerminal newTerminal, IDictionary<IDataSourceContainer, IControllerProtocol> controllerProtocolsDictionary)
            : this()
        {
            // The old terminal arrives only as a name string, while the new one is a full
            // ITerminal that each row uses to choose drivers.
            this.m_OldDriversLabel.Content = string.Format(TextsIde.ChangeDrivers_OldDrivers, oldTerminal);
            this.m_NewDriversLabel.Content = string.Format(TextsIde.ChangeDrivers_NewDrivers, newTerminal.Name);

            // One row per data source container; an empty dictionary gives no rows, and Valid then
            // returns true.
            foreach (var driverEntry in controllerProtocolsDictionary)
            {
                var dcItem = new ChangeDriverUserControl(driverEntry.Value, driverEntry.Key, newTerminal);
                this.m_StackPanel.Children.Add(dcItem);
            }
        }

        private IMessageBoxServiceIde Messagebox => ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>();

        /// <summary>
        /// The validity check are all driver available.
        /// </summary>
        /// <returns>True if all needed drivers are available in the selected <see cref="ITerminal"/> target.</returns>
        public bool Valid()
        {
            // Cast assumes the stack panel holds only ChangeDriverUserControl rows, as the
            // constructor adds.
            return this.m_StackPanel.Children.Cast<ChangeDriverUserControl>().All(item => item.ValidDriver);
        }

        /// <summary>
        /// OK Button pressed.
        /// </summary>
        protected override void OnOK()
        {
            // Any row without a valid driver stops the whole change, so no driver is replaced and
            // the dialog stays open.
            if (this.Valid() == false)
            {
                this.Messagebox.Show(TextsIde.ChangeDrivers_NotAllDriversUpdated, TextsIde.ChangeDrivers_TransformationAborted, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Warning, PeldevioDialogResult.OK);
                return;
            }

            var controllerRootDesignerContainer = new ChangeDriversHelper();
            foreach (ChangeDriverUserControl dcItem in this.m_StackPanel.Children)
            {
                // The root designer is looked up by container name for each row, so names must
                // match the registered controllers.
                var controllerRootDesigner = controllerRootDesignerContainer.GetControllerRootDesigner(dcItem.DataSourceContainer.Name);
                var oldProjectSettings = controllerRootDesigner.GetControllerSettings(dcItem.DataSourceContainer, null);

                // Drivers are replaced one container at a time; an exception here leaves earlier
                // containers already changed.
                controllerRootDesigner.ApplyControllerSettings(oldProjectSettings, dcItem.NewProjectSettings, dcItem.DataSourceContainer);
            }

            // base.OnOK runs only after all substitutions, so its result reflects a completed
            // change.
            base.OnOK();

            this.Close();
        }

        /// <summary>
        /// Cancel button pressed.
        /// </summary>
        protected override void OnCancel()
        {
            base.OnCancel();

            this.Close();
        }
    }
}
