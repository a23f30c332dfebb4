/*
 * Connects one tag to the alphanumeric editing logic for a tag monitor entry. The item passes
 * itself to AlphaNumericLogic as that logic's GUI. The logic formats values into Text, which
 * raises property change, and writes edited values back to the tag through FireOnValueChange.
 * While activated, the item follows the tag's ValueChange event and copies each new value into the
 * logic; deactivation detaches it. Editing opens an on-screen numeric or hex keyboard at Position,
 * and many GUI members either do nothing or throw NotSupportedException.
 */
using System.Drawing;
using System.Windows;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Controls.Logic;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.Common.Data;
using Core.Api.DataSource;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Resources.Texts;
using AnalogNumericDisplayFormattEnum = Peldevio.ApplicationFramework.Interfaces.AnalogNumericDisplayFormat;
using Rectangle = System.Drawing.Rectangle;
using Point = System.Windows.Point;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Controls.TagMonitor
{
    public sealed class TagMonitorItemFX : NotifyPropertyChanged, IAlphaNumericGUI, Core.Controls.Api.Lifecycle.IHibernation
    {
        #region Fields

        /// <summary>
        /// The tag this item shows. Its value, name and address are read from it, and edited values
        /// are written back to it.
        /// </summary>
        private readonly IBasicTag tag;

        /// <summary>
        /// Holds the value, display format and edit state, and calls back into this item through
        /// IAlphaNumericGUI.
        /// </summary>
        private readonly AlphaNumericLogic logic;

        /// <summary>
        /// Where the keyboard panel opens; it is set by the owner, and changing it raises no
        /// property change.
        /// </summary>
        private Point position;

        private string m_Text;

        private SolidBrush m_BackgroundBrush;

        private SolidBrush m_ForegroundBrush;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Order matters here. The ValueChanged handler is attached before the first Value is
        /// assigned, so any ValueChanged raised by that assignment already updates Text. The
        /// display format is then chosen from the runtime type of the tag's current value. Tag
        /// changes are not followed until OnActivated.
        /// </summary>
        public TagMonitorItemFX(IBasicTag tag)
        {
            Assert.IsNotNull(tag, Properties.Resources.ArgumentNotNull);
            this.tag = tag;
            this.logic = new AlphaNumericLogic(this);
            this.logic.ValueChanged += OnInputValueChanged;
            this.logic.Value = this.tag.Value;
            this.logic.DisplayFormat = TagMonitorItem.GetDisplayFormat(this.ValueType);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Computed anew on each read from the tag's connected data items.
        /// </summary>
        public string Address
        {
            get
            {
                return this.GetTagDataAddress();
            }
        }

        public Point Position
        {
            get
            {
                return this.position;
            }

            set
            {
                this.position = value;
            }
        }

        public string Name
        {
            get
            { 
                 return this.tag.Name; 
            }
        }

        /// <summary>
        /// Written by OnInputValueChanged and by the IAlphaNumericGUI.Text setter;
        /// SetAndFirePropertyChanged raises the notification for Text.
        /// </summary>
        public string Text
        {
            get
            {
                return this.m_Text;
            }

            set
            {
                this.SetAndFirePropertyChanged(() => this.Text, ref this.m_Text, value);
            }
        }

        public SolidBrush BackgroundBrush
        {
            get
            {
                return this.m_BackgroundBrush;
            }

            set
            {
                this.SetAndFirePropertyChanged(() => this.BackgroundBrush, ref this.m_BackgroundBrush, value);
            }
        }

        public SolidBrush ForegroundBrush
        {
            get
            {
                return this.m_ForegroundBrush;
            }

            set
            {
                this.SetAndFirePropertyChanged(() => this.ForegroundBrush, ref this.m_ForegroundBrush, value);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The keyboard is shown before the edit starts, and its kind follows the logic's current
        /// display format.
        /// </summary>
        public void BeginEdit()
        {
            ShowKeyboard(this.logic.DisplayFormat, this.PanelRectangle);
            this.logic.StartEdit();
        }

        /// <summary>
        /// Hides the keyboard, then hands the end of the edit to the logic; CancelEdit differs only
        /// in calling the logic's CancelEdit.
        /// </summary>
        public void EndEdit()
        {
            HideKeyboard();
            this.logic.EndEdit();
        }

        public void CancelEdit()
        {
            HideKeyboard();
            this.logic.CancelEdit();
        }

        /// <summary>
        /// Returns the ItemID of the first active item among those connected for read access.
        /// Example: items A (inactive) and B (active) give B's ItemID. A null collection or no
        /// active item gives an empty string.
        /// </summary>
        private string GetTagDataAddress()
        {
            var cnx = this.tag.GetConnectedDataItems(AccessRights.Read);
            if (cnx != null)
            {
                foreach (var item in cnx)
                {
                    if (item.IsActive)
                    {
                        return item.ItemID;
                    }
                }
            }

            return string.Empty;
        }

        #endregion

        #region Private property

        /// <summary>
        /// Left and top come from Position, truncated to whole pixels; width and height come from
        /// the main screen size. Example: Position (120.7, 40.2) on an 800 by 480 screen gives
        /// (120, 40, 800, 480).
        /// </summary>
        private Rectangle PanelRectangle
        {
            get
            {
                Point relativePosition = this.position;
                System.Drawing.Size desktopSize = PeldevioApplication.MainScreen.Size;
                return new Rectangle((int)relativePosition.X, (int)relativePosition.Y, desktopSize.Width, desktopSize.Height);
            }
        }

        #endregion

        #region Overriding

        /// <summary>
        /// A type missing from the dictionary leaves result at 0, so unknown value types report 0
        /// as their limit.
        /// </summary>
        private double MinValue
        {
            get
            {
                double result; 
                TagMonitorItem.MinDictionary.TryGetValue(this.ValueType, out result);
                return result;
            }
        }

        /// <summary>
        /// Same lookup as MinValue, against the maximum table.
        /// </summary>
        private double MaxValue
        {
            get
            {
                double result;
                TagMonitorItem.MaxDictionary.TryGetValue(this.ValueType, out result);
                return result;
            }
        }

        #endregion

        /// <summary>
        /// Requires the tag value to be a VariantValue holding a non-null value, or the member
        /// access throws. The type is read again on every call.
        /// </summary>
        private System.Type ValueType
        {
            get
            {
                var variant = this.tag.Value as VariantValue;
                return variant.Value.GetType();
            }
        }

        #region KeyBoard Helper Functions

        /// <summary>
        /// Does nothing when no keyboard helper is available; the hex display format gets the hex
        /// keyboard and every other format the plain numeric one.
        /// </summary>
        private static void ShowKeyboard(AnalogNumericDisplayFormattEnum displayType, Rectangle panelRectangle)
        {
            var keyboardHelper = KeyboardHelperFactory.KeyboardHelper;

            if (keyboardHelper == null)
            {
                return;
            }

            if (displayType == AnalogNumericDisplayFormattEnum.HexValue)
            {
                keyboardHelper.ShowNumericHexKeyboard(panelRectangle);
            }
            else
            {
                keyboardHelper.ShowNumericKeyboard(panelRectangle);
            }
        }

        /// <summary>
        /// Also does nothing when no keyboard helper is available.
        /// </summary>
        private static void HideKeyboard()
        {
            var keyboardHelper = KeyboardHelperFactory.KeyboardHelper;

            if (keyboardHelper == null)
            {
                return;
            }

            keyboardHelper.HideKeyboard();
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised by the logic; copying its text through the Text property lets bindings see the
        /// change.
        /// </summary>
        private void OnInputValueChanged(object sender, ValueChangedEventArgs e)
        {
            this.Text = this.logic.Text;
        }

        /// <summary>
        /// Attached only between OnActivated and OnDeactivated.
        /// </summary>
        private void OnTagValueChanged(object sender, ValueChangedEventArgs e)
        {
            this.logic.Value = this.tag.Value;
        }

        #endregion

        #region Explicit implementation of IAlphaNumericGUI

        /// <summary>
        /// The item has no focusable element, so it always reports focus, and the focus and
        /// selection calls below do nothing.
        /// </summary>
        bool IAlphaNumericGUI.IsFocused()
        {
            return true;
        }

        void IAlphaNumericGUI.Focus()
        {
        }

        void IAlphaNumericGUI.SelectAll()
        {
        }

        void IAlphaNumericGUI.MoveFocus()
        {
        }

        /// <summary>
        /// Routes to the public Text, so writes from the logic also raise property change.
        /// </summary>
        string IAlphaNumericGUI.Text
        {
            get
            {
                return this.Text;
            }

            set
            {
                this.Text = value;
            }
        }

        /// <summary>
        /// This member and others below that are not backed by this item throw
        /// NotSupportedException on every call.
        /// </summary>
        string IAlphaNumericGUI.SelectedText
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }

        bool IAlphaNumericGUI.ValueOutOfRangeHigh
        {
            get
            {
                throw new System.NotSupportedException();
            }

            set
            {
                throw new System.NotSupportedException();
            }
        }

        bool IAlphaNumericGUI.ValueOutOfRangeLow
        {
            get
            {
                throw new System.NotSupportedException();
            }

            set
            {
                throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// Reads the format the constructor set on the logic; setting it through the interface
        /// throws.
        /// </summary>
        AnalogNumericDisplayFormattEnum IAlphaNumericGUI.DisplayFormat
        {
            get
            {
                return this.logic.DisplayFormat;
            }

            set
            {
                throw new System.NotSupportedException();
            }
        }

        int IAlphaNumericGUI.NumberOfDecimals
        {
            get
            {
                throw new System.NotSupportedException();
            }

            set
            {
                throw new System.NotSupportedException();
            }
        }

        int IAlphaNumericGUI.MaxNumberOfCharacters
        {
            get
            {
                throw new System.NotSupportedException();
            }

            set
            {
                throw new System.NotSupportedException();
            }
        }

        bool IAlphaNumericGUI.LimitNumberOfCharacters
        {
            get
            {
                throw new System.NotSupportedException();
            }

            set
            {
                throw new System.NotSupportedException();
            }
        }

        bool IAlphaNumericGUI.ZeroFill
        {
            get
            {
                throw new System.NotSupportedException();
            }

            set
            {
                throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// Read from the per-type limit tables, so the limits follow the tag value's runtime type;
        /// setting either limit throws.
        /// </summary>
        double IAlphaNumericGUI.MinValue
        {
            get
            {
                return this.MinValue;
            }

            set
            {
                throw new System.NotSupportedException();
            }
        }

        double IAlphaNumericGUI.MaxValue
        {
            get
            {
                return this.MaxValue;
            }

            set
            {
                throw new System.NotSupportedException();
            }
        }

        bool IAlphaNumericGUI.ValidateValueOnInput
        {
            get
            {
                throw new System.NotSupportedException();
            }

            set
            {
                throw new System.NotSupportedException();
            }
        }

        bool IAlphaNumericGUI.ValidateValueOnDisplay
        {
            get
            {
                throw new System.NotSupportedException();
            }

            set
            {
                throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// No prefix or suffix is ever shown; both getters return an empty string.
        /// </summary>
        string IAlphaNumericGUI.Prefix
        {
            get
            {
                return string.Empty;
            }

            set
            {
                throw new System.NotSupportedException();
            }
        }

        string IAlphaNumericGUI.Suffix
        {
            get
            {
                return string.Empty;
            }

            set
            {
                throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// Uses the registered message box service with a translated Error caption when one exists;
        /// otherwise falls back to a Windows Forms message box without a caption.
        /// </summary>
        void IAlphaNumericGUI.ShowError(string message)
        {
            var msgBoxService = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceCF>();

            if (msgBoxService != null)
            {
                msgBoxService.Show(message, TextsCF.Error.GetTranslation());
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(message);
            }
        }

        /// <summary>
        /// Edited values leave the item here and go straight into the tag.
        /// </summary>
        void IAlphaNumericGUI.FireOnValueChange(object value)
        {
            this.tag.Value = value;
        }

        IDataItemProxy IAlphaNumericGUI.DataItem
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// The same runtime type that picks the display format and the limits.
        /// </summary>
        System.Type IAlphaNumericGUI.GetTypeOfValueSource()
        {
            return this.ValueType;
        }

        #endregion

        #region IHibernation Members

        /// <summary>
        /// Copies the current tag value first, so changes made while deactivated are shown, then
        /// starts following the tag. Each call adds one handler, so calls need to alternate with
        /// OnDeactivated.
        /// </summary>
        public void OnActivated()
        {
            this.logic.Value = this.tag.Value;
            this.tag.ValueChange += this.OnTagValueChanged;
        }

        /// <summary>
        /// Stops following the tag; Text keeps its last value.
        /// </summary>
        public void OnDeactivated()
        {
            this.tag.ValueChange -= this.OnTagValueChanged;
        }
        #endregion

    }
}
