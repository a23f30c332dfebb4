/*
 * Hosts a single child control inside a WinForms container and keeps that child's font,
 * visibility, enabled state and focus in step with the container. The child is built lazily by the
 * abstract CreateHostedControl the first time HostedControl is read, then docked to fill the
 * container, and its mouse down and up events are raised again as the container's own. Font
 * settings are stored in fields and pushed to the child through RefreshFont and SetFont, which is
 * held back between BeginInit and EndInit. Visible and Enabled are recomputed from dynamic values,
 * blink state and security checks against an owner form that is looked up once found and cached.
 * Key panel editing moves focus between container and child, and activation switches how
 * DynamicBinding entries update the control.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Linq;

using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.KeyPanel;
using Peldevio.ApplicationFramework.Common.Data;
using Core.Controls.Api.Lifecycle;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Designer;
using System.Drawing;
namespace Peldevio.ApplicationFramework.Controls
{
    public abstract class ThirdPartyHostCF : Control, ISupportInitialize, IVisibilityBasedDynamicsSupport, IOwnedControl, IEnabledBasedDynamicsSupport, IKeyPanelEditControl, IHibernation, IFontObject
    {
        /// <summary>
        /// Null until HostedControl is first read; Dispose only unhooks and disposes it if it was
        /// created.
        /// </summary>
        private Control m_HostedControl;
        private bool m_IsBold = false;
        private bool m_IsItalic = false;
        private bool m_IsUnderline = false;
        /// <summary>
        /// While empty, RefreshFont returns early, so no font reaches the child until a name is
        /// set.
        /// </summary>
        private string m_FontName = "";
        private double m_FontSize = 10;
        /// <summary>
        /// False only between BeginInit and EndInit; RefreshFont does nothing while it is false.
        /// </summary>
        protected bool m_IsInitialized;
        private bool blinkEnabled = false;
        private bool blinkDynamicsValue = false;
        private bool visibleDynamicsValue = true;
        private bool visibleDynamicsEnabled = true;
        private bool enabledDynamicsValue = true;
        private bool enableDynamicsEnabled = true;
        /// <summary>
        /// Initial font values are stored only through IFontObject and are ignored in design mode.
        /// </summary>
        private string initialFontFamily;
        private int initialFontSize;
        /// <summary>
        /// Cached owner form; stays null and is looked up again on each OwnerForm read until a form
        /// is found.
        /// </summary>
        private Peldevio.ApplicationFramework.Controls.Controls.Form screen;
        /// <summary>
        /// Holds the value already passed through BlinkHelper.AdjustBlinkInterval by the
        /// BlinkInterval setter.
        /// </summary>
        private int blinkInterval = 1200;
        /// <summary>
        /// True when the hosted child, not the container, is meant to hold keyboard focus.
        /// </summary>
        private bool keyPanelEditMode;

        /// <summary>
        /// Creates the hosted control.
        /// </summary>
        protected abstract Control CreateHostedControl();

        public ThirdPartyHostCF()
        {
            // Field initializers have already run, so FontName is empty here and RefreshFont
            // returns before touching HostedControl.
            m_IsInitialized = true;
            RefreshFont();
        }
        /// <summary>
        /// hosted control
        /// </summary>
        [PeldevioBrowsable(false)]
        public Control HostedControl
        {
            get
            {
                if (m_HostedControl == null)
                {
                    m_HostedControl = CreateHostedControl();
                    m_HostedControl.Dock = DockStyle.Fill;
                    // The event args are forwarded unchanged, so handlers attached to the
                    // container also see clicks made on the child.
                    m_HostedControl.MouseDown += new MouseEventHandler(HostedControl_MouseDown);
                    m_HostedControl.MouseUp += new MouseEventHandler(HostedControl_MouseUp);

                    // The child is added with layout suspended, and ResumeLayout(false) skips an
                    // immediate layout pass.
                    this.SuspendLayout();
                    this.Controls.Add(m_HostedControl);
                    this.ResumeLayout(false);
                }

                return m_HostedControl;
            }
        }

        /// <summary>
        /// The child is created in code by HostedControl, so the collection is marked hidden for
        /// the framework's designer serialization.
        /// </summary>
        [PeldevioDesignerSerializationVisibility(Core.Component.Api.ComponentModel.PeldevioDesignerSerializationVisibility.Hidden)]
        public new Control.ControlCollection Controls
        {
            get { return base.Controls; }
        }
        /// <summary>
        /// By WinForms convention, returning true makes the designer always write FontName, even
        /// when it is empty.
        /// </summary>
        public bool ShouldSerializeFontName()
        {
            return true;
        }

        [DefaultValue(false)]
        public bool IsBold
        {
            get { return m_IsBold; }
            set
            {
                // Each font setter returns on an unchanged value, so the font is only rebuilt on a
                // real change.
                if (m_IsBold == value)
                    return;

                m_IsBold = value;
                RefreshFont();
            }
        }

        [DefaultValue(false)]
        public bool IsItalic
        {
            get { return m_IsItalic; }
            set
            {
                if (m_IsItalic == value)
                    return;

                m_IsItalic = value;
                RefreshFont();
            }
        }

        [DefaultValue(false)]
        public bool IsUnderline
        {
            get { return m_IsUnderline; }
            set
            {
                if (m_IsUnderline == value)
                    return;

                m_IsUnderline = value;
                RefreshFont();
            }
        }

        public string FontName
        {
            get
            {
                return m_FontName;
            }
            set
            {
                if (m_FontName == value)
                    return;

                m_FontName = value;
                RefreshFont();
            }
        }

        public double FontSize
        {
            get
            {
                return m_FontSize;
            }
            set
            {
                // Exact double comparison; RefreshFont later rounds with Convert.ToInt32, so 10.5
                // becomes 10 and 11.5 becomes 12.
                if (m_FontSize == value)
                    return;

                m_FontSize = value;
                RefreshFont();
            }
        }

        /// <summary>
        /// Change the font of the hosted control.
        /// </summary>
        /// <param name="newFont">New font to be set.</param>
        protected virtual void SetFont(Font newFont)
        {
            // Reading HostedControl here creates the child if needed; a child implementing
            // IThirdPartyControl gets the font through that interface instead of Control.Font.
            if (HostedControl is IThirdPartyControl)
                (HostedControl as IThirdPartyControl).Font = newFont;
            else
                HostedControl.Font = newFont;
        }

        protected void RefreshFont()
        {
            // During initialization the font is applied once, at EndInit.
            if (!m_IsInitialized)
                return;

            if (string.IsNullOrEmpty(FontName))
                return;
            // Sizes of zero or below leave the current font unchanged.
            if (FontSize <= 0)
                return;

            Font newFont;
            try
            {
                // The size is rounded to an int before the lookup, so 0.4 passes the guard above
                // but is requested as 0.
                newFont = TextMeasurementHelper.GetFont(FontName, System.Convert.ToInt32(FontSize), IsBold, IsItalic, IsUnderline);
            }
            catch (ArgumentException)
            {
                // If building the font fails with an ArgumentException, the child keeps its
                // previous font.
                return;
            }
            SetFont(newFont);
        }

        /// <summary>
        /// Occurs before this component is initialized.
        /// </summary>
        protected virtual void BeginInit()
        {
            m_IsInitialized = false;
        }

        /// <summary>
        /// Occurs when this component is initialized.
        /// </summary>
        protected virtual void EndInit()
        {
            // Font properties set during initialization are applied together here.
            m_IsInitialized = true;
            RefreshFont();
        }
        private void HostedControl_MouseDown(object sender, MouseEventArgs e)
        {
            OnMouseDown(e);
        }
        private void HostedControl_MouseUp(object sender, MouseEventArgs e)
        {
            OnMouseUp(e);
        }
        void ISupportInitialize.BeginInit()
        {
            BeginInit();
        }
        void ISupportInitialize.EndInit()
        {
            EndInit();
        }

        Peldevio.ApplicationFramework.Controls.Controls.Form IOwnedControl.OwnerForm
        {
            get
            { return OwnerForm; }
        }

        private Peldevio.ApplicationFramework.Controls.Controls.Form OwnerForm
        {
            get
            {
                // Searches up the parent chain for the owning form.
                if (screen == null)
                {
                    // The nearest Form up the parent chain, so a host inside a panel still finds
                    // its screen.
                    screen = FormHelper.Instance.GetOwnerForm(this) as Peldevio.ApplicationFramework.Controls.Controls.Form;
                }

                // At runtime, every read of OwnerForm while blinking is enabled notifies the
                // screen blink service again, so setting IsBlinkEnabled to true reaches the
                // service through this getter as well as through the setter.
                if (!PeldevioDesignerProperties.IsInDesignMode && screen != null && IsBlinkEnabled)
                {
                    // in CF we need to init the screen blink service here (not enough time in interface wrapper)
                    ((IForm)screen).ScreenBlinkService.IsBlinkEnabledChanged(this, IsBlinkEnabled, this.BlinkInterval);
                    ((IForm)screen).ScreenBlinkService.BlinkIntervalChanged(this, IsBlinkEnabled, Peldevio.ApplicationFramework.Controls.Blink.BlinkHelper.AdjustBlinkInterval(0, true), this.BlinkInterval);
                }

                return screen;
            }
        }
        #region IVisibilityBasedDynamicsSupport Members
        /// <summary>
        /// Gets or sets whether the control blinks.
        /// </summary>
        [PeldevioDefaultValueAttribute(false)]
        public virtual bool IsBlinkEnabled
        {
            get
            {
                return blinkEnabled;
            }
            set
            {
                if (blinkEnabled == value)
                    return;

                blinkEnabled = value;
                // In design mode, or before the control has an owner form, only the field changes
                // and the control is repainted.
                if (!PeldevioDesignerProperties.IsInDesignMode && OwnerForm != null)
                    ((IForm)OwnerForm).ScreenBlinkService.IsBlinkEnabledChanged(this, value, this.BlinkInterval);
                this.Invalidate();
            }
        }
        [PeldevioDefaultValueAttribute(1200)]
        public virtual int BlinkInterval
        {
            get { return blinkInterval; }
            set
            {
                // The local shadows the field; because the comparison uses the adjusted value, two
                // inputs that adjust to the same interval count as no change.
                int blinkInterval = Peldevio.ApplicationFramework.Controls.Blink.BlinkHelper.AdjustBlinkInterval(value, true);
                if (this.blinkInterval == blinkInterval)
                    return;

                // The service is told the old and new interval before the field is overwritten, so
                // this order must stay.
                if (!PeldevioDesignerProperties.IsInDesignMode && OwnerForm != null)
                    ((IForm)OwnerForm).ScreenBlinkService.BlinkIntervalChanged(this, IsBlinkEnabled, this.blinkInterval, blinkInterval);

                this.blinkInterval = blinkInterval;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Dynamic control to turn on and off visible blink without applying IsBlinkEnabled dynamic, used only on blink 
        /// </summary>
        public bool BlinkDynamicsValue
        {
            get
            {
                return blinkDynamicsValue;
            }
            set
            {
                if (blinkDynamicsValue == value)
                    return;
                blinkDynamicsValue = value;
                // The blink service toggles this value to make the control flash; each change
                // recomputes Visible.
                ReevaluateVisibility();
            }
        }


        /// <summary>
        /// Gets or sets the linking value that indicates whether the button is visible based
        /// on configuration security and IVisibilityBasedDynamicsSupport.BlinkDynamicsValue.
        /// </summary>
        /// <value>Expression bool</value>
        [PeldevioDefaultValueAttribute(true)]
        public bool VisibleDynamicsValue
        {
            get
            {
                return visibleDynamicsValue;
            }
            set
            {
                if (visibleDynamicsValue == value)
                    return;
                visibleDynamicsValue = value;
                ReevaluateVisibility();
            }
        }

        /// <summary>
        /// Applies security configuration and dynamic values to the Visible property.
        /// </summary>
        public void ReevaluateVisibility()
        {
            // Once visible dynamics are disabled, Visible is left as it is.
            if (!visibleDynamicsEnabled)
                return;

            bool hasHiddenSecurity = Peldevio.ApplicationFramework.Controls.Controls.VisibilityBasedDynamicsHelper.HasHiddenSecurity(this, OwnerForm);

            // Example: no hidden security, VisibleDynamicsValue true, blinking on and
            // BlinkDynamicsValue false gives Visible false; with blinking off, BlinkDynamicsValue
            // is ignored and Visible is true.
            this.Visible = !hasHiddenSecurity && VisibleDynamicsValue &&
                (!IsBlinkEnabled || BlinkDynamicsValue);
        }

        /// <summary>
        /// Disables the visible dynamics. Used at runtime to prevent circular dependency.
        /// </summary>
        public void DisableVisibleDynamics()
        {
            // Takes effect only at runtime, and nothing in this class turns it back on.
            if (!PeldevioDesignerProperties.IsInDesignMode)
                visibleDynamicsEnabled = false;
        }

        bool IVisibilityBasedDynamicsSupport.IsBlinkEnabled
        {
            get { return IsBlinkEnabled; }
            set { IsBlinkEnabled = value; }
        }

        int IVisibilityBasedDynamicsSupport.BlinkInterval
        {
            get { return BlinkInterval; }
            set { BlinkInterval = value; }
        }

        bool IVisibilityBasedDynamicsSupport.BlinkDynamicsValue
        {
            get { return BlinkDynamicsValue; }
            set { BlinkDynamicsValue = value; }
        }

        bool IVisibilityBasedDynamicsSupport.VisibleDynamicsValue
        {
            get { return VisibleDynamicsValue; }
            set { VisibleDynamicsValue = value; }
        }

        void IVisibilityBasedDynamicsSupport.ReevaluateVisibility()
        {
            ReevaluateVisibility();
        }

        void IVisibilityBasedDynamicsSupport.DisableVisibleDynamics()
        {
            DisableVisibleDynamics();
        }
        #endregion

        #region IEnabledBasedDynamicsSupport
        /// <summary>
        /// Gets or sets the linking value that indicates whether the control is enabled based on configuration security.
        /// </summary>
        /// <value>Expression bool</value>
        public bool EnabledDynamicsValue
        {
            get
            {
                return enabledDynamicsValue;
            }
            set
            {
                if (enabledDynamicsValue == value)
                    return;
                enabledDynamicsValue = value;
                ReevaluateEnabled();
            }
        }

        /// <summary>
        /// Applies security configuration and dynamic values to the Enabled property.
        /// </summary>
        public void ReevaluateEnabled()
        {
            if (!enableDynamicsEnabled)
                return;
            // Enabled is true only when EnabledDynamicsValue and the HasDisabledSecurity result
            // are both true; after DisableEnabledDynamics, Enabled is no longer changed here.
            Enabled = (
                    EnabledDynamicsValue &&
                    Peldevio.ApplicationFramework.Controls.Controls.VisibilityBasedDynamicsHelper.HasDisabledSecurity(this, OwnerForm));
        }

        /// <summary>
        /// Disables the enable dynamics. Used at runtime to prevent circular dependency.
        /// </summary>
        public void DisableEnabledDynamics()
        {
            if (!PeldevioDesignerProperties.IsInDesignMode)
                enableDynamicsEnabled = false;
        }

        void IEnabledBasedDynamicsSupport.ReevaluateEnabled()
        {
            ReevaluateEnabled();
        }

        void IEnabledBasedDynamicsSupport.DisableEnabledDynamics()
        {
            DisableEnabledDynamics();
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed cleanup runs only when disposing is true, not from a finalizer.
            if (disposing)
            {
                if (m_HostedControl != null)
                {
                    // Removing new delegate instances works because delegates compare equal by
                    // target and method.
                    m_HostedControl.MouseUp -= new MouseEventHandler(HostedControl_MouseUp);
                    m_HostedControl.MouseDown -= new MouseEventHandler(HostedControl_MouseDown);
                    m_HostedControl.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Key Panel Editing
        protected static bool IsKeyPanel
        {
            get
            {
                // Each step is checked for null, so a missing Globals instance or SystemSettings
                // gives false.
                return Peldevio.ApplicationFramework.Common.Runtime.GlobalsBase.Instance != null &&
                    Peldevio.ApplicationFramework.Common.Runtime.GlobalsBase.Instance.SystemSettings != null &&
                    Peldevio.ApplicationFramework.Common.Runtime.GlobalsBase.Instance.SystemSettings.IsKeyPanel;
            }
        }

        private bool HostedControlInFocus
        {
            get
            {
                return keyPanelEditMode;
            }
            set
            {
                // Only a real change moves focus.
                if (keyPanelEditMode == value)
                    return;

                keyPanelEditMode = value;
                SyncFocus();
            }
        }

        /// <summary>
        /// Defaults do nothing and report false; derived hosts override them to support toggling
        /// and key handling.
        /// </summary>
        protected virtual bool KeyPanelEditToggle()
        {
            return false;
        }

        protected virtual bool KeyPanelHandleKeyEvent(TerminalKeyEventArgs e)
        {
            return false;
        }

        private void SyncFocus()
        {
            // Nothing happens when the control that the current mode expects to hold focus already
            // has it.
            if (KeyPanelIsSelected)
                return;

            if (HostedControlInFocus)
            {
                // The child is enabled before Focus, since a disabled WinForms control cannot take
                // focus.
                Control hostedControl = this.HostedControl;
                hostedControl.Enabled = true;
                hostedControl.Focus();
            }
            else
            {
                // Outside edit mode the child is disabled and focus returns to the container, so
                // keys go to the container.
                this.HostedControl.Enabled = false;
                this.Focus();
            }
        }

        protected virtual bool KeyPanelIsEditable
        {
            get { return true; }
        }

        protected virtual bool KeyPanelIsSelectable
        {
            // Hidden or disabled hosts cannot be selected from the key panel.
            get { return Visible && Enabled; }
        }

        private bool KeyPanelIsSelected
        {
            get
            {
                // Example: with edit mode off this reports the container's Focused; with it on,
                // the child's Focused.
                return !HostedControlInFocus ? this.Focused : this.HostedControl.Focused;
            }
        }

        bool IKeyPanelEditControl.IsEditable
        {
            get { return KeyPanelIsEditable; }
        }

        bool IKeyPanelEditControl.IsSelectable
        {
            get
            {
                return KeyPanelIsSelectable;
            }
        }

        bool IKeyPanelEditControl.IsSelected
        {
            get { return KeyPanelIsSelected; }
        }

        bool IKeyPanelEditControl.Toggle()
        {
            return KeyPanelEditToggle();
        }

        /// <summary>
        /// Select only reapplies focus for the current edit mode; it does not change the mode.
        /// </summary>
        void IKeyPanelEditControl.Select()
        {
            SyncFocus();
        }

        bool IKeyPanelEditControl.InEditMode
        {
            get
            {
                return HostedControlInFocus;
            }
            set
            {
                HostedControlInFocus = value;
            }
        }

        bool IKeyPanelEditControl.EnsureEditControlExists()
        {
            // Reading HostedControl creates the child if it does not yet exist.
            return HostedControl != null;
        }

        bool IKeyPanelEditControl.HandleKeyEvent(TerminalKeyEventArgs e)
        {
            return KeyPanelHandleKeyEvent(e);
        }

        /// <summary>
        /// Cancelling an edit changes nothing here; edit mode stays as it was.
        /// </summary>
        void IKeyPanelEditControl.KeyPanelCancelEdit()
        {
        }
        #endregion

        public virtual void OnDeactivated()
        {
            // While deactivated, DynamicBinding entries stop pushing data source values into the
            // control.
            foreach (DynamicBinding binding in this.DataBindings.OfType<DynamicBinding>())
            {
                binding.ControlUpdateMode = ControlUpdateMode.Never;
            }
        }

        public virtual void OnActivated()
        {
            foreach (DynamicBinding binding in this.DataBindings.OfType<DynamicBinding>())
            {
                // On activation, DynamicBinding entries update the control again whenever the
                // bound property changes.
                binding.ControlUpdateMode = ControlUpdateMode.OnPropertyChanged;
            }
        }

        string IFontObject.FontFamily
        {
            get
            {
                return FontName;
            }

            set
            {
                FontName = value;
            }
        }

        int IFontObject.FontSize
        {
            get
            {
                // The cast truncates, so a FontSize of 10.9 is reported as 10.
                return (int)FontSize;
            }

            set
            {
                FontSize = value;
            }
        }

        string IFontObject.InitialFontFamily
        {
            get
            {
                return initialFontFamily;
            }

            set
            {
                // Initial font values are not recorded in design mode, and equal values are
                // skipped.
                if (PeldevioDesignerProperties.IsInDesignMode || initialFontFamily == value)
                {
                    return;
                }

                initialFontFamily = value;
            }
        }

        int IFontObject.InitialFontSize
        {
            get
            {
                return initialFontSize;
            }

            set
            {
                if (PeldevioDesignerProperties.IsInDesignMode || initialFontSize == value)
                {
                    return;
                }

                initialFontSize = value;
            }
        }
    }
}
