using System;
using System.Drawing;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Settings;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.KeyPanel;
using Core.Api.Service;
using Form = Peldevio.ApplicationFramework.Controls.Controls.Form;

namespace Peldevio.ApplicationFramework.Controls.Runtime
{
    /// <summary>
    /// Base class for every form in Peldevio.ApplicationFramework.Controls.Runtime
    /// </summary>
    public class FormBase : Form
    {
        #region fields

        protected bool m_ShowKeyboard;
        private IKeyPanelNavigator m_keyPanelNavigator;
        TerminalNavigationStrategy m_navigationStrategy;
        private bool m_paintedOnce;

        #endregion

        #region properties

        private ISystemSettings SystemSettings => Peldevio.ApplicationFramework.Common.Runtime.GlobalsBase.Instance.SystemSettings;

        #endregion

        #region constructor, dispose

        /// <summary>
        /// Constructor
        /// </summary>
        public FormBase()
        {
            MaximizeBox = false;
            MinimizeBox = false;
            m_ShowKeyboard = true;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.SetDefaultFont();

            InitializeKeyPanelNavigator();
        }

        private void InitializeKeyPanelNavigator()
        {
            if (SystemSettings.IsKeyPanel)
            {
                m_navigationStrategy = new TerminalNavigationStrategy(null, Controls);
                m_keyPanelNavigator = new KeyPanelDialogNavigator(this, m_navigationStrategy);
            }
        }

        private void DisposeKeyPanelNavigator()
        {
            if (m_keyPanelNavigator != null)
            {
                m_keyPanelNavigator.DisposeDisposable();
                m_keyPanelNavigator = null;
                m_navigationStrategy = null;
            }
        }

        /// <summary>
        /// this event is called when the window will be screen initial set up.
        /// </summary>
        protected virtual void SetupWindowSizeAndPosition()
        {
            if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                //-----------ACHTUNG------
                // wenn hier bounds auf Screen.PrimaryScreen.WorkingArea gesetzt wird, dann wird das Windows Start Menü nicht überdeckt auf dem Touchpanel
                if (this.Bounds.Width > System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width || this.Bounds.Height > System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height)
                    this.Bounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            }

            this.CenterOnScreen();
        
        }
        #endregion

        #region Form overrides
        protected override void OnHandleCreated(EventArgs e)
        {
            PeldevioFormsWithHandles.UpdateForm(this);  // Register the form as PeldevioForm, when the form is really created
            base.OnHandleCreated(e);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            DisposeKeyPanelNavigator();
            PeldevioFormsWithHandles.RemoveForm(this); // deregister the form
        }

        protected override void Dispose(bool disposing)
        {

            if (disposing)
                CloseKeyboard();
            base.Dispose(disposing);
            PeldevioFormsWithHandles.RemoveForm(this); // deregister the form
        }

        #endregion

        #region Keyboard handling

        /// <summary>
        /// Shows the keyboard.
        /// </summary>
        /// <param name="rectangle">The rectangle that was clicked on.</param>
        protected virtual void ShowKeyboard(Rectangle rectangle)
        {
            ShowKeyboard(rectangle, false);
        }

        /// <summary>
        /// Shows the keyboard.
        /// </summary>
        /// <param name="rectangle">The rectangle that was clicked on.</param>
        /// <param name="showAsAsterix">if set to <c>true</c> SecureTextBox will be called (only CF)</param>
        protected virtual void ShowKeyboard(Rectangle rectangle, bool showAsAsterix)
        {
            if (!m_ShowKeyboard)
                return;
            IKeyboardHelper keyboardHelper = KeyboardHelperFactory.KeyboardHelper;
            if (keyboardHelper == null)
                return;

            keyboardHelper.ShowFullKeyboard(this.RectangleToScreen(rectangle), showAsAsterix);
        }

