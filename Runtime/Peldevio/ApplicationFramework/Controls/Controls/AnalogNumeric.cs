/*
 * Implements a numeric text-box control whose value, formatting, range checks and edit state live
 * in an AlphaNumericLogic instance that the control creates and exposes itself to through
 * IAlphaNumericGUI. Most property setters forward to that logic; the rest store local settings
 * that the logic reads back through the interface. The logic reports changes through its
 * ValueChanged and InputValueChanged events, which the control re-raises as its own events.
 * Editing starts on a mouse down or Edit() and opens an on-screen keyboard chosen by
 * DisplayFormat, or switches off multi-tap on a key panel; it ends on Return, Escape or a
 * key-panel callback. When the logic flags the value as above or below range, Background returns a
 * warning brush outside design mode.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using BeHwApiProvider.LegacyToBeIncorporatedWithinIBeHwApiInTheLongRun;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.Keyboard;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Logic;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.DataSource;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Designer;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    [ScriptAdapter(typeof(AnalogNumericCFAdapter))]
    public class AnalogNumeric : TextBox, IAlphaNumericGUI, IValue
    {
        #region Constants
        /// <summary>
        /// Default object height in design mode (pixels).
        /// </summary>
        private const int DefaultHeight = 18;

        /// <summary>
        /// Initial object Width (pixels).
        /// </summary>
        private const int InitialWidth = 10;

        /// <summary>
        /// Serialized brush text used only as the designer default value of WarningColorHigh; the
        /// runtime default comes from s_DefaultWarningColorHighBrush.
        /// </summary>
        private const string c_DefaultWarningColorHighString = "Color [A=255, R=255, G=0, B=0];Color [Empty];None";

        /// <summary>
        /// Serialized brush text used only as the designer default value of WarningColorLow; the
        /// runtime default comes from s_DefaultWarningColorLowBrush.
        /// </summary>
        private const string c_DefaultWarningColorLowString = "Color [A=255, R=0, G=0, B=255];Color [Empty];None";

        /// <summary>
        /// Name of the bound value property.
        /// </summary>
        private const string c_ClassNameString = "Value";
        #endregion

        #region Fields
        #region Events
        /// <summary>
        /// Backing delegate for ValueChanged; its add and remove accessors update it with a
        /// compare-and-swap loop.
        /// </summary>
        private EventHandler m_ValueChangedEventHandler;

        /// <summary>
        /// Backing delegate for InternalValueChanged, which IValue.ValueChange also feeds into; it
        /// receives the full ValueChangedEventArgs.
        /// </summary>
        private EventHandler<ValueChangedEventArgs> m_InternalValueChangedEventHandler;

        private EventHandler<ValueChangedEventArgs> m_InputValueChangedEventHandler;
        #endregion

        #region Drawing

        /// <summary>
        /// Shared default brush for out-of-range-high values; each new instance starts with this
        /// brush in m_BackgroundHigh.
        /// </summary>
        private static readonly BrushCF s_DefaultWarningColorHighBrush = new BrushCF(AlphaNumericLogic.DefaultWarningColorHigh);

        private static readonly BrushCF s_DefaultWarningColorLowBrush = new BrushCF(AlphaNumericLogic.DefaultWarningColorLow);

        /// <summary>
        /// Written by AlphaNumericLogic through IAlphaNumericGUI.ValueOutOfRangeHigh; read by the
        /// Background getter.
        /// </summary>
        private bool m_ValueOutOfRangeHigh;

        private bool m_ValueOutOfRangeLow;

        private BrushCF m_BackgroundHigh;

        private BrushCF m_BackgroundLow;
        #endregion

        #region Data
        /// <summary>
        /// The MinValue and MaxValue bounds are stored here rather than in the logic, which reads
        /// them back through the interface.
        /// </summary>
        private double m_MaximumValue;

        private double m_MinimumValue;

        private string m_Prefix;

        private string m_Suffix;

        private string m_BraroTixParameterNumber;

        private object m_BraroTixParameterDescription;

        private object m_BraroTixUnitOfMeasure;

        /// <summary>
        /// Created lazily by NumericLogic; the constructor touches NumericLogic, so this is set
        /// once construction finishes.
        /// </summary>
        private AlphaNumericLogic m_AlphaNumericLogic;

        #endregion

        #region Setvalue

        /// <summary>
        /// True only while ShowError has a message open; SetValue(object) ignores calls while it is
        /// set.
        /// </summary>
        private bool m_SetValueInProgress;

        private static readonly Type s_TypeOfObject = typeof (object);

        /// <summary>
        /// Cached data source type for the "Value" binding, filled on the first
        /// GetTypeOfValueSource call that finds a binding.
        /// </summary>
        private Type m_TypeOfDataBinding;

        #endregion

        #region Keyboard
        /// <summary>
        /// Used to suppress key events.
        /// </summary>
        private bool m_DoNotProcessKeyPress;

        /// <summary>
        /// When true, a failed EndEdit on Return still closes the editor instead of reopening it.
        /// </summary>
        private bool m_SuppressRestartingEditOnValidationError;

        /// <summary>
        /// Only passed on to the keyboard data in ShowKeyboard.
        /// </summary>
        private bool m_ShowEditDisplay;
        #endregion
        #endregion

        #region Events

        /// <summary>
        /// Happens when value changed.
        /// </summary>
        public event EventHandler ValueChanged
        {
            add
            {
                // Snapshots the current delegate, builds the combined list, and swaps it in only
                // if the field still holds the snapshot; if another thread changed it meanwhile,
                // the loop retries with the new value.
                EventHandler initial = m_ValueChangedEventHandler;
                EventHandler eventHandler;
                do
                {
                    eventHandler = initial;
                    initial = System.Threading.Interlocked.CompareExchange<EventHandler>(ref m_ValueChangedEventHandler,
                        (EventHandler)System.Delegate.Combine(eventHandler, value), initial);
                }
                while (initial != eventHandler);
            }
            remove
            {
                // Same compare-and-swap loop as add, but removes the handler, so a concurrent add
                // or remove is never lost.
                EventHandler initial = m_ValueChangedEventHandler;
                EventHandler eventHandler;
                do
                {
                    eventHandler = initial;
                    initial = System.Threading.Interlocked.CompareExchange<EventHandler>(ref m_ValueChangedEventHandler,
                        (EventHandler)System.Delegate.Remove(eventHandler, value), initial);
                }
                while (initial != eventHandler);
            }
        }

        /// <summary>
        /// Raised before ValueChanged, with the logic's ValueChangedEventArgs passed through
        /// unchanged.
        /// </summary>
        public event EventHandler<ValueChangedEventArgs> InternalValueChanged
        {
            add
            {
                m_InternalValueChangedEventHandler += value;
            }
            remove
            {
                m_InternalValueChangedEventHandler -= value;
            }
        }

        /// <summary>
        /// Re-raises the logic's InputValueChanged event with this control as the sender.
        /// </summary>
        public event EventHandler<ValueChangedEventArgs> InputValueChanged
        {
            add
            {
                m_InputValueChangedEventHandler += value;
            }
            remove
            {
                m_InputValueChangedEventHandler -= value;
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Alignment defaults are set through the overridden properties, and subscribing to
        /// NumericLogic here creates the logic instance. The warning brushes start at the shared
        /// static defaults.
        /// </summary>
        public AnalogNumeric()
        {
            TextHorizontalAlignment = "Center";
            TextVerticalAlignment = "Center";
            NumericLogic.ValueChanged += OnNumericLogicValueChanged;
            NumericLogic.InputValueChanged += OnNumericLogicInputValueChanged;

            m_BackgroundHigh = s_DefaultWarningColorHighBrush;
            m_BackgroundLow = s_DefaultWarningColorLowBrush;
            Width = InitialWidth;
            Height = DefaultHeight;
        }
        #endregion

        #region Properties

        #region Appearence

        [PeldevioDefaultValue("Center")]
        public override string TextHorizontalAlignment
        {
            get { return base.TextHorizontalAlignment; }
            set { base.TextHorizontalAlignment = value; }
        }

        [PeldevioDefaultValue("Center")]
        public override string TextVerticalAlignment
        {
            get { return base.TextVerticalAlignment; }
            set { base.TextVerticalAlignment = value; }
        }

        /// <summary>
        /// Outside design mode the warning brushes replace the normal background, and the
        /// high-range brush wins if both flags are set. In the designer the configured brush is
        /// always shown.
        /// </summary>
        public override BrushCF Background
        {
            get
            {
                if (!PeldevioDesignerProperties.IsInDesignMode && ValueOutOfRangeHigh)
                {
                    return m_BackgroundHigh;
                }

                if (!PeldevioDesignerProperties.IsInDesignMode && ValueOutOfRangeLow)
                {
                    return m_BackgroundLow;
                }

                return base.Background;
            }
            set
            {
                base.Background = value;
            }
        }

        protected virtual bool ValueOutOfRangeHigh
        {
            get
            {
                return m_ValueOutOfRangeHigh;
            }
            set
            {
                // Skips the redraw request when the flag does not change, so repeated range checks
                // cost nothing.
                if (value == m_ValueOutOfRangeHigh)
                    return;

                m_ValueOutOfRangeHigh = value;
                // Flags the background for re-rendering so the Background getter's new brush is
                // painted.
                m_RerenderBackground = true;
            }
        }

        protected virtual bool ValueOutOfRangeLow
        {
            get
            {
                return m_ValueOutOfRangeLow;
            }
            set
            {
                // Same no-change guard as ValueOutOfRangeHigh.
                if (value == m_ValueOutOfRangeLow)
                    return;

                m_ValueOutOfRangeLow = value;
                m_RerenderBackground = true;
            }
        }

        #endregion

        #region Nonvisual Properties

        /// <summary>
        /// Hidden from designer serialization because the value is held by the logic and comes from
        /// binding or input at run time.
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public object Value
        {
            get
            {
                // Reads and writes go straight to AlphaNumericLogic, which does the formatting and
                // raises ValueChanged.
                return this.NumericLogic.Value;
            }
            set
            {
                this.NumericLogic.Value = value;
            }
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        /// <summary>
        /// Gets/Sets display format.
        /// </summary>
        [PeldevioDefaultValue(AnalogNumericDisplayFormat.Decimal)]
        public virtual AnalogNumericDisplayFormat DisplayFormat
        {
            get
            {
                return NumericLogic.DisplayFormat;
            }
            set
            {
                NumericLogic.DisplayFormat = value;
            }
        }

        /// <summary>
        /// Gets/Sets number of decimals value is displayed with in float mode.
        /// </summary>
        [PeldevioDefaultValue(1)]
        public virtual int NumberOfDecimals
        {
            get
            {
                return NumericLogic.NumberOfDecimals;
            }
            set
            {
                NumericLogic.NumberOfDecimals = value;
            }
        }

        [PeldevioDefaultValue(10)]
        public virtual int MaxNumberOfCharacters
        {
            get
            {
                return NumericLogic.MaxNumberOfCharacters;
            }
            set
            {
                NumericLogic.MaxNumberOfCharacters = value;
            }
        }

        [PeldevioDefaultValue(false)]
        public virtual bool LimitNumberOfCharacters
        {
            get
            {
                return NumericLogic.LimitNumberOfCharacters;
            }
            set
            {
                NumericLogic.LimitNumberOfCharacters = value;
            }
        }

        [PeldevioDefaultValue(false)]
        public virtual bool ZeroFill
        {
            get
            {
                return NumericLogic.ZeroFill;
            }
            set
            {
                NumericLogic.ZeroFill = value;
            }
        }

        [PeldevioDefaultValue(0.0)]
        public virtual double MinValue
        {
            get
            {
                return m_MinimumValue;
            }
            set
            {
                // The bound is stored first so that the logic's range check sees the new value.
                // The control repaints only when the out-of-range state actually changed.
                m_MinimumValue = value;
                if (NumericLogic.CheckValueOnDisplayOutOfRangeChanged())
                {
                    Invalidate();
                }
            }
        }

        [PeldevioDefaultValue(0.0)]
        public virtual double MaxValue
        {
            get
            {
                return m_MaximumValue;
            }
            set
            {
                // Same order as MinValue: store the bound, re-evaluate the out-of-range state,
                // then repaint only on a change.
                m_MaximumValue = value;
                if (NumericLogic.CheckValueOnDisplayOutOfRangeChanged())
                {
                    Invalidate();
                }
            }
        }

        [PeldevioDefaultValue(false)]
        public virtual bool ValidateValueOnInput
        {
            get
            {
                return NumericLogic.ValidateValueOnInput;
            }
            set
            {
                NumericLogic.ValidateValueOnInput = value;
            }
        }

        [PeldevioDefaultValue(false)]
        public virtual bool ValidateValueOnDisplay
        {
            get
            {
                return NumericLogic.ValidateValueOnDisplay;
            }
            set
            {
                NumericLogic.ValidateValueOnDisplay = value;
            }
        }

        [PeldevioDefaultValue("")]
        [PeldevioLocalizable(true)]
        public virtual string Prefix
        {
            get
            {
                return m_Prefix;
            }
            set
            {
                // Stores the new prefix and then has the logic rebuild the displayed text, so the
                // prefix appears at once.
                m_Prefix = value;
                OnPrefixChanged();
            }
        }

        [PeldevioDefaultValue("")]
        [PeldevioLocalizable(true)]
        public virtual string Suffix
        {
            get
            {
                return m_Suffix;
            }
            set
            {
                // Stores the new suffix and then has the logic rebuild the displayed text.
                m_Suffix = value;
                OnSuffixChanged();
            }
        }

        /// <summary>
        /// Passed unchanged to the keyboard data when the keyboard opens; nothing else in this
        /// control reads it.
        /// </summary>
        [PeldevioDefaultValue((string)null)]
        public virtual string BraroTixParameterNumber
        {
            get
            {
                return m_BraroTixParameterNumber;
            }
            set
            {
                m_BraroTixParameterNumber = value;
            }
        }

        [PeldevioDefaultValue((string)null)]
        public virtual object BraroTixParameterDescription
        {
            get
            {
                return m_BraroTixParameterDescription;
            }
            set
            {
                m_BraroTixParameterDescription = value;
            }
        }

        [PeldevioDefaultValue((string)null)]
        public virtual object BraroTixUnitOfMeasure
        {
            get
            {
                return m_BraroTixUnitOfMeasure;
            }
            set
            {
                m_BraroTixUnitOfMeasure = value;
            }
        }

        [PeldevioDefaultValue(typeof (BrushCF), c_DefaultWarningColorHighString)]
        public BrushCF WarningColorHigh
        {
            get
            {
                return m_BackgroundHigh;
            }
            set
            {
                // Takes effect the next time the control is drawn while the value is out of range
                // high.
                m_BackgroundHigh = value;
            }
        }

        [PeldevioDefaultValue(typeof (BrushCF), c_DefaultWarningColorLowString)]
        public BrushCF WarningColorLow
        {
            get
            {
                return m_BackgroundLow;
            }
            set
            {
                // Takes effect the next time the control is drawn while the value is out of range
                // low.
                m_BackgroundLow = value;
            }
        }

        [PeldevioDefaultValue(false)]
        public bool SuppressRestartingEditOnValidationError
        {
            get
            {
                return m_SuppressRestartingEditOnValidationError;
            }
            set
            {
                m_SuppressRestartingEditOnValidationError = value;
            }
        }

        [PeldevioDefaultValue(false)]
        public virtual bool ShowEditDisplay
        {
            get
            {
                return m_ShowEditDisplay;
            }
            set
            {
                m_ShowEditDisplay = value;
            }
        }
        #endregion

        #region Overridden Properties
        /// <summary>
        /// Returns optimized value.
        /// </summary>
        protected override object OptimizedValue
        {
            get
            {
                // Maps the base class's optimized value onto Value, so both paths go through
                // AlphaNumericLogic.
                return Value;
            }
            set
            {
                Value = value;
            }
        }
        #endregion

        private AlphaNumericLogic NumericLogic
        {
            get
            {
                // Lazy creation: the first access creates the logic and hands it this control as
                // its GUI counterpart.
                if (m_AlphaNumericLogic == null)
                {
                    m_AlphaNumericLogic = new AlphaNumericLogic(this);
                }
                return m_AlphaNumericLogic;
            }
        }

        private static IMessageBoxServiceCF messageBoxService
        {
            get
            {
                // Looked up from the service container on every access. The result may be null,
                // and ShowError handles that case.
                return ServiceContainerCF.GetService<IMessageBoxServiceCF>();
            }
        }

        #region Data

        #region Binding
        private IDataItemProxy dataItem
        {
            get
            {
                // Returns the data source of the first binding on "Value" if it is an
                // IDataItemProxy. Returns null when no such binding exists or the source is
                // another type.
                foreach (Binding binding in DataBindings)
                {
                    if (binding.PropertyName == "Value")
                    {
                        return binding.DataSource as IDataItemProxy;
                    }
                }

                return null;
            }
        }
        #endregion
        #endregion
        #endregion

        #region Methods
        #region Public methods
        /// <summary>
        /// Does nothing on a read-only control or while an edit is already running, so repeated
        /// clicks do not restart editing or reopen the keyboard.
        /// </summary>
        public void Edit()
        {
            if (ReadOnly)
                return;

            if (NumericLogic.Editing)
                return;

            StartEditing();
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Sets the current value.
        /// Calls SetValue(object value).
        /// </summary>
        /// <param name="value">value to set.</param>
        protected override void SetValue(string value)
        {
            // Routes through the object overload, so the m_SetValueInProgress guard and the
            // "Value" property notification apply here too.
            SetValue(Value);
        }

        protected void SetValue(object value)
        {
            // Drops writes that arrive while ShowError has a message open, so no property
            // notification is raised during that time.
            if (m_SetValueInProgress)
                return;

            Value = value;
            FirePropertyChanged("Value");
        }

        /// <summary>
        /// Shows keyboard.
        /// </summary>
        protected override void ShowKeyboard()
        {
            // With no keyboard helper registered, no keyboard opens and multi-tap is left as it
            // is.
            IKeyboardHelper keyboardHelper = KeyboardHelperFactory.KeyboardHelper;
            if (keyboardHelper == null)
                return;
            IKeyboardHelperData keyboardHelperData = new KeyboardHelperData();
            keyboardHelperData.Text = Text;
            // Range limits are sent to the keyboard only when input validation is on; otherwise
            // the keyboard keeps its own defaults.
            if (ValidateValueOnInput)
            {
                keyboardHelperData.ValidateValueOnInput = ValidateValueOnInput;
                keyboardHelperData.MaxValue = MaxValue;
                keyboardHelperData.MinValue = MinValue;
            }

            keyboardHelperData.BraroTixParameterNumber = BraroTixParameterNumber;
            keyboardHelperData.BraroTixParameterDescription = BraroTixParameterDescription;
            keyboardHelperData.BraroTixUnitOfMeasure = BraroTixUnitOfMeasure;
            keyboardHelperData.ShowEditDisplay = ShowEditDisplay;
            // The character limit is sent only when limiting is on.
            if (LimitNumberOfCharacters)
            {
                keyboardHelperData.LimitNumberOfCharacters = true;
                keyboardHelperData.MaxNumberOfCharacters = MaxNumberOfCharacters;
            }

            // Shifts the control's rectangle by the owner form's screen position, turning it into
            // screen coordinates for placing the keyboard.
            Rectangle rectangle = Rectangle;
            IScreen ownerForm = OwnerForm;
            rectangle.Offset(ownerForm.ScreenPosition.X, ownerForm.ScreenPosition.Y);
            AnalogNumericDisplayFormat analogNumericDisplayFormat = DisplayFormat;
            switch (analogNumericDisplayFormat)
            {
                // String formats get the full keyboard and Hex gets the hex keypad; every other
                // format gets the numeric keypad.
                case AnalogNumericDisplayFormat.String:
                    keyboardHelper.ShowFullKeyboard(rectangle, keyboardHelperData);
                    break;
                case AnalogNumericDisplayFormat.Hex:
                    keyboardHelperData.Hex = true;
                    keyboardHelper.ShowNumericHexKeyboard(rectangle, keyboardHelperData);
                    break;
                default:
                    // On a key panel, numeric formats use the hardware keys: multi-tap is switched
                    // off and no on-screen keyboard opens. HideKeyboard switches it back on.
                    if (BaseObject.IsKeyPanel)
                    {
                        BeHwApiEx.DisableMultiTap();
                        return;
                    }

                    keyboardHelper.ShowNumericKeyboard(rectangle, keyboardHelperData);
                    break;
            }
        }

        /// <summary>
        /// Hides keyboard.
        /// Calls HideKeyboard().
        /// </summary>
        protected override void HideKeyboard()
        {
            // Mirrors ShowKeyboard: multi-tap is switched back on only for the formats where
            // ShowKeyboard switched it off.
            if (BaseObject.IsKeyPanel)
            {
                AnalogNumericDisplayFormat analogNumericDisplayFormat = DisplayFormat;
                switch (analogNumericDisplayFormat)
                {
                    case AnalogNumericDisplayFormat.String:
                    case AnalogNumericDisplayFormat.Hex:
                        break;
                    default:
                        BeHwApiEx.EnableMultiTap();
                        break;
                }
            }
            base.HideKeyboard();
        }

        /// <summary>
        /// Handles on MouseDown.
        /// </summary>
        /// <param name="e">MouseEventArgs.</param>
        protected override void HandleOnMouseDown(MouseEventArgs e)
        {
            // Base handling runs first, then editing starts unless Edit() returns early.
            base.HandleOnMouseDown(e);

            Edit();
        }

        /// <summary>
        /// Handles on TextBox got Focus.
        ///</summary>
        /// <param name="e">EventArgs.</param>
        protected override void HandleOnTextBoxGotFocus(EventArgs e)
        {
            // Clears the suppression left by an earlier Return, so key presses after refocusing
            // are processed again.
            m_DoNotProcessKeyPress = false;
            FireGotFocus();
        }

        /// <summary>
        /// Handles on key down.
        ///</summary>
        /// <param name="e">KeyEventArgs.</param>
        protected override void HandleOnTextBoxKeyDown(KeyEventArgs e)
        {
            Keys keyCode = e.KeyCode;
            switch (keyCode)
            {
                case Keys.Return:
                {
                    // If EndEdit fails, the editor stays open: focus returns, editing restarts and
                    // the keyboard reopens, and the key is not marked handled. This happens unless
                    // SuppressRestartingEditOnValidationError is set.
                    bool wasEndEditSuccessful = NumericLogic.EndEdit();
                    if (!wasEndEditSuccessful && !SuppressRestartingEditOnValidationError)
                    {
                        Focus();
                        StartEditing();
                        return;
                    }

                    // Sets the suppression flag so that HandleOnKeyPress swallows the KeyPress
                    // that follows this Return.
                    e.Handled = true;
                    m_DoNotProcessKeyPress = true;
                    Hide(true);
                    return;
                }
                case Keys.Escape:
                {
                    // Discards the edit, selects the restored text, then hides the editor.
                    CancelEdit();
                    SelectAll();
                    Hide(true);
                    return;
                }
                default:
                    {
                        // The logic decides whether it consumed the key; that result decides
                        // whether HandleOnKeyPress swallows the next KeyPress.
                        m_DoNotProcessKeyPress = NumericLogic.KeyHandled(e.KeyValue);
                        return;
                    }
            }
        }

        #region IKeyPanel methods
        protected override void KeyPanelStartEdit()
        {
            NumericLogic.StartEdit();
        }

        protected override void KeyPanelEndEdit()
        {
            // The EndEdit result is ignored here, so the editor hides even if validation fails,
            // unlike the Return key path.
            NumericLogic.EndEdit();
            Hide(false);
        }

        protected override void KeyPanelCancelEdit()
        {
            CancelEdit();
            SelectAll();
            Hide(false);
            // Set after hiding, so the logic stays in editing mode while the key panel is in use.
            NumericLogic.Editing = true;
        }
        #endregion

        protected override void HandleCharacterInput(FilterCharacterEventArgs e)
        {
            // Control characters such as backspace always get through. Any other character is
            // cancelled unless the logic allows it.
            e.Cancel = !Char.IsControl((Char)e.CharacterCode) && !NumericLogic.IsCharacterAllowed();
        }

        /// <summary>
        /// Handles OnKeyPress. We have to do this because base is handling KeyPress events even if the key was not pressed on the keyboard.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected override void HandleOnKeyPress(KeyPressEventArgs e)
        {
            // Swallows the KeyPress when HandleOnTextBoxKeyDown has flagged it.
            e.Handled = m_DoNotProcessKeyPress;
        }

        protected override void CancelEdit()
        {
            try
            {
                // Parse, format and overflow errors from the logic are swallowed, so the callers
                // still go on to SelectAll and Hide; any other exception propagates.
                NumericLogic.CancelEdit();
            }
            catch (ArgumentException)
            {
            }
            catch (FormatException)
            {
            }
            catch (OverflowException)
            {
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        ///</summary>
        protected override void Dispose(bool disposing)
        {
            // Unsubscribes from the logic's events on disposal; on the finalizer path only the
            // base is disposed.
            if (disposing && m_AlphaNumericLogic != null)
            {
                m_AlphaNumericLogic.ValueChanged -= OnNumericLogicValueChanged;
                m_AlphaNumericLogic.InputValueChanged -= OnNumericLogicInputValueChanged;
            }

            base.Dispose(disposing);
        }

        #region IAlphaNumericGUI methods
        protected virtual void ShowError(string message)
        {
            // The flag makes SetValue(object) ignore value writes until the message has been
            // shown.
            m_SetValueInProgress = true;
            IMessageBoxServiceCF meb = messageBoxService;
            if (meb != null)
            {
                // Uses the registered message box service with a translated error caption; without
                // one it falls back to the Windows Forms MessageBox.
                meb.Show(message, TextsCF.Error.GetTranslation(), true, true, null);
            }
            else
            {
                MessageBox.Show(message);
            }
            m_SetValueInProgress = false;
        }

        #endregion
        #endregion

        #region Private methods
        private void StartEditing()
        {
            // Starts the logic's edit before resizing the editor and opening the keyboard.
            AlphaNumericLogic numericLogic = NumericLogic;
            numericLogic.StartEdit();

            ThicknessCF padding = Padding;
            if (padding != null)
            {
                // Negative vertical padding makes the editing text box taller by its magnitude;
                // for example, Top -2 and Bottom -1 add up to -3, so Height grows by 3.
                if (Padding.Top + Padding.Bottom < 0d)
                {
                    ((Control)EditingTextBox).Height -= (int)(Padding.Top + Padding.Bottom);
                }
            }

            ShowKeyboard();
        }

        #region Events
        /// <summary>
        /// Sets value as a text.
        /// </summary>
        private void OnPrefixChanged()
        {
            // Uses the field directly; it is already set because the constructor created the
            // logic.
            m_AlphaNumericLogic.SetTextFromValue();
        }

        /// <summary>
        /// Sets value as a text.
        /// </summary>
        private void OnSuffixChanged()
        {
            m_AlphaNumericLogic.SetTextFromValue();
        }

        /// <summary>
        /// Forwards the ValueChanged event of the alpha numeric logic.
        ///</summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">ValueChangedEventArgs.</param>
        private void OnNumericLogicValueChanged(object sender, ValueChangedEventArgs e)
        {
            FireValueChanged(e);
        }

        private void FireValueChanged(ValueChangedEventArgs e)
        {
            // Subscribers that want the details are notified first; ValueChanged listeners follow
            // with EventArgs.Empty.
            EventHandler<ValueChangedEventArgs> internalEventHandler = m_InternalValueChangedEventHandler;
            if (internalEventHandler != null)
                m_InternalValueChangedEventHandler(this, e);

            if (m_ValueChangedEventHandler != null)
                m_ValueChangedEventHandler(this, EventArgs.Empty);
        }

        private void OnNumericLogicInputValueChanged(object sender, ValueChangedEventArgs e)
        {
            FireInputValueChanged(e);
        }

        private void FireInputValueChanged(ValueChangedEventArgs e)
        {
            // No-op when nothing is subscribed.
            if (m_InputValueChangedEventHandler != null)
                m_InputValueChangedEventHandler(this, e);
        }
        #endregion

        #region Data
        private Type GetTypeOfValueSource()
        {
            // Without a binding on "Value" the type is object, and nothing is cached in that case.
            IPropertyBinder pb = PropertyBinderFactoryCF.GetPropertyBinder(this);
            Binding binding = pb.GetBinding(this, c_ClassNameString) as Binding;
            if (binding == null)
                return s_TypeOfObject;

            // Caches the type at run time, but in design mode asks again on every call. A null
            // data source type falls back to object.
            if (m_TypeOfDataBinding == null || PeldevioDesignerProperties.IsInDesignMode)
            {
                Type typeOfDataBinding = pb.GetDataSourceType(this, c_ClassNameString);
                if (typeOfDataBinding == null)
                {
                    typeOfDataBinding = s_TypeOfObject;
                }
                m_TypeOfDataBinding = typeOfDataBinding;
            }

            return m_TypeOfDataBinding;
        }
        #endregion
        #endregion
        #endregion

        #region IAlphaNumericGUI Interface
        #region Data
        string IAlphaNumericGUI.Text
        {
            get
            {
                return Text;
            }
            set
            {
                Text = value;
            }
        }

        string IAlphaNumericGUI.SelectedText
        {
            get
            {
                return SelectedText;
            }
        }

        bool IAlphaNumericGUI.ValueOutOfRangeHigh
        {
            get
            {
                return ValueOutOfRangeHigh;
            }
            set
            {
                ValueOutOfRangeHigh = value;
            }
        }

        bool IAlphaNumericGUI.ValueOutOfRangeLow
        {
            get
            {
                return ValueOutOfRangeLow;
            }
            set
            {
                ValueOutOfRangeLow = value;
            }
        }

        AnalogNumericDisplayFormat IAlphaNumericGUI.DisplayFormat
        {
            get
            {
                return DisplayFormat;
            }
            set
            {
                DisplayFormat = value;
            }
        }

        int IAlphaNumericGUI.NumberOfDecimals
        {
            get
            {
                return NumberOfDecimals;
            }
            set
            {
                NumberOfDecimals = value;
            }
        }

        int IAlphaNumericGUI.MaxNumberOfCharacters
        {
            get
            {
                return MaxNumberOfCharacters;
            }
            set
            {
                MaxNumberOfCharacters = value;
            }
        }

        bool IAlphaNumericGUI.LimitNumberOfCharacters
        {
            get
            {
                return LimitNumberOfCharacters;
            }
            set
            {
                LimitNumberOfCharacters = value;
            }
        }

        bool IAlphaNumericGUI.ZeroFill
        {
            get
            {
                return ZeroFill;
            }
            set
            {
                ZeroFill = value;
            }
        }

        double IAlphaNumericGUI.MinValue
        {
            get
            {
                return MinValue;
            }
            set
            {
                MinValue = value;
            }
        }

        double IAlphaNumericGUI.MaxValue
        {
            get
            {
                return MaxValue;
            }
            set
            {
                MaxValue = value;
            }
        }

        bool IAlphaNumericGUI.ValidateValueOnInput
        {
            get
            {
                return ValidateValueOnInput;
            }
            set
            {
                ValidateValueOnInput = value;
            }
        }

        bool IAlphaNumericGUI.ValidateValueOnDisplay
        {
            get
            {
                return ValidateValueOnDisplay;
            }
            set
            {
                ValidateValueOnDisplay = value;
            }
        }

        string IAlphaNumericGUI.Prefix
        {
            get
            {
                return Prefix;
            }
            set
            {
                Prefix = value;
            }
        }

        string IAlphaNumericGUI.Suffix
        {
            get
            {
                return Suffix;
            }
            set
            {
                Suffix = value;
            }
        }

        /// <summary>
        /// Exposes the bound IDataItemProxy to the logic; it is null when "Value" is not bound to
        /// one.
        /// </summary>
        IDataItemProxy IAlphaNumericGUI.DataItem
        {
            get
            {
                return dataItem;
            }
        }
        #endregion

        #region Methods
        bool IAlphaNumericGUI.IsFocused()
        {
            return Focused;
        }

        void IAlphaNumericGUI.Focus()
        {
            Focus();
        }

        void IAlphaNumericGUI.MoveFocus()
        {
        }

        void IAlphaNumericGUI.SelectAll()
        {
            SelectAll();
        }

        /// <summary>
        /// The logic's value writes go through SetValue(object), so the ShowError guard and the
        /// property notification apply to them.
        /// </summary>
        void IAlphaNumericGUI.FireOnValueChange(object value)
        {
            SetValue(value);
        }

        void IAlphaNumericGUI.ShowError(string message)
        {
            ShowError(message);
        }

        /// <summary>
        /// Marked so the debugger steps over this forwarding wrapper.
        /// </summary>
        [DebuggerStepThrough]
        Type IAlphaNumericGUI.GetTypeOfValueSource()
        {
            return GetTypeOfValueSource();
        }
        #endregion
        #endregion

        #region IValue Interface
        object IValue.Value
        {
            get
            {
                return Value;
            }
            set
            {
                Value = value;
            }
        }

        /// <summary>
        /// IValue subscribers are attached to InternalValueChanged, so they receive the full
        /// ValueChangedEventArgs and are called before ValueChanged handlers.
        /// </summary>
        event EventHandler<ValueChangedEventArgs> IValue.ValueChange
        {
            add
            {
                InternalValueChanged += value;
            }
            remove
            {
                InternalValueChanged -= value;
            }
        }
        #endregion
    }
}
