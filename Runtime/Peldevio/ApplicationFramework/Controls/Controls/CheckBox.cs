using System;

using System.Windows.Forms;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Controls.Script;
using Core.Component.Api;
using Peldevio.ApplicationFramework.Interfaces.KeyPanel;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces.Events;
using System.ComponentModel;
using Core.Controls.Api.Designer;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    /// <summary>
    /// CheckBox control implementation.
    /// </summary>
    [ScriptAdapter(typeof(CheckBoxCFAdapter))]
    public class CheckBox : System.Windows.Forms.CheckBox, IVisibilityBasedDynamicsSupport,
        IOwnedControl, IEnabledBasedDynamicsSupport, ISupportInitialize, IKeyPanelEditControl
    {
        private bool visibleDynamicsSupported = false;
        private bool enabledDynamicsSupported = false;
        private bool enabledDynamicsValue = true;
        private bool visibleDynamicsValue;
        private string fontFamily;
        private int fontSizePixels;
        private bool fontBold = false;
        private bool fontItalic = false;
        private bool inEditMode;

        /// <summary>
        /// Constructor.
        /// </summary>
        public CheckBox()
        {
            // Defaults are set before EndInit, so a control that never gets font settings is drawn
            // at 11 pixels, regular weight.
            FontFamily = "Microsoft Sans Serif";
            FontSizePixels = 11;
            Bold = false;
            Italic = false;
            base.Click += new EventHandler(OnClick);
            // Both dynamics start supported with a true value, so a new control is visible and
            // enabled until a dynamic value or security says otherwise.
            visibleDynamicsValue = true;
            visibleDynamicsSupported = true;
            enabledDynamicsValue = true;
            enabledDynamicsSupported = true;
        }

        #region species Checked
        /// <summary>
        /// Gets or sets a value indicating whether the check box is in the checked state.
        /// </summary>
        [PeldevioBindableAttribute(PeldevioBindingDirection.TwoWay)]
        public new bool Checked
        {
            get { return base.Checked; }
            set { base.Checked = value; }
        }
        #endregion

        #region species Text
        /// <summary>
        /// Gets or sets the text associated with this control.
        /// </summary>
        [PeldevioLocalizableAttribute(true)]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }
        #endregion

        #region species FontFamily
        /// <summary>
        /// Gets or sets the font family used to draw the text of the control.
        /// </summary>
        public string FontFamily
        {
            get { return fontFamily; }
            set { fontFamily = value; }
        }
        #endregion

        #region species FontSizePixels
        /// <summary>
        /// Gets or sets the font size.
        /// </summary>
        public int FontSizePixels
        {
            get { return fontSizePixels; }
            set { fontSizePixels = value; }
        }
        #endregion

        #region species Bold
        /// <summary>
        /// Gets or sets a value indicating whether the font is bold.
        /// </summary>
        [PeldevioDefaultValueAttribute(false)]
        public bool Bold
        {
            get { return fontBold; }
            set { fontBold = value; }
        }
        #endregion

        #region species Italic
        /// <summary>
        /// Gets or sets a value indicating whether the font is italic.
        /// </summary>
        [PeldevioDefaultValueAttribute(false)]
        public bool Italic
        {
            get { return fontItalic; }
            set { fontItalic = value; }
        }
        #endregion

        #region species Event Handling

        private void OnClick(object sender, EventArgs e)
        {
            // Raising lost focus after a click makes a pointer toggle go through the same path as
            // a keypad toggle, so anything listening for lost focus sees each change.
            OnLostFocus(e);
        }
        #endregion

        /// <summary>
        /// Performs the check box toggle action.
        /// </summary>
        private void PerformToggle()
        {
            // Goes through the bindable Checked property, so a keypad toggle reaches bound data
            // the same way a user click does.
            Checked = !Checked;
            // Lost focus is raised after the state has changed, so a handler reading Checked sees
            // the new value.
            OnLostFocus(EventArgs.Empty);
        }

        #region IISupportInitialize

        /// <summary>
        /// Signalizes the control that the initialization has finished.
        /// </summary>
        protected void EndInit()
        {
            // Font is built once, here, from the four font settings; changing FontFamily,
            // FontSizePixels, Bold or Italic after initialization does not update the drawn font
            // until EndInit runs again.
            Font = TextMeasurementHelper.GetFont(FontFamily, FontSizePixels, Bold, Italic, false);
        }
        #endregion

        #region IVisibilityDynamicsSupport implementation

        /// <summary>
        /// Determines whether the control visibility is set using dynamics.
        /// </summary>
        [PeldevioDefaultValueAttribute(true)]
        public bool VisibleDynamicsValue
        {
            set
            {
                // Repeating the same value returns early, so visibility is reevaluated only on a
                // real change.
                if (visibleDynamicsValue == value)
                {
                    return;
                }

                visibleDynamicsValue = value;
                ReevaluateVisibility();
            }
            get { return visibleDynamicsValue; }
        }

        /// <summary>
        /// Called when <see cref="VisibilityBasedDynamicsHelper.HandleReevaluateVisibility"/> is invoked for this control.
        /// </summary>
        protected virtual void ReevaluateVisibility()	  
        {
            // Once visible dynamics are disabled, Visible is left as it is and no longer follows
            // the dynamic value or security.
            if (!visibleDynamicsSupported)
            {
                return;
            }

            // Shown only when the dynamic value is true and the security helper also returns true;
            // either one alone can hide the control.
            bool visible = VisibleDynamicsValue
                && VisibilityBasedDynamicsHelper.HasHiddenSecurity(this, ((IOwnedControl)this).OwnerForm);

            Visible = visible;
        }

        /// <summary>
        /// Disables the visible dynamics if not in designer.
        /// </summary>
        protected virtual void DisableVisibleDynamics()
        {
            // In design mode the flag stays set, so the designer keeps reevaluating visibility.
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                visibleDynamicsSupported = false;
            }
        }

        #endregion

        #region IEnabledDynamicsSupport Members

        /// <summary>
        /// Determines whether the control enabled is set using dynamics.
        /// </summary>
        public bool EnabledDynamicsValue
        {
            get { return enabledDynamicsValue; }

            set
            {
                // Repeating the same value returns early, so the enabled state is reevaluated only
                // on a real change.
                if (enabledDynamicsValue == value)
                {
                    return;
                }

                enabledDynamicsValue = value;
                ReevaluateEnabled();
            }
        }

        /// <summary>
        /// Called when <see cref="VisibilityBasedDynamicsHelper.HandleReevaluateEnabled"/> is invoked for this control.
        /// </summary>
        protected virtual void ReevaluateEnabled()
        {
            // Once enabled dynamics are disabled, Enabled is left as it is and no longer follows
            // the dynamic value or security.
            if (!enabledDynamicsSupported)
            {
                return;
            }

            // Enabled only when the dynamic value is true and the security helper also returns
            // true; either one alone disables the control.
            bool enabled = EnabledDynamicsValue
                && VisibilityBasedDynamicsHelper.HasDisabledSecurity(this, ((IOwnedControl)this).OwnerForm);

            Enabled = enabled;
        }


        /// <summary>
        /// Disables the enabled dynamics if not in designer.
        /// </summary>
        protected virtual void DisableEnabledDynamics()
        {
            // In design mode the flag stays set, so the designer keeps reevaluating the enabled
            // state.
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                enabledDynamicsSupported = false;
            }
        }
        #endregion

        #region ISupportInitialize Members

        /// <summary>
        /// Nothing needs to happen before initialization; all work is in EndInit.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
            EndInit();
        }
        #endregion




        #region IVisibilityBasedDynamicsSupport Members

        /// <summary>
        /// Blinking is not supported; setters ignore their values and getters report it off with a
        /// zero interval.
        /// </summary>
        bool IVisibilityBasedDynamicsSupport.IsBlinkEnabled
        {
            set { }
            get { return false; }
        }

        int IVisibilityBasedDynamicsSupport.BlinkInterval
        {
            set { }
            get { return 0; }
        }

        bool IVisibilityBasedDynamicsSupport.BlinkDynamicsValue
        {
            set { }
            get { return false; }
        }

        bool IVisibilityBasedDynamicsSupport.VisibleDynamicsValue
        {
            set { VisibleDynamicsValue = value; }
            get { return VisibleDynamicsValue; }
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

        /// <summary>
        /// Gets the parent form.
        /// </summary>
        Form IOwnedControl.OwnerForm
        {
            // Walks up the parent chain to the nearest Form, so a check box inside a panel still
            // reports its form; returns null when there is none.
            get { return FormHelper.Instance.GetOwnerForm(this) as Form; }
        }

        void IEnabledBasedDynamicsSupport.ReevaluateEnabled()
        {
            ReevaluateEnabled();
        }

        void IEnabledBasedDynamicsSupport.DisableEnabledDynamics()
        {
            DisableEnabledDynamics();
        }






        #region IKeyPanelEditControl Members

        bool IKeyPanelEditControl.IsEditable
        {
            // A check box has no text to edit, so the keypad only selects and toggles it.
            get { return false; }
        }

        bool IKeyPanelEditControl.IsSelectable
        {
            get { return true; }
        }

        bool IKeyPanelEditControl.IsSelected
        {
            // Always reported as selected, whether or not it has focus.
            get { return true; }
        }

        bool IKeyPanelEditControl.InEditMode
        {
            get { return inEditMode; }
            set { inEditMode = value; }
        }

        bool IKeyPanelEditControl.Toggle()
        {
            PerformToggle();
            // Always reports the toggle as handled.
            return true;
        }

        void IKeyPanelEditControl.Select()
        {
            Focus();
        }

        bool IKeyPanelEditControl.EnsureEditControlExists()
        {
            // No separate edit control is ever created for this control.
            return false;
        }

        bool IKeyPanelEditControl.HandleKeyEvent(TerminalKeyEventArgs e)
        {
            // Keys are never consumed here, so the caller handles every key event itself.
            return false;
        }

        void IKeyPanelEditControl.KeyPanelCancelEdit()
        {
        }

        #endregion
    }
}