        /// <summary>
        /// Hides the keyboard.
        /// </summary>
        protected virtual void HideKeyboard()
        {
            IKeyboardHelper keyboardHelper = KeyboardHelperFactory.KeyboardHelper;
            if (keyboardHelper != null)
                keyboardHelper.HideKeyboard();
        }

        protected virtual void CloseKeyboard()
        {
            IKeyboardHelper keyboardHelper = KeyboardHelperFactory.KeyboardHelper;
            if (keyboardHelper != null)
                keyboardHelper.CloseKeyboard();
        }

        #endregion

        /// <summary>
        /// Returns the rectangle of a control.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <returns>The rectangle.</returns>
        private Rectangle GetRectangle(object sender)
        {
            Rectangle rectangle = Rectangle.Empty;
            Control control = sender as Control;
            if (control != null)
                rectangle = control.Bounds;
            return rectangle;
        }

        /// <summary>
        /// Called when the textboxes get focus.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Additional Parameters.</param>
        protected void OnTextBoxesGotFocus(object sender, EventArgs e)
        {
            OnShowKeyboard(sender, e);
        }

        /// <summary>
        /// Called when the textboxes lost focus.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Additional Parameters.</param>
        protected void OnTextBoxesLostFocus(object sender, EventArgs e)
        {
            OnHideKeyboard(sender, e);
        }

        protected virtual void OnShowKeyboard(object sender, EventArgs e)
        {
            Rectangle rectangle = GetRectangle(sender);
            ShowKeyboard(rectangle);
        }

        protected virtual void OnShowKeyboardDisplayAsterix(object sender, EventArgs e)
        {
            Rectangle rectangle = GetRectangle(sender);
            ShowKeyboard(rectangle, true);
        }

        protected virtual void OnHideKeyboard(object sender, EventArgs e)
        {
            HideKeyboard();
        }

        protected virtual void OnCloseKeyboard(object sender, EventArgs e)
        {
            CloseKeyboard();
        }

        protected virtual void SetDefaultFont()
        {
            this.Font = ProjectUISettingsCF.Font;

            foreach (Control c in Controls)
            {
                var fontProperty = c.GetType().GetProperty("Font", typeof(Font));
                if (fontProperty != null)
                {
                    try
                    {
                        fontProperty.SetValue(c, this.Font, null);
                    }
                    catch (System.Reflection.TargetInvocationException ex)
                    {
                        if (!(ex.InnerException is NotSupportedException))
                            throw;
                        // otherwise this control don't support the Font property
                    }
                    catch (NotSupportedException)
                    {
                        // In some cases accessibility of controls can be high. For example Box centers
                        // have Japanese or Chinese text and they have huge fonts. If somebody tries to
                        // sat smaller font, then exception is thrown. For this kind of controls we want
                        // to catch and ignore the exception.
                        // Japanese and Chinese exception texts does not help us, these strings are not
                        // included in trim.
                    }
                }
            }
        }

        #region InitializeComponent
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FormBase
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(638, 455);
            this.Name = "FormBase";
            this.ResumeLayout(false);

        }
        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            PaintKeyPanelNavigator(e);

            m_paintedOnce = true;
        }

        private void PaintKeyPanelNavigator(PaintEventArgs e)
        {
            if (m_keyPanelNavigator != null)
            {
                if (m_paintedOnce == false)
                    m_keyPanelNavigator.SelectFirstObjectOnScreen();
                m_keyPanelNavigator.OnPaint(e);
            }
        }

        public new DialogResult ShowDialog()
        {
            IScreenManager screenManager = ServiceContainerCF.GetService<IScreenManager>();
            screenManager.RegisterDialog(this);

            if (Peldevio.ApplicationFramework.Common.Utilities.PeldevioApplication.IsWinCEPlatform)
                BringToFront();
            else
                TopMost = Peldevio.ApplicationFramework.Common.Runtime.GlobalsBase.Instance.ProjectSettings.Topmost;

            return this.ShowDialogWithActiveWindowOwner();
        }
    }
}
