/*
 * Shows the options in a list on the left and edits the selected one in a property grid on the
 * right, so edits change the registered option objects directly. When the certificate verification
 * property changes, switching it off asks the user to confirm, and the controller manager is then
 * reinitialized. The parameterless constructor pulls both services lazily from the service
 * container, so neither is resolved until that property changes.
 */
namespace Peldevio.ApplicationFramework.Tools.Options
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using Core.Api.Service;
    using Core.Api.Utilities;

    using Interfaces;
    using Tools.UpdateManager;

    /// <summary>
    /// The options control.
    /// </summary>
    public class OptionsControl : UserControl
    {
        #region Constants and Fields

        private readonly ILazy<IMessageBoxServiceCF> messageBoxServiceCF;

        private readonly ILazy<IControllerManagerService> controllerManagerService;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        private SplitContainer splitContainer;

        private ListBox lbOptions;

        private PropertyGrid propertyGrid;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionsControl"/> class.
        /// </summary>
        public OptionsControl()
            : this(ServiceContainerCF.GetServiceLazy<IMessageBoxServiceCF>(), ServiceContainerCF.GetServiceLazy<IControllerManagerService>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionsControl"/> class.
        /// </summary>
        public OptionsControl(ILazy<IMessageBoxServiceCF> messageBoxServiceCF, ILazy<IControllerManagerService> controllerManagerService)
        {
            this.InitializeComponent();
            // Events are wired after InitializeComponent because the controls are created there.
            this.lbOptions.SelectedIndexChanged += this.OnSelectedIndexChanged;
            this.controllerManagerService = controllerManagerService;
            this.propertyGrid.PropertyValueChanged += this.OnPropertyGridValueChanged;
            this.messageBoxServiceCF = messageBoxServiceCF;
        }

        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedItem is null when the selection is cleared, which empties the grid.
            this.propertyGrid.SelectedObject = this.lbOptions.SelectedItem;
        }

        private void OnPropertyGridValueChanged(object sender, EventArgs e)
        {
            // PropertyValueChanged always supplies PropertyValueChangedEventArgs, so this cast
            // holds for the event it is wired to.
            var eventImpl = (PropertyValueChangedEventArgs)e;
            // Matched by the grid label, that is, the property's display name, against the
            // property name constant.
            if (eventImpl.ChangedItem.Label == UpdateSoftwareOptions.CertificateVerificationPropertyName)
            {
                if (!Convert.ToBoolean(eventImpl.ChangedItem.Value))
                {
                    // Cancel is the default button. OK keeps verification off (result equals OK,
                    // so the value is set to false), while Cancel or any other result sets it back
                    // to true.
                    var result = this.messageBoxServiceCF.Value.Show(
                        ApplicationFramework.Resources.Texts.TextsIde.EnableCertificateVerificationWarning,
                        "Certificate verification",
                        PeldevioMessageBoxButtons.OKCancel,
                        PeldevioMessageBoxIcon.Warning,
                        PeldevioDialogResult.Cancel);

                    ((UpdateSoftwareOptions)this.propertyGrid.SelectedObject).EnableCertificateVerification = result != PeldevioDialogResult.OK;
                }

                // Runs after any change of this property, whether it was switched on, confirmed
                // off, or reverted.
                this.controllerManagerService.Value.Initialize();
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds option to this form.
        /// </summary>
        public void AddOption(object option)
        {
            // The list box displays each option by its ToString text.
            this.lbOptions.Items.Add(option);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.lbOptions = new System.Windows.Forms.ListBox();
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.lbOptions);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.propertyGrid);
            this.splitContainer.Size = new System.Drawing.Size(575, 390);
            this.splitContainer.SplitterDistance = 191;
            this.splitContainer.TabIndex = 0;
            // 
            // lbOptions
            // 
            this.lbOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbOptions.FormattingEnabled = true;
            this.lbOptions.Location = new System.Drawing.Point(0, 0);
            this.lbOptions.Name = "lbOptions";
            this.lbOptions.Size = new System.Drawing.Size(191, 390);
            this.lbOptions.TabIndex = 0;
            // 
            // propertyGrid
            // 
            this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid.Location = new System.Drawing.Point(0, 0);
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.Size = new System.Drawing.Size(380, 390);
            this.propertyGrid.TabIndex = 0;
            // 
            // OptionsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer);
            this.Name = "OptionsControl";
            this.Size = new System.Drawing.Size(575, 390);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #endregion
    }
}
