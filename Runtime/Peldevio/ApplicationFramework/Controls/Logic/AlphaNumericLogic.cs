/*
 * Holds the value behind an alphanumeric input/display control and moves it between the value and
 * the text shown through the IAlphaNumericGUI view. Setting Value checks the display range, raises
 * ValueChanged and calls SetTextFromValue. SetTextFromValue pushes the Text pipeline to the view:
 * format by display format, cut at NUL, limit length, zero fill, then add prefix and suffix. An
 * edit runs StartEdit, then KeyHandled for each key, then EndEdit on Return or CancelEdit on
 * Escape. EndEdit calls SetValueFromText, which checks the pattern, converts the text and checks
 * its range, then hands the value out through the view's FireOnValueChange and InputValueChanged.
 */
using System;
using System.Windows.Forms;
using Core.Api.DataSource;
using Core.Controls.Api.Designer;
using log4net;
using Peldevio.ApplicationFramework.Common.Database;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Drawing;

namespace Peldevio.ApplicationFramework.Controls.Logic
{
    public partial class AlphaNumericLogic
    {
        #region Public Members

        /// <summary>
        /// Initial content of the value field, assigned in the constructor before any value is set.
        /// </summary>
        public const string DefaultValue = "#";

        public static readonly Color DefaultWarningColorHigh = Color.Red;

        public static readonly Color DefaultWarningColorLow = Color.Blue;

        #endregion Public Members

        #region Private Members

        ///<summary>
        ///Contains character for the NumberPad mask
        ///</summary>
        private const char placeHolder = '#';

        /// <summary>
        /// Padding character for ZeroFill at runtime; the designer and over-long text use '#'
        /// instead.
        /// </summary>
        private const char zeroPlaceHolder = '0';

        /// <summary>
        /// Windows virtual-key code of the OEM comma key (VK_OEM_COMMA), compared against the raw
        /// key code.
        /// </summary>
        private const int vkOemComma = 188;

        /// <summary>
        /// Windows virtual-key code of the OEM minus key (VK_OEM_MINUS).
        /// </summary>
        private const int vkOemMinus = 189;

        /// <summary>
        /// Windows virtual-key code of the OEM period key (VK_OEM_PERIOD).
        /// </summary>
        private const int vkOemPeriod = 190;

        /// <summary>
        /// Current value; starts as the string "#" and holds a VariantValue once the Value setter
        /// has accepted a new value.
        /// </summary>
        private object value;

        private AnalogNumericDisplayFormat displayFormat;

        /// <summary>
        /// Decimal places used by the Decimal format; the setter clamps it to 0..99.
        /// </summary>
        private int numberOfDecimals;

        /// <summary>
        /// Width used by the typing limit, by LimitTextLength and as the pad width of AddZeroFill.
        /// </summary>
        private int maxNumberOfCharacters;

        private bool limitNumberOfCharacters = false;

        private bool zeroFill = false;

        /// <summary>
        /// While true, the Value setter leaves the text being typed alone unless
        /// isDifferentInputValue is set.
        /// </summary>
        private bool editing;

        /// <summary>
        /// The view; text, selection, focus, range flags, MinValue/MaxValue and the value-source
        /// type are all read or written through it.
        /// </summary>
        private readonly IAlphaNumericGUI alphaNumericGUI;

        /// <summary>
        /// Raised when Value is assigned a different value; inputValueChanged is raised instead
        /// when typed text is accepted.
        /// </summary>
        private EventHandler<ValueChangedEventArgs> valueChanged;

        private EventHandler<ValueChangedEventArgs> inputValueChanged;

        private static readonly ILog log = LogManager.GetLogger(typeof(AlphaNumericLogic));

        /// <summary>
        /// Turns on MinValue/MaxValue checks that set the view's ValueOutOfRangeHigh/Low flags
        /// whenever a value is stored.
        /// </summary>
        private bool validateValueOnDisplay = false;

        /// <summary>
        /// Turns on the MinValue/MaxValue check of typed values in DoValidateInputValue, on top of
        /// the type-range check.
        /// </summary>
        private bool validateValueOnInput = false;

        /// <summary>
        /// When true during an edit, the next Value set overwrites the typed text and clears the
        /// flag; KeyHandled clears it on every key.
        /// </summary>
        private bool isDifferentInputValue = false;

        #endregion Private Members

        #region <public methods>

        /// <summary>
        /// Fields are set directly, so the text is not refreshed here: the defaults are "#",
        /// Integer format, 1 decimal and 10 characters, with editing off.
        /// </summary>
        public AlphaNumericLogic(IAlphaNumericGUI alphaNumericGUI)
        {
            this.alphaNumericGUI = alphaNumericGUI;
            this.value = DefaultValue;
            this.numberOfDecimals = 1;
            this.maxNumberOfCharacters = 10;
            this.Editing = false;
            this.displayFormat = AnalogNumericDisplayFormat.Integer;
        }

