/*
 * Builds a date-time entry from a WinForms DateTimePicker and a '+' and a '-' button, where each
 * click focuses the picker and sends it an Up or Down key so it steps its selected field. The
 * buttons, the picker and a white DummyControl are created lazily by their getters and handed to
 * the base container through SubControls; the dummy is included only in Time format, where EndInit
 * lays it over the right end of the picker. EndInit reads every position from
 * IncDecDateTimePickerControlInfo, so that object, and Format, must be set before it runs. In
 * key-panel mode the buttons are hidden and the control shrinks to the picker alone.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.DateTimeRoller;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Controls.DateTimePicker
{
    public class IncDecDateTimePickerControlCF : RenderableContainerControlCF
    {
       
        #region constants

        /// <summary>
        /// Used as the width, in pixels, of the strip of the picker that the dummy covers in Time
        /// format, not as a height.
        /// </summary>
        private const int DATA_TYPE_COMBO_HEIGHT = 22;
        /// <summary>
        /// Inset in pixels applied to the top and bottom of that covered strip.
        /// </summary>
        private const int DROPDOWN_COMBO_OUTLINE = 2;

        #endregion


        private InternalControlButton m_IncrementButton;
        private InternalControlButton m_DecrementButton;

        protected System.Windows.Forms.DateTimePicker m_DateTimePicker;

        private DateTimeRollerFormat m_Format;

        private DummyControl m_Dummy;
        /// <summary>
        /// Holds the layout rectangles read by EndInit; it is never created here, so it must be
        /// assigned first.
        /// </summary>
        private IncDecDateTimePickerControlInfo m_wcIncDecDateTimePickerControlInfo;
        private String fontFamily;
        private bool bold;
        private bool italic;

        #region properties

        public IncDecDateTimePickerControlInfo IncDecDateTimePickerControlInfo
        {
            set
            {
                m_wcIncDecDateTimePickerControlInfo = value;
            }
            get
            {
                return m_wcIncDecDateTimePickerControlInfo;
            }
        }


        /// <summary>
        /// Defaults to non-bold, non-italic Tahoma; these values reach the picker and buttons only
        /// when SetLargeFontSize runs.
        /// </summary>
        public IncDecDateTimePickerControlCF() {
            this.FontFamily = "Tahoma";

            this.Bold = false;
            this.Italic = false;
        }

        public string FontFamily {
            get {
                return this.fontFamily;
            }
            set {
                this.fontFamily = value;
            }
        }

        [PeldevioDefaultValue(false)]
        public bool Bold {
            get {
                return this.bold;
            }
            set {
                this.bold = value;
            }
        }

        [PeldevioDefaultValue(false)]
        public bool Italic {
            get {
                return this.italic;
            }
            set {
                this.italic = value;
            }
        }

        // these two work together. The font size is set automatically, but we had to open the property in the advanced Style editor
        public int FontSizePixels {
            set {}
            // The getter always returns 18 and the setter discards its value, so the size cannot
            // be changed through this property.
            get { return 18; }
        }

        private DummyControl Dummy {
            get {
                if (m_Dummy == null) {
                    m_Dummy = new DummyControl();
                }

                return m_Dummy;
            }
        }

        public System.Windows.Forms.DateTimePicker DateTimePicker {
            get {
                if (m_DateTimePicker == null) {
                    m_DateTimePicker = new System.Windows.Forms.DateTimePicker ();
                }

                return m_DateTimePicker;
            }
        }

        public override System.Drawing.Color Foreground {
            get {
                return base.Foreground;
            }
            set {
                // Also pushes the colour to both buttons, which creates them if they do not exist
                // yet.
                base.Foreground = value;
                IncrementButton.Foreground = value;
                DecrementButton.Foreground = value;
            }
        }

        public override Common.Graphics.Logic.BrushCF Background {
            get {
                return base.Background;
            }
            set {
                base.Background = value;

                IncrementButton.Background = value;
                DecrementButton.Background = value;
            }
        }

        /// <summary>
        /// Builds the picker font at the fixed 18-pixel size from FontFamily, Bold and Italic;
        /// EndInit calls this, so changes to those properties made afterwards need another call.
        /// </summary>
        public void SetLargeFontSize() {
            this.DateTimePicker.Font = TextMeasurementHelper.GetFont(this.FontFamily, this.FontSizePixels,
                this.Bold, this.Italic, false);

            // set the font for the child buttons since since they might not be drawn before the dropdown is clicked
            this.IncrementButton.FontFamily = this.FontFamily;
            this.IncrementButton.FontSizePixels = this.FontSizePixels;
            this.DecrementButton.FontFamily = this.FontFamily;
            this.DecrementButton.FontSizePixels = this.FontSizePixels;
        }

        public DateTimeRollerFormat Format
        {
            get
            {
                return m_Format;
            }
            set {
                    // Any value outside the enum falls back to Date before mapping.
                    bool bValid = Enum.IsDefined(typeof(DateTimeRollerFormat), value);

                    if (!bValid) {
                        value = DateTimeRollerFormat.Date;
                    }

                    switch (value) {
                        case DateTimeRollerFormat.Date:
                            DateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
                            break;
                        case DateTimeRollerFormat.Time:
                            DateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Time;
                            break;
                        case DateTimeRollerFormat.DateTime:
                            DateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
                            // DateTime uses a custom pattern: the culture's short date, two
                            // spaces, then its long time, for example "M/d/yyyy  h:mm:ss tt" under
                            // en-US.
                            this.DateTimePicker.CustomFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + "  " + CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
                            break;
                        default:
                            break;
                    }

                    // The stored value is the validated one, so Format never reads back an
                    // undefined member.
                    m_Format = value;
                }
        }

        private bool IsTimeFormat
        {
            get
            {
                // Decides whether the dummy is added to SubControls and laid out in EndInit, so
                // Format must be set before either runs.
                return this.Format == DateTimeRollerFormat.Time;
            }
        }

        public InternalControlButton IncrementButton
        {
            get
            {
                if (m_IncrementButton == null)
                {
                    m_IncrementButton = new InternalControlButton();
                    m_IncrementButton.Text = "+";
                }

                return m_IncrementButton;
            }
        }

        public InternalControlButton DecrementButton
        {
            get
            {
                if (m_DecrementButton == null)
                {
                    m_DecrementButton = new InternalControlButton();
                    m_DecrementButton.Text = "-";
                }

                return m_DecrementButton;
            }
        }


        /// <summary>
        /// The Contains check on IncrementButton means the controls are added only on the first
        /// read; the Time check happens at that moment, so a later Format change does not add or
        /// remove the dummy.
        /// </summary>
        protected override List<object> SubControls
        {
            get
            {
                if (!base.SubControls.Contains(this.IncrementButton))
                {
                    if (IsTimeFormat)
                    {
                        base.SubControls.AddRange(new object[] { this.IncrementButton, 
                                                                 this.DecrementButton,
                                                                 this.Dummy,
                                                                 this.DateTimePicker });
                    }
                    else
                    {
                        base.SubControls.AddRange(new object[] { this.IncrementButton, 
                                                                 this.DecrementButton,
                                                                 this.DateTimePicker });
                    }
                }

                return base.SubControls;
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Requires IncDecDateTimePickerControlInfo to be set; otherwise the first LayoutControl
        /// call throws a NullReferenceException.
        /// </summary>
        protected override void EndInit()
        {
            SetLargeFontSize();

            this.LayoutControl(this.IncrementButton, this.IncDecDateTimePickerControlInfo.IncrementButtonBounds);
            this.LayoutControl(this.DateTimePicker, this.IncDecDateTimePickerControlInfo.DateTimeControlBounds);
            this.LayoutControl(this.DecrementButton, this.IncDecDateTimePickerControlInfo.DecrementButtonBounds);

            if (IsTimeFormat)
            {
                // Places the dummy over the right-hand end of the picker. With
                // DateTimeControlBounds (10, 5, 100, 24): left = 110 - 22 = 88, top = 5 + 2 = 7,
                // width = 20, height = 24 - 4 = 20, or 21 when not on Windows CE.
                Rectangle tmp = this.IncDecDateTimePickerControlInfo.DateTimeControlBounds;

                int left = tmp.Right - DATA_TYPE_COMBO_HEIGHT;

                tmp = this.IncDecDateTimePickerControlInfo.DateTimeControlBounds;
                int top = tmp.Top + DROPDOWN_COMBO_OUTLINE;

                int width = DATA_TYPE_COMBO_HEIGHT - 2;

                tmp = this.IncDecDateTimePickerControlInfo.DateTimeControlBounds;
                int height = tmp.Height - DROPDOWN_COMBO_OUTLINE * 2;

                Rectangle cBounds = new Rectangle(left, top, width, height);

                if (!PeldevioApplication.IsWinCEPlatform)
                { // Don't correct it when running on the PC
                    cBounds.Height++;
                }

                this.LayoutControl(this.Dummy, cBounds);
            }

            // Click handlers are attached here, so the buttons do nothing before EndInit; each
            // EndInit call adds another subscription.
            this.IncrementButton.Click += new EventHandler(OnIncrementButtonClick);
            this.DecrementButton.Click += new EventHandler(OnDecrementButtonClick);

            this.AddSubControls();

            // In key-panel mode only the picker stays usable: it moves to the decrement button's
            // left edge and the control takes the picker's width.
            if (BaseObject.IsKeyPanel)
            {
                this.IncrementButton.Visible = false;
                this.IncrementButton.Enabled = false;
                this.DecrementButton.Visible = false;
                this.DecrementButton.Enabled = false;
                this.Dummy.Visible = false;

                this.DateTimePicker.Left = this.DecrementButton.Left;
                this.Width = this.DateTimePicker.Width;
            }
        }

        /// <summary>
        /// Draws nothing and skips the base implementation.
        /// </summary>
        public override void DrawBackground(Controls.OffscreenGraphics g)
        {
        }

        public override bool Maneuverable
        {
            get
            {
                // Also serves as KeyPanelIsSelectable, so a hidden or disabled control cannot be
                // selected in the key panel.
                return this.Visible && this.Enabled;
            }
        }

        public DateTime Value
        {
            get
            {
                return this.DateTimePicker.Value;
            }
            set
            {
                // DateTimePicker rejects values outside its MinDate and MaxDate with an
                // ArgumentOutOfRangeException.
                this.DateTimePicker.Value = value;
            }
        }

        protected void OnDecrementButtonClick(object sender, EventArgs e)
        {
            // Focus comes first so the synthetic key reaches the picker rather than the button.
            this.DateTimePicker.Focus();
            this.SendKeys("{DOWN}");
        }

        protected void OnIncrementButtonClick(object sender, EventArgs e)
        {
            this.DateTimePicker.Focus();
            this.SendKeys("{UP}");
        }
        protected void SendKeys(string key)
        {
            // When no keyboard helper is available the key is dropped and the click has no effect.
            if (KeyboardHelperFactory.KeyboardHelper != null)
            {
                KeyboardHelperFactory.KeyboardHelper.SendKeys(key);
            }
        }



        protected override void DrawIndicator(OffscreenGraphics g)
        {
            // no code necessary
        }

        #endregion Overrides

        #region KeyPanel Overrides
        protected override bool KeyPanelIsEditable {
          get {
            return true;
          }
        }

        protected override bool KeyPanelIsSelectable
        {
            get { return Maneuverable; }
        }

        protected override void KeyPanelStartEdit()
        {
            // Focuses the picker only when the key panel has already entered edit mode.
            if(this.KeyPanelInEditMode)
            {
                this.DateTimePicker.Focus();
            }
        }

        protected override bool KeyPanelEditFocused
        {
            get { return this.DateTimePicker.Focused; }
        }

        protected override bool KeyPanelEnsureEditControlExists()
        {
            // The lazy getter creates the picker on demand, so this always returns true.
            return this.DateTimePicker != null;
        }
        #endregion KeyPanel Overrides

    }

    /// <summary>
    /// Plain holder for the three layout rectangles used by EndInit; any bounds left unset stay
    /// Rectangle.Empty.
    /// </summary>
    public class IncDecDateTimePickerControlInfo
    {
        public IncDecDateTimePickerControlInfo()
        {}

        private Rectangle m_IncrementButtonBounds;

        public Rectangle IncrementButtonBounds
        {
            set
            {
                m_IncrementButtonBounds = value;
            }
            get
            {
                return m_IncrementButtonBounds;
            }
        }


        private Rectangle m_DecrementButtonBounds;

        public Rectangle DecrementButtonBounds
        {
            set
            {
                m_DecrementButtonBounds = value;
            }
            get
            {
                return m_DecrementButtonBounds;
            }
        }

        private Rectangle m_DateTimeControlBounds;

        public Rectangle DateTimeControlBounds
        {
            set
            {
                m_DateTimeControlBounds = value;
            }
            get
            {
                return m_DateTimeControlBounds;
            }
        }
    }
}
