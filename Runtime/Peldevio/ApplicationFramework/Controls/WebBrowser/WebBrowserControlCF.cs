/*
 * Hosts a Windows Forms WebBrowser below a toolbar with back, forward, home and go buttons and an
 * address field. It exposes navigation and toolbar visibility as properties and raises Navigating,
 * Navigated and PropertyChanged events. Each address goes through UrlValidator.CheckAndCorrectUrl
 * and then IsValidUrl before NavigateToUrl passes it to the browser; for URLs that are not empty,
 * file or blank, IsValidUrl sends a real web request and accepts only an OK status. The
 * mInitialized flag is cleared by ISupportInitialize.BeginInit and set again by EndInit, which
 * holds back panel layout and navigation until EndInit applies everything together. Browser events
 * feed back into the control: Navigating lets subscribers cancel, Navigated updates the shown
 * address, and history changes refresh the back and forward buttons.
 */
namespace Peldevio.ApplicationFramework.Controls.WebBrowser {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Core.Api.Service;
    using Core.Api.Utilities;
    using Interfaces.Https;
    using Peldevio.ApplicationFramework.Attributes;
    using Peldevio.ApplicationFramework.Common.Collections;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.ApplicationFramework.PropertyChangeHelpers;
    using Peldevio.ApplicationFramework.Controls.Script;
    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// Displays a web browser panel in runtime on the panel.
    /// </summary>
    [ScriptAdapter(typeof(WebBrowserControlCFAdapter))]
    public class WebBrowserControlCF : UserControl, INotifyPropertyChanged, ISupportInitialize
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(WebBrowserControlCF));
        /// <summary>
        /// The last address that passed validation. Toolbar navigation and the Address setter
        /// update it; the Navigated handler only changes the shown text, so this field can differ
        /// from the page after a redirect.
        /// </summary>
        private string mAddress;
        private string mHomeAddress;
        private bool mShowBackButton;
        private bool mShowNextButton;
        private bool mShowHomeButton;
        private bool mShowGoButton;
        private bool mShowAddressField;
        private bool mAddressReadOnly;
        /// <summary>
        /// True outside a BeginInit/EndInit block. While false, RecalcPanelVisibility and
        /// NavigateToUrl do nothing, and EndInit later replays both.
        /// </summary>
        private bool mInitialized;
        /// <summary>
        /// Raises PropertyChanged on behalf of this control; in the shown code only the Address
        /// setter fires it.
        /// </summary>
        private readonly NotifyPropertyChangedHelperCF propertyChangeHelper;
        /// <summary>
        /// Only read inside IsValidUrl, and only for URLs that need a network check, so the service
        /// is resolved no earlier than the first such check.
        /// </summary>
        private readonly ILazy<IHttpsService> httpsServiceLazy;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel topPanel;
        /// <summary>
        /// Holds both the placeholder picture and the browser created at runtime, with both at the
        /// same location and size.
        /// </summary>
        private System.Windows.Forms.Panel PictureBoxBrowserPanel;
        private System.Windows.Forms.Panel NextPanel;
        private Peldevio.ApplicationFramework.Controls.Controls.ImageButton NextButtonItem;
        private System.Windows.Forms.Panel AddressPanel;
        private System.Windows.Forms.ComboBox AddressComboBox;
        /// <summary>
        /// A borderless text box placed over the combo box's edit area. The Addresstext getter
        /// reads only this box, never the combo box.
        /// </summary>
        private System.Windows.Forms.TextBox URLTextBox;
        private System.Windows.Forms.Panel GoPanel;
        private Peldevio.ApplicationFramework.Controls.Controls.ImageButton GoButtonItem;
        private System.Windows.Forms.Panel HomePanel;
        private Peldevio.ApplicationFramework.Controls.Controls.ImageButton HomeButtonItem;
        private System.Windows.Forms.Panel BackPanel;
        private Peldevio.ApplicationFramework.Controls.Controls.ImageButton BackButtonItem;
        /// <summary>
        /// Created in CreateWebBrowser rather than in InitializeComponent. It stays null if that
        /// constructor throws, which is why most members check it for null.
        /// </summary>
        private System.Windows.Forms.WebBrowser BrowserMain;
        /// <summary>
        /// Placeholder image that stays behind the browser and remains visible if the browser could
        /// not be created.
        /// </summary>
        private System.Windows.Forms.PictureBox PictureBox1;

        /// <summary>
        /// Occurs before a navigation operation.
        /// </summary>
        public event EventHandler<NavigatingEventArgs> Navigating;

        /// <summary>
        /// Occurs after a navigation operation has finished.
        /// </summary>
        public event EventHandler<NavigatedEventArgs> Navigated;

        /// <summary>
        /// Initializes a new instance of the <see cref="WebBrowserControlCF"/> class.
        /// </summary>
        public WebBrowserControlCF() : this(ServiceContainerCF.GetServiceLazy<IHttpsService>())
        {
        }

        /// <summary>
        /// Used directly when a test or host wants to supply its own HTTPS service; the
        /// parameterless constructor fetches one lazily from ServiceContainerCF.
        /// </summary>
        public WebBrowserControlCF(ILazy<IHttpsService> httpsService)
        {
            this.InitializeComponent();

            #region Setting Initial Values for MenuItems

            // mInitialized starts true, so property setters called outside a designer
            // BeginInit/EndInit block apply layout straight away.
            this.httpsServiceLazy = httpsService;
            this.propertyChangeHelper = new NotifyPropertyChangedHelperCF(this);
            this.mInitialized = true;
            this.mShowGoButton = true;
            this.mShowHomeButton = false;
            this.mShowNextButton = true;
            this.mShowBackButton = true;
            this.mShowAddressField = true;
            this.mAddressReadOnly = false;
            // PredefinedAddresses starts as an empty list; EndInit copies whatever it holds at
            // that point into the combo box.
            this.PredefinedAddresses = new UrlList();

            #endregion

            // CreateWebBrowser must run after InitializeComponent, because it adds the browser to
            // PictureBoxBrowserPanel and reorders PictureBox1.
            this.CreateWebBrowser();
            this.RecalcPanelVisibility();
            // Home is disabled here because mHomeAddress is still null. Back and forward take the
            // new browser's history state, or are disabled if no browser was created.
            this.RecalcButtons();
        }

        /// <summary>
        /// Creates the web browser control.
        /// </summary>
        private void CreateWebBrowser()
        {
            // Add WebBrowser to the browser panel
            try
            {
                // Location (3,3) and size 381x292 match PictureBox1, and all four anchors make the
                // browser resize with the panel in the same way.
                this.BrowserMain = new System.Windows.Forms.WebBrowser();
                this.BrowserMain.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                this.BrowserMain.Location = new Point(3, 3);
                this.BrowserMain.Name = "mBrowserMain";
                this.BrowserMain.Size = new System.Drawing.Size(381, 292);
                this.BrowserMain.Navigating += this.Navigating_error;
                this.BrowserMain.Navigated += this.BrowserMain_Navigated;
                this.PictureBoxBrowserPanel.Controls.Add(this.BrowserMain);
                // Sends the picture behind the browser, so the picture only shows where the
                // browser does not cover it.
                this.PictureBox1.SendToBack();
            }
            catch (Exception ex)
            {
                // A failure is only logged. The control keeps working without a browser, because
                // the navigation members skip their work when BrowserMain is null.
                log.Error("Error creating web-browser: " + ex.Message);
            }
        }

        /// <summary>
        /// Gets or sets the address.
        /// </summary>
        /// <value>The address.</value>
        public string Address
        {
            get
            {
                return this.mAddress;
            }

            set
            {
                // Outside design mode, an address that fails validation is dropped without any
                // notice: mAddress keeps its old value, nothing navigates and no PropertyChanged
                // is raised.
                string Url = Peldevio.ApplicationFramework.Common.Utilities.UrlValidator.CheckAndCorrectUrl(value, UseProjectFilesAsSource, UseExternalCFcardAsSource);
                if (!Core.Controls.Api.Designer.PeldevioDesignerProperties.IsInDesignMode && !this.IsValidUrl(Url))
                {
                    return;
                }

                this.mAddress = Url;
                this.Addresstext = this.mAddress;
                if (!Core.Controls.Api.Designer.PeldevioDesignerProperties.IsInDesignMode)
                {
                    // NavigateToUrl corrects and validates the same URL again, so a web address is
                    // requested twice on each assignment. Before EndInit it returns at once, and
                    // EndInit navigates to the stored value later.
                    this.NavigateToUrl(this.mAddress);
                }

                this.propertyChangeHelper.FirePropertyChanged(nameof(Address));
            }
        }

        /// <summary>
        /// Gets or sets the home address.
        /// </summary>
        public string HomeAddress
        {
            get
            {
                return this.mHomeAddress;
            }

            set
            {
                // Invalid values are ignored and keep the previous home address. No navigation
                // happens here; GoHome uses the value later.
                string Url = Peldevio.ApplicationFramework.Common.Utilities.UrlValidator.CheckAndCorrectUrl(value, UseProjectFilesAsSource, UseExternalCFcardAsSource);
                if (Core.Controls.Api.Designer.PeldevioDesignerProperties.IsInDesignMode || this.IsValidUrl(Url))
                {
                    this.mHomeAddress = Url;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether show the back button.
        /// </summary>
        public bool ShowBackButton
        {
            get
            {
                return this.mShowBackButton;
            }

            set
            {
                this.mShowBackButton = value;
                this.RecalcPanelVisibility();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether show the next button.
        /// </summary>
        public bool ShowNextButton
        {
            get
            {
                return this.mShowNextButton;
            }

            set
            {
                this.mShowNextButton = value;
                this.RecalcPanelVisibility();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether show the home button.
        /// </summary>
        public bool ShowHomeButton
        {
            get
            {
                return this.mShowHomeButton;
            }

            set
            {
                this.mShowHomeButton = value;
                this.RecalcPanelVisibility();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether show the go button.
        /// </summary>
        public bool ShowGoButton
        {
            get
            {
                return this.mShowGoButton;
            }

            set
            {
                this.mShowGoButton = value;
                this.RecalcPanelVisibility();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether show the address field.
        /// </summary>
        public bool ShowAddressField
        {
            get
            {
                return this.mShowAddressField;
            }

            set
            {
                this.mShowAddressField = value;
                this.RecalcPanelVisibility();
            }
        }

        /// <summary>
        /// Gets or sets the size in points of the control's text.
        /// </summary>
        public int FontSize
        {
            // The cast truncates, so a 9.75-point font reads back as 9.
            get { return (int)Font.Size; }
            // The Font(FontFamily, float) constructor gives a Regular style in points, so any bold
            // or italic style is replaced.
            set { Font = new Font(Font.FontFamily, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the address is readonly.
        /// </summary>
        public bool AddressReadOnly
        {
            get
            {
                return this.mAddressReadOnly;
            }

            set
            {
                // URLTextBox visibility changes at once, but its focus and keyboard handlers are
                // attached only in EndInit, and only if this flag is false at that moment.
                this.mAddressReadOnly = value;
                if (this.mAddressReadOnly)
                {
                    this.URLTextBox.Visible = false;
                }
                else
                {
                    this.URLTextBox.Visible = true;
                }

                this.RecalcPanelVisibility();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use project files as source].
        /// </summary>
        /// <value><c>true</c> if [use project files as source]; otherwise, <c>false</c>.</value>
        public bool UseProjectFilesAsSource { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [use external CF card as source].
        /// </summary>
        /// <value><c>true</c> if [use external CF card as source]; otherwise, <c>false</c>.</value>
        public bool UseExternalCFcardAsSource { get; set; }

        /// <summary>
        /// Gets or sets the text displayed in the adress text box/combo box.
        /// </summary>
        /// <value>The Addresstext.</value>
        private string Addresstext
        {
            get
            {
                return this.URLTextBox.Text;
            }

            set
            {
                // A DropDownList combo box only accepts text that matches an item. While
                // read-only, the style is switched to DropDown for the assignment and set back to
                // DropDownList afterwards.
                if (this.AddressReadOnly)
                {
                    this.AddressComboBox.DropDownStyle = ComboBoxStyle.DropDown;
                }

                this.AddressComboBox.Text = value;
                this.URLTextBox.Text = value;
                if (this.AddressReadOnly)
                {
                    this.AddressComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                }
            }
        }

        /// <summary>
        /// Gets or sets the predefined addresses.
        /// </summary>
        /// <value>The predefined addresses.</value>
        [Core.Component.Api.ComponentModel.PeldevioDesignerSerializationVisibility(Core.Component.Api.ComponentModel.PeldevioDesignerSerializationVisibility.Content)]
        public UrlList PredefinedAddresses { get; set; }

        /// <summary>
        /// Goes the forward.
        /// </summary>
        public void GoForward()
        {
            // IsTransportLayerSecuritySupported always returns true, so in practice this check
            // only depends on whether the browser exists.
            if (this.BrowserMain != null && WebBrowserControlCF.IsTransportLayerSecuritySupported)
            {
                try
                {
                    this.BrowserMain.GoForward();
                }
                catch (Exception ex)
                {
                    // On failure the method returns before RecalcButtons, so the buttons keep
                    // their previous enabled state.
                    log.Error("Error navigating forward: " + ex.Message);
                    return;
                }

                this.RecalcButtons();
            }
        }

        /// <summary>
        /// Goes the backwards link in web history.
        /// </summary>
        public void GoBack()
        {
            if (this.BrowserMain != null && WebBrowserControlCF.IsTransportLayerSecuritySupported)
            {
                try
                {
                    this.BrowserMain.GoBack();
                }
                catch (Exception ex)
                {
                    log.Error("Error navigating backwards: " + ex.Message);
                    return;
                }

                this.RecalcButtons();
            }
        }

        /// <summary>
        /// Go to home page.
        /// </summary>
        public void GoHome()
        {
            // A null or invalid home address does not navigate. See NavigateToUrl for how an empty
            // corrected value clears the address.
            this.NavigateToUrl(this.mHomeAddress);
        }

        /// <summary>
        /// Re-navigate to current web address.
        /// </summary>
        public void Refresh()
        {
            if (this.BrowserMain != null && WebBrowserControlCF.IsTransportLayerSecuritySupported)
            {
                // Reloads the page in the browser. It does nothing when no browser was created.
                this.BrowserMain.Refresh();
            }
        }

        /// <summary>
        /// Determines whether any part of the toolbar is shown.
        /// </summary>
        /// <returns><c>true</c> if the toolbar is visible; otherwise, <c>false</c>.</returns>
        private bool IsToolbarVisible()
        {
            // If all five flags are false, the whole top panel is hidden and the fill-docked
            // browser panel takes the full height.
            return this.mShowGoButton || this.mShowHomeButton || this.mShowNextButton || this.mShowBackButton || this.mShowAddressField;
        }

        /// <summary>
        /// Recalculates the form.
        /// </summary>
        private void RecalcPanelVisibility()
        {
            // Setters called during designer initialization only store their flags; EndInit calls
            // this again once the flags are final.
            if (this.mInitialized)
            {
                this.GoPanel.Visible = this.mShowGoButton;
                this.HomePanel.Visible = this.mShowHomeButton;
                this.NextPanel.Visible = this.mShowNextButton;
                this.BackPanel.Visible = this.mShowBackButton;
                this.AddressPanel.Visible = this.mShowAddressField;

                // toolbar is visible?
                this.topPanel.Visible = this.IsToolbarVisible();
            }
        }

        /// <summary>
        /// Prepare initializing of the browser control.
        /// </summary>
        protected virtual void BeginInit()
        {
            this.mInitialized = false;
        }

        /// <summary>
        /// Initializes all controls and variables used in the browser portion of the program.
        /// </summary>
        protected virtual void EndInit()
        {
            int index;

            // The flag is set before any other step, because RecalcPanelVisibility and
            // NavigateToUrl both return early while it is false.
            this.mInitialized = true;
            this.RecalcPanelVisibility();

            if (!this.AddressReadOnly)
            {
                // Attached only when the address is editable at this point, so the on-screen
                // keyboard appears on focus and is hidden on blur.
                this.URLTextBox.GotFocus += this.GotFocusKeypad;
                this.URLTextBox.LostFocus += this.LostFocusKeypad;
                this.SetPositionOfURLEditField();
            }

            // The list is cleared first so that running EndInit again rebuilds it instead of
            // adding duplicate entries.
            this.AddressComboBox.Items.Clear();

            for (index = 0; index < this.PredefinedAddresses.Count; index++)
            {
                this.AddressComboBox.Items.Add(this.PredefinedAddresses[index]);
            }

            // Replays the address assigned during initialization, which the Address setter stored
            // but could not navigate to while the flag was false.
            this.NavigateToUrl(this.mAddress);
            this.RecalcButtons();

            if (this.BrowserMain != null)
            {
                // Link up the event handlers for Forward and Backwards state
                this.BrowserMain.CanGoForwardChanged += new EventHandler(this.WebBrowser1_CanGoFowardChanged);
                // Both history events go to the same handler, because RecalcButtons recomputes
                // back and forward together.
                this.BrowserMain.CanGoBackChanged += new EventHandler(this.WebBrowser1_CanGoFowardChanged);
            }
        }

        /// <summary>
        /// Handles the CanGoForwardChanged and CanGoBackChanged events of the BrowserMain control.
        /// </summary>
        /// <param name="sender">Ctrl being clicked</param>
        /// <param name="e">Passed parameters</param>
        private void WebBrowser1_CanGoFowardChanged(object sender, System.EventArgs e)
        {
            this.RecalcButtons();
        }

        /// <summary>
        /// Sets the position of URL edit field.
        /// </summary>
        private void SetPositionOfURLEditField()
        {
            // With the designer values, the combo box at (2,7) sized 114x23 gives a text box at
            // (5,10) sized 92x17. This covers the edit area and leaves the drop-down arrow
            // visible.
            Point point = this.AddressComboBox.Location;
            const int marginx = 3;
            const int marginy = 3;
            const int marginwidth = 22;
            const int marginheight = 6;

            int x, y = 0;
            point = this.AddressComboBox.Location;
            x = point.X + marginx;
            y = point.Y + marginy;
            this.URLTextBox.Width = this.AddressComboBox.Width - marginwidth;
            this.URLTextBox.Height = this.AddressComboBox.Height - marginheight;
            this.URLTextBox.Location = new System.Drawing.Point(x, y);
        }

        /// <summary>
        /// Navigates to given URL.
        /// </summary>
        /// <param name="url">The url.</param>
        private void NavigateToUrl(string url)
        {
            // Calls made during BeginInit/EndInit are dropped; EndInit navigates to mAddress
            // itself.
            if (!this.mInitialized)
            {
                return;
            }

            // This property always returns true, so only the initialization check above can stop
            // navigation.
            if (!WebBrowserControlCF.IsTransportLayerSecuritySupported)
            {
                return;
            }

            // Validate URL
            url = Peldevio.ApplicationFramework.Common.Utilities.UrlValidator.CheckAndCorrectUrl(url, UseProjectFilesAsSource, UseExternalCFcardAsSource);
            // An invalid URL leaves mAddress unchanged, so the text box goes back to the old
            // address and that address is loaded again. A null or empty corrected value counts as
            // valid, which clears the address without navigating.
            if (this.IsValidUrl(url))
            {
                this.mAddress = url;
            }

            this.Addresstext = this.mAddress;

            try
            {
                // The Uri constructor throws for strings it cannot parse; that exception and any
                // socket errors are only logged.
                if ((!string.IsNullOrEmpty(this.mAddress)) && (this.BrowserMain != null))
                {
                    this.BrowserMain.Navigate(new Uri(this.mAddress));
                }
            }
            catch (System.Net.Sockets.SocketException sex)
            {
                log.Error("Error navigating to URL: " + sex.Message);
            }
            catch (Exception ex)
            {
                log.Error("Error navigating to URL: " + ex.Message);
            }
        }

        /// <summary>
        /// Handles the Click event of the HomeButton.
        /// </summary>
        /// <param name="sender">Ctrl being clicked</param>
        /// <param name="e">Passed parameters</param>
        private void HomeButton_Click(object sender, System.EventArgs e)
        {
            this.GoHome();
        }

        /// <summary>
        /// Handles the Click event of the BackButton.
        /// </summary>
        /// <param name="sender">The ctrl being clicked</param>
        /// <param name="e">Passed parameters</param>
        private void BackButton_Click(object sender, System.EventArgs e)
        {
            this.GoBack();
        }

        /// <summary>
        /// Recalcs the buttons.
        /// </summary>
        private void RecalcButtons()
        {
            // Home is enabled only when a home address is set. Back and forward follow the browser
            // history, and are disabled when there is no browser.
            this.HomeButtonItem.Enabled = !string.IsNullOrEmpty(this.mHomeAddress);
            if ((this.BrowserMain != null) && (WebBrowserControlCF.IsTransportLayerSecuritySupported))
            {
                this.BackButtonItem.Enabled = this.BrowserMain.CanGoBack;
                this.NextButtonItem.Enabled = this.BrowserMain.CanGoForward;
            }
            else
            {
                this.BackButtonItem.Enabled = false;
                this.NextButtonItem.Enabled = false;
            }
        }

        /// <summary>
        /// Handles the Click event of the NextButton.
        /// </summary>
        /// <param name="sender">Ctrl being clicked</param>
        /// <param name="e">Passed parameters</param>
        private void NextButton_Click(object sender, System.EventArgs e)
        {
            this.GoForward();
        }

        /// <summary>
        /// Handles the Click event of the GoButton.
        /// </summary>
        /// <param name="sender">Ctrl being clicked</param>
        /// <param name="e">Passed parameters</param>
        private void GoButton_Click(object sender, System.EventArgs e)
        {
            // Navigates straight to the typed text without going through the Address setter, so no
            // PropertyChanged is raised. Pressing Enter in the text box, by contrast, does go
            // through the setter.
            this.NavigateToUrl(this.Addresstext);
        }

        /// <summary>
        /// Handles the KeyDown event of the URLTextBox.
        /// </summary>
        /// <param name="sender">Ctrl that calls the event</param>
        /// <param name="e">Passed parameters</param>
        private void URLTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Going through the setter means validation, navigation and PropertyChanged all
                // happen for the typed address.
                this.Address = this.Addresstext;
            }
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the AddressComboBox.
        /// </summary>
        /// <param name="sender">Ctrl that calls the event</param>
        /// <param name="e">A System.EventArgs that contains the event data.</param>
        private void AddressComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // This handler is attached to both SelectedIndexChanged and SelectedValueChanged, so
            // one selection can run it, and its web validation, twice. With no selection,
            // GetCurrentURL gives an empty string.
            this.Address = this.GetCurrentURL();
        }

        /// <summary>
        /// Gets the current URL.
        /// </summary>
        /// <returns>Returns a string value - Current URL</returns>
        private string GetCurrentURL()
        {
            // A SelectedIndex of -1 means nothing is selected, and the method returns an empty
            // string.
            var i = this.AddressComboBox.SelectedIndex;
            if (i >= 0)
            {
                var selected = this.AddressComboBox.Items[this.AddressComboBox.SelectedIndex];
                if (selected != null)
                {
                    return selected.ToString();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Invoke Navigating event
        /// </summary>
        /// <param name="sender">Object being sent</param>
        /// <param name="e">Passed parameters</param>
        private void Navigating_error(object sender, System.Windows.Forms.WebBrowserNavigatingEventArgs e)
        {
            // With no subscriber the navigation continues unchanged; otherwise a subscriber can
            // set Cancel and stop the browser from loading the page.
            var handler = this.Navigating;
            if (handler == null)
            {
                return;
            }

            var args = new NavigatingEventArgs(e.Url);
            handler(this, args);
            e.Cancel = args.Cancel;
        }

        /// <summary>
        /// Invoke Navigated event
        /// </summary>
        /// <param name="sender">Object being sent</param>
        /// <param name="e">Passed parameters</param>
        private void BrowserMain_Navigated(object sender, System.Windows.Forms.WebBrowserNavigatedEventArgs e)
        {
            if (this.BrowserMain == null)
            {
                return;
            }

            // Shows the URL the browser actually ended up at, which may differ from mAddress after
            // a redirect.
            this.Addresstext = this.BrowserMain.Url.ToString();
            // Moving focus to the browser takes it away from the URL text box, which runs
            // LostFocusKeypad and hides the keyboard.
            this.BrowserMain.Focus();

            EventHandler<NavigatedEventArgs> handler = this.Navigated;
            if (handler != null)
            {
                handler(this, new NavigatedEventArgs(e.Url));
            }
        }

        /// <summary>
        /// Handles the GotFocus event of the URLTextBox.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void GotFocusKeypad(object sender, EventArgs e)
        {
            // Clears the box when it gains focus so the user starts typing a new address. The
            // keyboard is positioned using the combo box's client rectangle.
            this.URLTextBox.Text = string.Empty;
            CreateKeyboardInstance();
        }

        /// <summary>
        /// Handles the LostFocus event of the URLTextBox.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void LostFocusKeypad(object sender, EventArgs e)
        {
            HideKeyboardInstance();
            // Moves focus on to the next control (forward, any tab stop, nested controls, wrapping
            // round), so focus leaves the text box.
            this.URLTextBox.SelectNextControl(this.URLTextBox, true, false, false, true);
        }

        /// <summary>
        /// Creates the keyboard instance.
        /// </summary>
        private void CreateKeyboardInstance()
        {
            IKeyboardHelper keyboardHelper = KeyboardHelperFactory.KeyboardHelper;
            // The factory may provide no helper, in which case no keyboard is shown.
            if (keyboardHelper is object)
            {
                keyboardHelper.ShowFullKeyboard(this.AddressComboBox.ClientRectangle);
            }
        }

        /// <summary>
        /// Hides the keyboard instance.
        /// </summary>
        private static void HideKeyboardInstance()
        {
            IKeyboardHelper keyboardHelper = KeyboardHelperFactory.KeyboardHelper;
            if (keyboardHelper is object)
            {
                keyboardHelper.HideKeyboard();
            }
        }

        /// <summary>
        /// Checks, is Url valid and can be used as a path for a browser to be shown
        /// </summary>
        /// <param name="url">Url neeeding validation</param>
        /// <returns>Value of is valid url</returns>
        private bool IsValidUrl(string url)
        {
            bool isValidUrl;
            // Empty, file and blank URLs are accepted without a network check, so local pages and
            // clearing the address do not need a connection.
            if (string.IsNullOrEmpty(url) ||
                    Common.Utilities.UrlValidator.IsFileUri(url) ||
                    Common.Utilities.UrlValidator.IsBlankUrl(url))
            {
                return true;
            }

            try
            {
                var req = System.Net.WebRequest.Create(url);
                // This is a blocking request made on the calling thread. Only an OK status counts
                // as valid, so a 404 response or a failed connection both return false.
                System.Net.WebResponse resp = req.GetResponse();
                var code = this.httpsServiceLazy.Value.GetHttpStatusCode(resp);

                req.Abort();
                isValidUrl = code == System.Net.HttpStatusCode.OK;
            }
            catch (System.Net.Sockets.SocketException sx)
            {
                isValidUrl = false;
                // Errors are only logged at debug level, and the caller silently keeps the
                // previous address.
                log.DebugFormat("URL '{0}' validation failed with exception\n{1}", url, sx);
            }
            catch (Exception ex)
            {
                isValidUrl = false;
                log.DebugFormat("URL '{0}' validation failed with exception\n{1}", url, ex);
            }

            return isValidUrl;
        }

        /// <summary>
        /// Gets a valid of is transport layer secrity supported.
        /// </summary>
        private static bool IsTransportLayerSecuritySupported
        {
            get
            {
                try
                {
                    // The try block holds only a constant, so this property returns true.
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            // Subscribers are stored on the helper, which is the object that raises the event.
            add { this.propertyChangeHelper.PropertyChanged += value; }
            remove { this.propertyChangeHelper.PropertyChanged -= value; }
        }

        #endregion

        #region ISupportInitialize Members

        /// <summary>
        /// Signals the object that initialization is starting.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        void ISupportInitialize.BeginInit()
        {
            this.BeginInit();
        }

        /// <summary>
        /// Signals the object that initialization is complete.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        void ISupportInitialize.EndInit()
        {
            this.EndInit();
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="Control"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Child controls such as the browser and the panels are disposed by base.Dispose
            // through the Controls collection; only the components container is disposed here.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Creates the components.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebBrowserControlCF));
            this.topPanel = new System.Windows.Forms.Panel();
            this.AddressPanel = new System.Windows.Forms.Panel();
            this.URLTextBox = new System.Windows.Forms.TextBox();
            this.AddressComboBox = new System.Windows.Forms.ComboBox();
            this.GoPanel = new System.Windows.Forms.Panel();
            this.GoButtonItem = new Peldevio.ApplicationFramework.Controls.Controls.ImageButton();
            this.HomePanel = new System.Windows.Forms.Panel();
            this.HomeButtonItem = new Peldevio.ApplicationFramework.Controls.Controls.ImageButton();
            this.BackPanel = new System.Windows.Forms.Panel();
            this.BackButtonItem = new Peldevio.ApplicationFramework.Controls.Controls.ImageButton();
            this.NextPanel = new System.Windows.Forms.Panel();
            this.NextButtonItem = new Peldevio.ApplicationFramework.Controls.Controls.ImageButton();
            this.PictureBoxBrowserPanel = new System.Windows.Forms.Panel();
            this.PictureBox1 = new System.Windows.Forms.PictureBox();
            this.topPanel.SuspendLayout();
            this.AddressPanel.SuspendLayout();
            this.GoPanel.SuspendLayout();
            this.HomePanel.SuspendLayout();
            this.BackPanel.SuspendLayout();
            this.NextPanel.SuspendLayout();
            this.PictureBoxBrowserPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // topPanel
            // 
            this.topPanel.Controls.Add(this.AddressPanel);
            this.topPanel.Controls.Add(this.GoPanel);
            this.topPanel.Controls.Add(this.HomePanel);
            this.topPanel.Controls.Add(this.BackPanel);
            this.topPanel.Controls.Add(this.NextPanel);
            this.topPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.topPanel.Location = new System.Drawing.Point(0, 0);
            this.topPanel.Name = "topPanel";
            this.topPanel.Size = new System.Drawing.Size(387, 40);
            // 
            // AddressPanel
            // 
            this.AddressPanel.Controls.Add(this.URLTextBox);
            this.AddressPanel.Controls.Add(this.AddressComboBox);
            this.AddressPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AddressPanel.Location = new System.Drawing.Point(0, 0);
            this.AddressPanel.Name = "AddressPanel";
            this.AddressPanel.Size = new System.Drawing.Size(155, 40);
            // 
            // URLTextBox
            // 
            this.URLTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.URLTextBox.Location = new System.Drawing.Point(5, 10);
            this.URLTextBox.Name = "URLTextBox";
            this.URLTextBox.Size = new System.Drawing.Size(149, 23);
            this.URLTextBox.TabIndex = 7;
            this.URLTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.URLTextBox_KeyDown);
            // 
            // AddressComboBox
            // 
            this.AddressComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.AddressComboBox.Location = new System.Drawing.Point(2, 7);
            this.AddressComboBox.Name = "AddressComboBox";
            this.AddressComboBox.Size = new System.Drawing.Size(114, 23);
            this.AddressComboBox.TabIndex = 8;
            this.AddressComboBox.SelectedIndexChanged += new System.EventHandler(this.AddressComboBox_SelectedIndexChanged);
            this.AddressComboBox.SelectedValueChanged += new System.EventHandler(this.AddressComboBox_SelectedIndexChanged);
            // 
            // GoPanel
            // 
            this.GoPanel.Controls.Add(this.GoButtonItem);
            this.GoPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.GoPanel.Location = new System.Drawing.Point(155, 0);
            this.GoPanel.Name = "GoPanel";
            this.GoPanel.Size = new System.Drawing.Size(58, 40);
            // 
            // GoButtonItem
            // 
            this.GoButtonItem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.GoButtonItem.Image = ((System.Drawing.Bitmap)(resources.GetObject("GoButtonItem.Image")));
            this.GoButtonItem.Location = new System.Drawing.Point(0, 2);
            this.GoButtonItem.Name = "GoButtonItem";
            this.GoButtonItem.Size = new System.Drawing.Size(58, 36);
            this.GoButtonItem.TabIndex = 5;
            this.GoButtonItem.Click += new System.EventHandler(this.GoButton_Click);
            // 
            // HomePanel
            // 
            this.HomePanel.Controls.Add(this.HomeButtonItem);
            this.HomePanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.HomePanel.Location = new System.Drawing.Point(213, 0);
            this.HomePanel.Name = "HomePanel";
            this.HomePanel.Size = new System.Drawing.Size(58, 40);
            // 
            // HomeButtonItem
            // 
            this.HomeButtonItem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.HomeButtonItem.Image = ((System.Drawing.Bitmap)(resources.GetObject("HomeButtonItem.Image")));
            this.HomeButtonItem.Location = new System.Drawing.Point(-1, 2);
            this.HomeButtonItem.Name = "HomeButtonItem";
            this.HomeButtonItem.Size = new System.Drawing.Size(58, 36);
            this.HomeButtonItem.TabIndex = 6;
            this.HomeButtonItem.Click += new System.EventHandler(this.HomeButton_Click);
            // 
            // BackPanel
            // 
            this.BackPanel.Controls.Add(this.BackButtonItem);
            this.BackPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.BackPanel.Location = new System.Drawing.Point(271, 0);
            this.BackPanel.Name = "BackPanel";
            this.BackPanel.Size = new System.Drawing.Size(58, 40);
            // 
            // BackButtonItem
            // 
            this.BackButtonItem.Image = ((System.Drawing.Bitmap)(resources.GetObject("BackButtonItem.Image")));
            this.BackButtonItem.Location = new System.Drawing.Point(0, 2);
            this.BackButtonItem.Name = "BackButtonItem";
            this.BackButtonItem.Size = new System.Drawing.Size(58, 36);
            this.BackButtonItem.TabIndex = 3;
            this.BackButtonItem.Click += new System.EventHandler(this.BackButton_Click);
            // 
            // NextPanel
            // 
            this.NextPanel.Controls.Add(this.NextButtonItem);
            this.NextPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.NextPanel.Location = new System.Drawing.Point(329, 0);
            this.NextPanel.Name = "NextPanel";
            this.NextPanel.Size = new System.Drawing.Size(58, 40);
            // 
            // NextButtonItem
            // 
            this.NextButtonItem.Image = ((System.Drawing.Bitmap)(resources.GetObject("NextButtonItem.Image")));
            this.NextButtonItem.Location = new System.Drawing.Point(0, 2);
            this.NextButtonItem.Name = "NextButtonItem";
            this.NextButtonItem.Size = new System.Drawing.Size(58, 36);
            this.NextButtonItem.TabIndex = 4;
            this.NextButtonItem.Click += new System.EventHandler(this.NextButton_Click);
            // 
            // PictureBoxBrowserPanel
            // 
            this.PictureBoxBrowserPanel.Controls.Add(this.PictureBox1);
            this.PictureBoxBrowserPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PictureBoxBrowserPanel.Location = new System.Drawing.Point(0, 40);
            this.PictureBoxBrowserPanel.Name = "PictureBoxBrowserPanel";
            this.PictureBoxBrowserPanel.Size = new System.Drawing.Size(387, 298);
            // 
            // PictureBox1
            // 
            this.PictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.PictureBox1.BackColor = System.Drawing.Color.White;
            this.PictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("PictureBox1.Image")));
            this.PictureBox1.Location = new System.Drawing.Point(3, 3);
            this.PictureBox1.Name = "PictureBox1";
            this.PictureBox1.Size = new System.Drawing.Size(381, 292);
            this.PictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            // 
            // WebBrowserControlCF
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.PictureBoxBrowserPanel);
            this.Controls.Add(this.topPanel);
            this.Name = "WebBrowserControlCF";
            this.Size = new System.Drawing.Size(387, 336);
            this.topPanel.ResumeLayout(false);
            this.AddressPanel.ResumeLayout(false);
            this.GoPanel.ResumeLayout(false);
            this.HomePanel.ResumeLayout(false);
            this.BackPanel.ResumeLayout(false);
            this.NextPanel.ResumeLayout(false);
            this.PictureBoxBrowserPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