        public event EventHandler<ValueChangedEventArgs> ValueChanged
        {
            add { this.valueChanged += value; }
            remove { this.valueChanged -= value; }
        }

        /// <summary>
        /// Raised on the calling thread, with no subscribers being a no-op.
        /// </summary>
        private void InvokeValueChanged(object newValue)
        {
            if (this.valueChanged != null)
            {
                this.valueChanged(this, new ValueChangedEventArgs(newValue));
            }
        }

        private void InvokeInputValueChanged(object newValue)
        {
            if (this.inputValueChanged != null)
            {
                this.inputValueChanged(this, new ValueChangedEventArgs(newValue));
            }
        }

        /// <summary>
        /// Raised by SetValueFromText only after the typed text has passed the pattern, conversion
        /// and range checks.
        /// </summary>
        public event EventHandler<ValueChangedEventArgs> InputValueChanged
        {
            add { this.inputValueChanged += value; }
            remove { this.inputValueChanged -= value; }
        }

        #endregion </public methods>

        #region <public properties>

        public IAlphaNumericGUI AlphaNumericGUI
        {
            get { return this.alphaNumericGUI; }
        }

        /// <summary>
        /// Plain flag with no side effects; StartEdit sets it, while EndEdit and CancelEdit clear
        /// it.
        /// </summary>
        public bool Editing
        {
            get { return this.editing; }
            set { this.editing = value; }
        }

        /// <summary>
        /// Regular expression that ValidatePattern requires typed text to match. Decimal accepts an
        /// optional sign, digits with an optional '.' fraction or a leading '.', and an optional
        /// exponent, e.g. "-1.5e3". Hex allows only hex digits and Binary only 0 and 1, and both
        /// allow empty text. String gets the empty pattern, which Regex matches on any input.
        /// </summary>
        private string Pattern
        {
            get
            {
                switch (this.DisplayFormat)
                {
                    case AnalogNumericDisplayFormat.Integer:
                        return "\\-?[0-9]*(\\,|\\.)?[0-9]*$";
                    case AnalogNumericDisplayFormat.Decimal:
                        return "^[+-]?((\\d+(\\.\\d*)?)|(\\.\\d+))([eE][+-]?\\d+)?$";
                    case AnalogNumericDisplayFormat.Hex:
                        return "^[0-9a-fA-F]*$";
                    case AnalogNumericDisplayFormat.Binary:
                        return "^[0-1]*$";
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Displayed text for the current value. Example: value 42 in Integer format, ZeroFill on,
        /// MaxNumberOfCharacters 5, prefix "P", no suffix gives "42", then "00042", then "P00042".
        /// </summary>
        public string Text
        {
            get
            {
                string retVal;

                try
                {
                    // The designer path formats through ConvertValueToString(object), which gives
                    // a placeholder mask for Decimal instead of a number.
                    if (PeldevioDesignerProperties.IsInDesignMode)
                    {
                        retVal = this.ConvertValueForDesignerToString();
                    }
                    else
                    {
                        retVal = this.ConvertValueToString();
                    }
                }
                catch (InvalidCastException)
                {
                    // The "#Type" marker is returned as is, skipping length limit, fill and
                    // prefix/suffix; the Value getter and ReplaceTypeError recognise this exact
                    // text.
                    return "#Type";
                }

                retVal = CleanupString(retVal);

                // Length is limited before zero fill, so the fill pads an already limited string
                // up to MaxNumberOfCharacters.
                retVal = this.LimitTextLength(retVal);

                retVal = this.AddZeroFill(retVal);

                // Prefix and suffix are added last and do not count toward the width; StartEdit
                // strips them again through RemovePlaceholder.
                return string.IsNullOrEmpty(this.AlphaNumericGUI.Prefix) && string.IsNullOrEmpty(this.AlphaNumericGUI.Suffix)
                           ? retVal
                           : string.Format("{0}{1}{2}", this.AlphaNumericGUI.Prefix, retVal, this.AlphaNumericGUI.Suffix);
            }
        }

        public object Value
        {
            get
            {
                // At runtime a stored "#Type" is replaced by "0", or by empty text in String
                // format, and the replacement is kept, so reading Value can change the field.
                if (!PeldevioDesignerProperties.IsInDesignMode &&
                    this.value.ToString() == "#Type")
                {
                    this.value = this.ReplaceTypeError(this.value);
                }

                return this.value;
            }

            set
            {
                // The incoming value is wrapped in VariantValue before comparing, and the wrapped
                // form is what gets stored.
                var valueToSet = new VariantValue(value);
                // In the designer, or when the value equals the stored one, nothing happens: no
                // range check, no event, no text refresh.
                if (PeldevioDesignerProperties.IsInDesignMode || this.value.Equals(valueToSet))
                {
                    return;
                }

                // Stored before validation, so the new value stays even if the range check or a
                // ValueChanged handler throws ArgumentException.
                this.value = valueToSet;
                try
                {
                    if (null != this.AlphaNumericGUI)
                    {
                        this.ValidateNewValueOnDisplay(this.value);
                    }

                    // Raised after the view's range flags are updated, so handlers see the new
                    // flags.
                    this.InvokeValueChanged(this.value);
                }
                catch (ArgumentException ex)
                {
                    // An ArgumentException is not rethrown. The edit is cancelled and a warning
                    // logged, and because Editing is now false the text is also refreshed below.
                    this.CancelEdit();
                    log.Warn("Invalid value to set", ex);
                }

                // While editing, the operator's typed text is kept unless isDifferentInputValue
                // asks for it to be replaced.
                if (this.Editing && !this.isDifferentInputValue)
                {
                    return;
                }

                this.SetTextFromValue();

                // After the typed text is replaced, everything is selected so the next key
                // overwrites it.
                if (this.Editing)
                {
                    this.isDifferentInputValue = false;
                    this.alphaNumericGUI.SelectAll();
                }
            }
        }

        /// <summary>
        /// Input format of the value (type of shown number).
        /// </summary>
        public AnalogNumericDisplayFormat DisplayFormat
        {
            get
            {
                return this.displayFormat;
            }

            set
            {
                this.displayFormat = value;
                // Each formatting setter refreshes the display at once through SetTextFromValue.
                this.SetTextFromValue();
            }
        }

        /// <summary>
        /// Gets or sets the number of decimals (used if some decimal format is set).
        /// </summary>
        public int NumberOfDecimals
        {
            get
            {
                return this.numberOfDecimals;
            }

            set
            {
                // Example: -3 becomes 0 and 150 becomes 99.
                this.numberOfDecimals = Math.Max(0, Math.Min(99, value));
                this.SetTextFromValue();
            }
        }

        /// <summary>
        /// Maximum number of characters.
        /// </summary>
        public int MaxNumberOfCharacters
        {
            get
            {
                return this.maxNumberOfCharacters;
            }

            set
            {
                // Not clamped; zero or negative values are stored as given.
                this.maxNumberOfCharacters = value;
                this.SetTextFromValue();
            }
        }

        /// <summary>
        /// Gets or sets the limit of number of character.
        /// </summary>
        public bool LimitNumberOfCharacters
        {
            get
            {
                return this.limitNumberOfCharacters;
            }

            set
            {
                this.limitNumberOfCharacters = value;
                this.SetTextFromValue();
            }
        }

        /// <summary>
        /// Gets or sets the zero fill of the analog numeric.
        /// </summary>
        public bool ZeroFill
        {
            get
            {
                return zeroFill;
            }

            set
            {
                zeroFill = value;
                this.SetTextFromValue();
            }
        }

        /// <summary>
        /// Gets or sets, if value is check while typing.
        /// </summary>
        public bool ValidateValueOnInput
        {
            get
            {
                return this.validateValueOnInput;
            }

            set
            {
                this.validateValueOnInput = value;
            }
        }

        #endregion </public properties>

        #region <public methods>
        /// <summary>
        /// Nothing happens without a view. Off the UI thread the method re-queues itself
        /// asynchronously and returns at once, so the text changes later.
        /// </summary>
        public void SetTextFromValue()
        {
            var gui = this.AlphaNumericGUI;
            if (gui == null)
            {
                return;
            }

            //was difficult to figure out that SetTextFromValue is not always running in main thread.
            if (!PeldevioDesignerProperties.IsInDesignMode && PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeAsynchronous(this.SetTextFromValue);
            }
            else
            {
                try
                {
                    // A FormatException from the Text getter, e.g. a non-numeric value in Integer
                    // format, is logged and the view keeps its old text.
                    this.AlphaNumericGUI.Text = this.Text;
                }
                catch (FormatException fe)
                {
                    log.Warn("Value cannot be formated.", fe);
                }
            }
        }

        /// <summary>
        /// Throws a FormatException with the translated wrong-format message instead of returning
        /// false, so any return value is true.
        /// </summary>
        private bool ValidatePattern(string text)
        {
            // A "#Type" marker is first replaced by "0" or empty text, so the marker itself never
            // fails the pattern.
            var m = Regex.Match(this.ReplaceTypeError(text).ToString(), this.Pattern);
            if (!m.Success)
            {
                throw new FormatException(MultiLanguageCFExtension.GetTranslation(TextsCF.AlphaNumericWrongFormat));
            }

            return m.Success;
        }

        /// <summary>
        /// Converts the view's text into a value after an edit. It either returns with the accepted
        /// value handed out, or throws; whenever the value is not accepted, the finally block
        /// restores the text from Value.
        /// </summary>
        protected void SetValueFromText()
        {
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            object objvalue = null;
            bool setVariable = false;

            try
            {
                // Null view text counts as empty text.
                var text = this.AlphaNumericGUI.Text == null ? string.Empty : this.AlphaNumericGUI.Text;
                this.ValidatePattern(text);

                // Text that already equals the current value's string is not converted again; the
                // finally block still reformats the display.
                if (this.Value.ToString() == text)
                {
                    return;
                }

                objvalue = this.ConvertDisplayStringToValue(text);
                // DoValidateInputValue returns false for an acceptable value and otherwise throws,
                // so setVariable is true only for a value that passed every check.
                setVariable = !this.DoValidateInputValue(objvalue);
                return;
            }
            catch (FormatException)
            {
                setVariable = false;
                throw new FormatException(MultiLanguageCFExtension.GetTranslation(TextsCF.AlphaNumericWrongFormat));
            }
            catch (Exception)
            {
                setVariable = false;
                throw;
            }
            finally
            {
                // Runs after the return above as well as after an exception, so every path either
                // hands out the new value or restores the display.
                if (setVariable)
                {
                    object varVal = new VariantValue(objvalue);

                    // The logic's own Value is not assigned here; the new value goes out only
                    // through the view's FireOnValueChange and the InputValueChanged event.
                    if (null != objvalue && varVal != this.Value)
                    {
                        this.AlphaNumericGUI.FireOnValueChange(varVal);
                        this.InvokeInputValueChanged(varVal);
                    }
                }
                else
                {
                    this.SetTextFromValue();
                }
            }
        }

        /// <summary>
        /// No-op outside an edit; the text is restored from Value before Editing is cleared.
        /// </summary>
        public void CancelEdit()
        {
            if (!this.Editing)
            {
                return;
            }

            this.SetTextFromValue();
            this.Editing = false;
        }

        /// <summary>
        /// Editing is cleared first, so a Value set by handlers during SetValueFromText rewrites
        /// the text. Any exception is shown through ShowError and reported as false.
        /// </summary>
        public bool EndEdit()
        {
            this.Editing = false;

            var retVal = true;
            try
            {
                this.SetValueFromText();
            }
            catch (Exception ex)
            {
                retVal = false;
                this.AlphaNumericGUI.ShowError(ex.Message);
            }

            return retVal;
        }

        /// <summary>
        /// Starts typing: prefix and suffix are removed from the shown text, any zero fill stays,
        /// and all text is selected so the first key replaces it.
        /// </summary>
        public void StartEdit()
        {
            this.Editing = true;

            this.AlphaNumericGUI.Text = this.RemovePlaceholder(this.AlphaNumericGUI.Text);
            if (!this.AlphaNumericGUI.IsFocused())
            {
                this.AlphaNumericGUI.Focus();
            }

            this.AlphaNumericGUI.SelectAll();
        }

        /// <summary>
        /// Gets or sets, if value is validate while displaying.
        /// </summary>
        public bool ValidateValueOnDisplay
        {
            get
            {
                return this.validateValueOnDisplay;
            }

            // The range flags are re-evaluated at once from the raw field, without the "#Type"
            // replacement done by the Value getter.
            set
            {
                this.validateValueOnDisplay = value;
                if (!PeldevioDesignerProperties.IsInDesignMode)
                {
                    this.ValidateNewValueOnDisplay(this.value);
                }
            }
        }

        /// <summary>
        /// True only when display validation is on and re-checking Value changed at least one of
        /// the view's range flags.
        /// </summary>
        public bool CheckValueOnDisplayOutOfRangeChanged()
        {
            if (!this.ValidateValueOnDisplay)
            {
                return false;
            }

            if (this.ValidateNewValueOnDisplay(this.Value))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// With the limit on and nothing selected, a key is allowed only while the text is shorter
        /// than MaxNumberOfCharacters; a selection will be replaced, so typing over it is allowed.
        /// Example: limit 3, text "123", nothing selected gives false, and with "2" selected gives
        /// true.
        /// </summary>
        public bool IsCharacterAllowed()
        {
            if (this.LimitNumberOfCharacters)
            {
                if (string.IsNullOrEmpty(this.alphaNumericGUI.SelectedText))
                {
                    return this.alphaNumericGUI.Text.Length < this.MaxNumberOfCharacters;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true when the key should be swallowed: a key not allowed, a successful Return,
        /// or Escape. For the numeric formats Return is in none of the allowed key sets, so it is
        /// reported handled even when EndEdit fails.
        /// </summary>
        public bool KeyHandled(int virtualKey)
        {
            this.isDifferentInputValue = false;
            var keyVal = (Keys)virtualKey;

            var retVal = !this.IsKeyAllowed(keyVal);
            if (keyVal == Keys.Return && this.EndEdit())
            {
                retVal = true;
            }

            if (keyVal == Keys.Escape)
            {
                this.CancelEdit();
                retVal = true;
            }

            return retVal;
        }

        #endregion </public methods>

        /// <summary>
        /// Sets the view's high and low flags from the value and reports whether either changed;
        /// with display validation off or no view it returns false and leaves the flags alone. A
        /// value outside the source type's range sets both flags.
        /// </summary>
        private bool ValidateNewValueOnDisplay(object valueToValidate)
        {
            if (!this.ValidateValueOnDisplay)
            {
                return false;
            }

            var gui = this.AlphaNumericGUI;
            if (gui == null)
            {
                return false;
            }

            var valueOutOfRangeHighOld = this.AlphaNumericGUI.ValueOutOfRangeHigh;
            var valueOutOfRangeLowOld = this.AlphaNumericGUI.ValueOutOfRangeLow;

            this.AlphaNumericGUI.ValueOutOfRangeHigh = this.CheckValueOnDisplayOutOfRange(valueToValidate, ValueOutOfRangeCompare.ValueOutOfRangeHigh);
            this.AlphaNumericGUI.ValueOutOfRangeLow = this.CheckValueOnDisplayOutOfRange(valueToValidate, ValueOutOfRangeCompare.ValueOutOfRangeLow);

            if ((this.AlphaNumericGUI.ValueOutOfRangeLow != valueOutOfRangeLowOld) ||
                (this.AlphaNumericGUI.ValueOutOfRangeHigh != valueOutOfRangeHighOld))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false for an acceptable value and otherwise throws ArgumentException, so it
        /// never returns true. The source type's range is checked first, and MinValue/MaxValue only
        /// with ValidateValueOnInput.
        /// </summary>
        private bool DoValidateInputValue(object value)
        {
            var appendValueRange = true;
            var isOutOfRange = true;
            var errorMessage = MultiLanguageCFExtension.GetTranslation(TextsCF.AlphaNumericOutOfRange);
            var overflowException = false;
            try
            {
                isOutOfRange = this.IsValueOutOfTypeRange(value, false);
                if (this.ValidateValueOnInput && !isOutOfRange)
                {
                    isOutOfRange = this.CheckValueOnDisplayOutOfRange(value, ValueOutOfRangeCompare.ValueOutOfRange);
                }
            }
            catch (Exception ex)
            {
                // The exception's own message replaces the out-of-range text. After an
                // OverflowException the type's range is appended; after any other exception no
                // range is appended.
                errorMessage = ex.Message;
                if (ex is System.OverflowException)
                {
                    overflowException = true;
                }
                else
                {
                    appendValueRange = false;
                }
            }

            // If the type-range check itself threw, isOutOfRange is still true from its start
            // value, so the value is rejected.
            if (!isOutOfRange)
            {
                return false;
            }

            if (appendValueRange)
            {
                errorMessage += this.GetValueRange(overflowException);
            }

            throw new ArgumentException(errorMessage);
        }

        /// <summary>
        /// Builds the valid-range text from the translated template with the two bounds as
        /// arguments. It uses the view's MinValue/MaxValue when input validation is on and no
        /// overflow occurred, and the source type's limits otherwise. The bounds use the current
        /// display format, e.g. "FF" for 255 in Hex.
        /// </summary>
        private string GetValueRange(bool overflowException)
        {
            var strValidRange = MultiLanguageCFExtension.GetTranslation(TextsCF.AlphaNumericValidRange);
            if (this.ValidateValueOnInput && !overflowException)
            {
                return String.Format(strValidRange, this.ConvertValueToStringWithCurrentDisplayFormat(this.AlphaNumericGUI.MinValue), this.ConvertValueToStringWithCurrentDisplayFormat(this.AlphaNumericGUI.MaxValue));
            }
            var inType = AlphaNumericGUI.GetTypeOfValueSource();
            return String.Format(strValidRange, this.ConvertValueToStringWithCurrentDisplayFormat(SimpleTypeHelper.MinValue(inType)),  this.ConvertValueToStringWithCurrentDisplayFormat(SimpleTypeHelper.MaxValue(inType)));
        }

        /// <summary>
        /// A value outside the source type's range is out of range whatever compare mode is used.
        /// Example: MinValue 0, MaxValue 100, value 150 gives High true, Low false and
        /// ValueOutOfRange true.
        /// </summary>
        private bool CheckValueOnDisplayOutOfRange(object value, ValueOutOfRangeCompare valueOutOfRangeCompare)
        {
            var isOutOfRange = false;
            if (this.IsValueOutOfTypeRange(value, true))
            {
                return true;
            }

            // With both validations off, only the type range counts.
            if (!this.ValidateValueOnInput && !this.ValidateValueOnDisplay)
            {
                return false;
            }

            try
            {
                var val = Convert.ToDouble(value);
                switch (valueOutOfRangeCompare)
                {
                    case ValueOutOfRangeCompare.ValueOutOfRangeLow:
                        if (val < this.AlphaNumericGUI.MinValue)
                        {
                            isOutOfRange = true;
                        }

                        break;
                    case ValueOutOfRangeCompare.ValueOutOfRangeHigh:
                        if (val > this.AlphaNumericGUI.MaxValue)
                        {
                            isOutOfRange = true;
                        }

                        break;
                    case ValueOutOfRangeCompare.ValueOutOfRange:
                        if (val < this.AlphaNumericGUI.MinValue || val > this.AlphaNumericGUI.MaxValue)
                        {
                            isOutOfRange = true;
                        }

                        break;
                }
            }
            catch (FormatException)
            {
                isOutOfRange = true;
            }
            catch (InvalidCastException)
            {
                isOutOfRange = true;
            }
            catch (OverflowException)
            {
                isOutOfRange = true;
            }

            return isOutOfRange;
        }

        /// <summary>
        /// Inverts SimpleTypeHelper.IsValueInTypeRange for the view's value-source type, passing
        /// validateVisibality through as given.
        /// </summary>
        private bool IsValueOutOfTypeRange(object value, bool validateVisibality)
        {
            Type type = this.AlphaNumericGUI.GetTypeOfValueSource();
            return !SimpleTypeHelper.IsValueInTypeRange(value, type, validateVisibality);
        }

        /// <summary>
        /// Only on Windows CE can this be true: there it follows the system setting, and falls back
        /// to true when no settings are available.
        /// </summary>
        private static bool IsKeyPanel
        {
            get
            {
                if (Environment.OSVersion.Platform == PlatformID.WinCE)
                {
                    ISettings settings = GlobalsBase.Instance;
                    if (settings != null && settings.SystemSettings != null)
                    {
                        return settings.SystemSettings.IsKeyPanel;
                    }

                    return true;
                }

                return false;
            }
        }

        #region ConvertValueToString
        /// <summary>
        /// Uses VariantValue.Double unless it is NaN, otherwise parses ToString with the current
        /// culture, then rounds to a whole number with "F0". Example: 41.7 gives "42". A
        /// non-numeric string throws FormatException.
        /// </summary>
        public static string ConvertValueToIntegerString(object value)
        {
            double val;
            if (!(value is VariantValue))
            {
                val = Convert.ToDouble(value.ToString(), System.Globalization.NumberFormatInfo.CurrentInfo);
            }
            else if (!double.IsNaN(((VariantValue)value).Double))
            {
                val = ((VariantValue)value).Double;
            }
            else
            {
                val = Convert.ToDouble(value.ToString(), System.Globalization.NumberFormatInfo.CurrentInfo);
            }

            return val.ToString("F0");
        }

        /// <summary>
        /// Designer formatting: String, Integer, Hex and Binary show the raw ToString, and Decimal
        /// shows the placeholder mask from DoubleValueToString.
        /// </summary>
        private string ConvertValueToString(object val)
        {
            switch (this.displayFormat)
            {
                case AnalogNumericDisplayFormat.String:
                case AnalogNumericDisplayFormat.Integer:
                case AnalogNumericDisplayFormat.Hex:
                case AnalogNumericDisplayFormat.Binary:
                    return InternalValueToString(val);

                case AnalogNumericDisplayFormat.Decimal:
                    return this.DoubleValueToString(val);

                default:
                    return string.Empty;
            }
        }

        private string ConvertValueToString()
        {
            return this.ConvertValueToStringWithCurrentDisplayFormat(this.Value);
        }

        /// <summary>
        /// The value as the operator reads it: whole number, fixed number of decimals, hexadecimal
        /// or binary digits by the display format; text as it is; a bool as 1 or 0.
        /// </summary>
        private string ConvertValueToStringWithCurrentDisplayFormat(object val)
        {
            if (val == null)
            {
                return string.Empty;
            }

            if (val is bool)
            {
                return BoolValueToString(val);
            }

            switch (this.displayFormat)
            {
                case AnalogNumericDisplayFormat.Integer:
                    return ConvertValueToIntegerString(val);

                case AnalogNumericDisplayFormat.Decimal:
                    // Decimals come from numberOfDecimals and the separator from the current
                    // culture. Example: 3.14159 with 2 decimals gives "3.14" where '.' is the
                    // separator.
                    return ValueToDouble(val).ToString("F" + this.numberOfDecimals, System.Globalization.CultureInfo.CurrentCulture);

                case AnalogNumericDisplayFormat.Hex:
                    // The cast to long drops any fraction, e.g. 255.9 gives "FF"; negative numbers
                    // print as 64-bit two's complement, e.g. -1 gives sixteen F's.
                    return ((long)ValueToDouble(val)).ToString("X");

                case AnalogNumericDisplayFormat.Binary:
                    // Base-2 digits of the truncated value, e.g. 5 gives "101"; negatives give the
                    // 64-bit two's complement.
                    return Convert.ToString((long)ValueToDouble(val), 2);

                default:
                    return InternalValueToString(val);
            }
        }

        /// <summary>
        /// Prefers VariantValue.Double unless it is NaN, otherwise parses the value's text with the
        /// current culture.
        /// </summary>
        private static double ValueToDouble(object value)
        {
            if (value is VariantValue && !double.IsNaN(((VariantValue)value).Double))
            {
                return ((VariantValue)value).Double;
            }

            return Convert.ToDouble(value.ToString(), System.Globalization.NumberFormatInfo.CurrentInfo);
        }

        private string ConvertValueForDesignerToString()
        {
            return this.ConvertValueToString(this.Value);
        }

        private static string InternalValueToString(object val)
        {
            return val == null ? string.Empty : val.ToString();
        }

        /// <summary>
        /// A bool shows as "1" or "0". Any other value gives the fixed marker text plus the
        /// culture's decimal separator, padded with '#' to numberOfDecimals + 2 characters.
        /// Example: 6 decimals and '.' give "#Bol.###", while 3 or fewer leave "#Bol." unpadded.
        /// </summary>
        private string DoubleValueToString(object val)
        {
            if (val is bool)
            {
                return BoolValueToString(val);
            }

            return ("#Bol" + System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator).PadRight(this.numberOfDecimals + 2, placeHolder);
        }
        #endregion ConvertValueToString

        private static string BoolValueToString(object val)
        {
            if ((bool)val)
            {
                return "1";
            }

            return "0";
        }

        /// <summary>
        /// Only at runtime and only for exactly "#Type": "0" in the numeric formats, empty text in
        /// String format; all other values are returned unchanged.
        /// </summary>
        private object ReplaceTypeError(object value)
        {
            var text = value.ToString();
            if (PeldevioDesignerProperties.IsInDesignMode || text != "#Type")
            {
                return value;
            }

            return this.DisplayFormat != AnalogNumericDisplayFormat.String ? "0" : string.Empty;
        }

        /// <summary>
        /// Parses edited text by display format. Design mode and non-string input pass through
        /// unchanged, and a database null becomes 0.
        /// </summary>
        private object ConvertDisplayStringToValue(object value)
        {
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return value;
            }

            if (DBNullValidation.IsNull(value))
            {
                return 0;
            }

            if (!(value is string))
            {
                return value;
            }

            var res = this.ReplaceTypeError(value).ToString();
            switch (this.DisplayFormat)
            {
                case AnalogNumericDisplayFormat.String:
                    return res;

                // Integer text becomes uint when the value source is uint and Int32 otherwise;
                // text with a fraction such as "1.5" throws FormatException, and too large a
                // number throws OverflowException.
                case AnalogNumericDisplayFormat.Integer:
                    {
                        if (this.AlphaNumericGUI.GetTypeOfValueSource() == typeof(uint))
                        {
                            return Convert.ToUInt32(res);
                        }

                        return Convert.ToInt32(res);
                    }

                case AnalogNumericDisplayFormat.Decimal:
                    {
                        // Commas become dots so the invariant culture parses them, e.g. "1,5" is
                        // read as 1.5.
                        res = this.ConvertCultureInfoDecimalToInvariant(res);
                        return Convert.ToDouble(res, System.Globalization.NumberFormatInfo.InvariantInfo);
                    }

                // Hex and Binary parse into Int64 in base 16 or base 2, e.g. "FF" gives 255 and
                // "101" gives 5.
                case AnalogNumericDisplayFormat.Hex:
                    return Convert.ToInt64(res, 16);

                case AnalogNumericDisplayFormat.Binary:
                    return Convert.ToInt64(res, 2);

                default:
                    return value;
            }
        }

        #region SetInputTextProcess

        /// <summary>
        /// If the text contains a comma or a period, every comma is replaced by a period.
        /// </summary>
        private string ConvertCultureInfoDecimalToInvariant(string value)
        {
            var position = value.IndexOfAny(new char[] { ',', '.' });

            if (position != -1)
            {
                value = value.Replace(',', '.');
            }

            return value;
        }

        /// <summary>
        /// Null text becomes "0". One leading prefix and one trailing suffix are removed; nothing
        /// else changes.
        /// </summary>
        private string RemovePlaceholder(string value)
        {
            if (value == null)
            {
                value = "0";
            }

            var retVal = value;

            if (!string.IsNullOrEmpty(this.alphaNumericGUI.Prefix) && retVal.StartsWith(this.alphaNumericGUI.Prefix))
            {
                retVal = retVal.Substring(this.alphaNumericGUI.Prefix.Length);
            }

            if (!string.IsNullOrEmpty(this.alphaNumericGUI.Suffix) && retVal.EndsWith(this.alphaNumericGUI.Suffix))
            {
                retVal = retVal.Remove(retVal.Length - this.alphaNumericGUI.Suffix.Length, this.alphaNumericGUI.Suffix.Length);
            }

            return retVal;
        }
        #endregion SetInputTextProcess

        /// <summary>
        /// At runtime it pads with '0' only when ZeroFill is on; in the designer it pads with '#'
        /// only when LimitNumberOfCharacters is on. PadLeft never shortens, so text already as wide
        /// as the limit is returned unchanged. Example: "42" with width 5 gives "00042".
        /// </summary>
        private string AddZeroFill(string value)
        {
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                if (!this.zeroFill)
                {
                    return value;
                }
            }
            else
            {
                if (!this.limitNumberOfCharacters)
                {
                    return value;
                }
            }

            char placeHolderCharacter;
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                placeHolderCharacter = placeHolder;
            }
            else
            {
                placeHolderCharacter = zeroPlaceHolder;
            }

            if (!value.StartsWith("0x")) 
            {
                return value.PadLeft(this.maxNumberOfCharacters, placeHolderCharacter);
            }
            return string.Format("0x{0}", value.Substring(1).PadLeft(this.maxNumberOfCharacters, placeHolderCharacter));
        }

        /// <summary>
        /// Text that is too long is cut after MaxNumberOfCharacters when the integer part fits, and
        /// trailing separators are trimmed; otherwise it becomes all '#'. Examples with limit 5:
        /// "123.456" gives "123.4", and "1234567" gives "#####". With limit 4, "1234.56" gives
        /// "1234".
        /// </summary>
        private string LimitTextLength(string value)
        {
            if (!this.limitNumberOfCharacters)
            {
                return value;
            }

            if (value.Length <= this.maxNumberOfCharacters)
            {
                return value;
            }

            var indexEndNumber = value.IndexOfAny(new char[] { ',', '.' });
            if (indexEndNumber != -1 && indexEndNumber <= this.maxNumberOfCharacters)
            {
                return value.Substring(0, this.maxNumberOfCharacters).TrimEnd(new char[] { ',', '.' });
            }

            value = string.Empty;

            return value.PadLeft(this.maxNumberOfCharacters, placeHolder);
        }

        /// <summary>
        /// Keeps only the text before the first NUL character, e.g. "AB\0CD" gives "AB".
        /// </summary>
        private static string CleanupString(string value)
        {
            var nextNull = value.IndexOf('\0');
            if (nextNull != -1)
            {
                return value.Substring(0, nextNull);
            }

            return value;
        }

        #region <events>

        /// <summary>
        /// Top-row digits, numpad digits, numpad minus and OEM minus; IsKeyAllowed reaches this
        /// only through ValidCharactorDecimal.
        /// </summary>
        private static bool ValidCharactorInteger(Keys keyCode)
        {
            var intKeyCode = (int)keyCode;
            if ((intKeyCode >= (int)Keys.D0 && intKeyCode <= (int)Keys.D9) ||
                (intKeyCode >= (int)Keys.NumPad0 && intKeyCode <= (int)Keys.NumPad9) ||
                keyCode == Keys.Subtract)
            {
                return true;
            }

            return intKeyCode == vkOemMinus;
        }

        /// <summary>
        /// Uses the same key set as Decimal, so keys 2–9 and separators pass here; binary digits
        /// are enforced only by the pattern check in EndEdit.
        /// </summary>
        private static bool ValidCharactorBinary(Keys keyCode)
        {
            return ValidCharactorDecimal(keyCode);
        }

        /// <summary>
        /// Adds the letter keys A through F to the decimal key set.
        /// </summary>
        private static bool ValidCharactorHex(Keys keyCode)
        {
            if (ValidCharactorDecimal(keyCode))
            {
                return true;
            }

            return keyCode >= Keys.A && keyCode <= Keys.F;
        }

        /// <summary>
        /// Adds the numpad decimal and separator keys and the OEM comma and period keys to the
        /// integer key set.
        /// </summary>
        private static bool ValidCharactorDecimal(Keys keyCode)
        {
            if (ValidCharactorInteger(keyCode) || keyCode == Keys.Decimal)
            {
                return true;
            }

            var intKeyCode = (int)keyCode;
            if (intKeyCode == vkOemComma || keyCode == Keys.Separator || intKeyCode == vkOemPeriod)
            {
                return true;
            }

            if (!IsKeyPanel)
            {
                return false;
            }

            return intKeyCode == vkOemPeriod || intKeyCode == vkOemMinus;
        }

        /// <summary>
        /// Backspace and Tab are always allowed, even at the length limit. Integer uses the decimal
        /// key set, so separator keys are accepted. String format has no key filter, so only the
        /// length limit applies.
        /// </summary>
        private bool IsKeyAllowed(Keys keyCode)
        {
            if (keyCode == Keys.Back || keyCode == Keys.Tab)
            {
                return true;
            }

            var retVal = true;
            switch (this.DisplayFormat)
            {
                case AnalogNumericDisplayFormat.Integer:
                case AnalogNumericDisplayFormat.Decimal:
                    retVal = ValidCharactorDecimal(keyCode);
                    break;
                case AnalogNumericDisplayFormat.Hex:
                    retVal = ValidCharactorHex(keyCode);
                    break;
                case AnalogNumericDisplayFormat.Binary:
                    retVal = ValidCharactorBinary(keyCode);
                    break;
            }

            return retVal && this.IsCharacterAllowed();
        }

        /// <summary>
        /// Low compares against the view's MinValue, High against MaxValue, and ValueOutOfRange
        /// against both.
        /// </summary>
        private enum ValueOutOfRangeCompare
        {
            ValueOutOfRangeLow,
            ValueOutOfRangeHigh,
            ValueOutOfRange
        }
        #endregion </events>
    }
}
