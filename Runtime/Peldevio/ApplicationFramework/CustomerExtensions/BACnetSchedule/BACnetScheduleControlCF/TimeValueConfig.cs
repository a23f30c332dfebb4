/*
 * A dialog for editing one entry of a BACnet schedule: a time of day from an up-down picker and a
 * value typed as text, converted to the BACnet type chosen in a combo box. The constructor binds
 * the combo box to the shared list of supported types and selects the starting type. From then on,
 * every type change and the Ok button run Ok(), which parses the text with parseString, writes the
 * result into the GenericBacnetValue held in _di and shows it formatted again. The auto flag keeps
 * that conversion off until construction is done. DialogForm, the base class, centres a form over
 * a given control before showing it.
 */
using System;
using System.Collections.Generic;
using System.IO.BACnet;
using System.Windows.Forms;
using System.Drawing;

namespace Peldevio.ApplicationFramework.CustomerExtensions.BACnetSchedule.BACnetScheduleControlCF
{
    public partial class TimeValueConfig : DialogForm
    {
        #region Variables

        #region _di

        /// <summary>
        /// The value being edited. It is set through the Value property, which also refreshes the
        /// text box, and Ok() changes it in place.
        /// </summary>
        GenericBacnetValue _di;

        #endregion _di
        public TimeValue MyTimeValue;
        #region _kb

        private KeyboardHelper _kb;

        #endregion _kb
        #region _txtHelper

        private TextBoxKeyBoardHelper _txtHelper;

        #endregion _txtHelper
        /// <summary>
        /// The type chosen at construction and assigned only there. Show(time, v) uses it again to
        /// reselect the combo box, so the type offered is the constructor's tag, not one taken from
        /// v.
        /// </summary>
        private DataTypeItem items;
        /// <summary>
        /// Stays false until the constructor has finished binding and selecting, so the
        /// SelectedIndexChanged events raised by that setup do not call Ok().
        /// </summary>
        private bool auto;
        /// <summary>
        /// Wraps a tag so the combo box can show it through Name. The getter and GetTypeByName map
        /// the six supported tags both ways.
        /// </summary>
        private class DataTypeItem
        {
            public BacnetApplicationTags datatype;
            public DataTypeItem(BacnetApplicationTags tag)
            {
                datatype = tag;
            }
            public string Name
            {
                get
                {
                    switch (datatype)
                    {
                        case BacnetApplicationTags.BACNET_APPLICATION_TAG_NULL:
                            return "NULL";
                        case BacnetApplicationTags.BACNET_APPLICATION_TAG_BOOLEAN:
                            return "boolean";
                        case BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL:
                            return "real";
                        case BacnetApplicationTags.BACNET_APPLICATION_TAG_SIGNED_INT:
                            return "signed int";
                        case BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT:
                            return "unsigned int";
                        case BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED:
                            return "enumerated";
                        default:
                            return "invalid tag";
                    }
                }
                // Any unrecognised text, such as "invalid tag", maps back to the NULL tag.
                set { datatype = GetTypeByName(value); }
            }
            private BacnetApplicationTags GetTypeByName(string name)
            {
                switch (name)
                {
                    case "NULL":
                        return BacnetApplicationTags.BACNET_APPLICATION_TAG_NULL;
                    case "boolean":
                        return BacnetApplicationTags.BACNET_APPLICATION_TAG_BOOLEAN;
                    case "real":
                        return BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL;
                    case "signed int":
                        return BacnetApplicationTags.BACNET_APPLICATION_TAG_SIGNED_INT;
                    case "unsigned int":
                        return BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT;
                    case "enumerated":
                        return BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED;
                    default:
                        return BacnetApplicationTags.BACNET_APPLICATION_TAG_NULL;
                }
            }
        }
        private class DataTypeItemHelper
        {
            #region _datatypeitems

            /// <summary>
            /// This order fixes the combo box order, and getDataTypeIndex counts positions in it,
            /// so reordering changes which entry each tag selects.
            /// </summary>
            static public List<DataTypeItem> datatypeitems
                = new List<DataTypeItem>
                      {
                          new DataTypeItem (BacnetApplicationTags.BACNET_APPLICATION_TAG_NULL),
                          new DataTypeItem (BacnetApplicationTags.BACNET_APPLICATION_TAG_BOOLEAN),
                          new DataTypeItem (BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL),
                          new DataTypeItem (BacnetApplicationTags.BACNET_APPLICATION_TAG_SIGNED_INT),
                          new DataTypeItem (BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT),
                          new DataTypeItem (BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED)
                      };

            #endregion _datatypeitems
            /// <summary>
            /// Walks the list counting up from the NULL tag's numeric value and returns the count
            /// at the first entry whose tag matches. A tag not in the list gets the same result as
            /// the first entry. The result is used as a combo box index, so it equals the list
            /// position only while the NULL tag's value is zero.
            /// </summary>
            public static int getDataTypeIndex(DataTypeItem dataItem)
            {
                int type = (int) BacnetApplicationTags.BACNET_APPLICATION_TAG_NULL;
                foreach (DataTypeItem item in datatypeitems)
                {
                    if (dataItem.datatype == item.datatype)
                        return type;
                    type++;
                }
                return (int) BacnetApplicationTags.BACNET_APPLICATION_TAG_NULL;
            }
        }

        #endregion Variables
        #region Get & Set

        /// <summary>
        /// Uses the same mapping as DataTypeItem.Name, and any tag outside the six supported gives
        /// "invalid tag".
        /// </summary>
        public string tagToString(BacnetApplicationTags tag)
        {
            switch (tag)
            {
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_NULL:
                    return "NULL";
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_BOOLEAN:
                    return "boolean";
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL:
                    return "real";
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_SIGNED_INT:
                    return "signed int";
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT:
                    return "unsigned int";
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED:
                    return "enumerated";
                default:
                    return "invalid tag";
            }
        }

        #endregion
        #region TimeValueConfig

        /// <summary>
        /// The index is computed before the combo box gets its data source, and it is selected only
        /// after Value and Time are set. auto is switched on last, so binding and selecting do not
        /// reparse the text.
        /// </summary>
        public TimeValueConfig(BacnetApplicationTags tag, GenericBacnetValue v)
        {
            InitializeComponent();

            _kb = new KeyboardHelper(false);

            items = new DataTypeItem(tag);
            int index = DataTypeItemHelper.getDataTypeIndex(items);
            cbDataType.DataSource = DataTypeItemHelper.datatypeitems;
            cbDataType.DisplayMember = "Name";
            cbDataType.ValueMember = "Name";

            Value = v;
            // Starts with the current clock time; callers can replace it through Time or Show.
            Time = DateTime.Now;
            cbDataType.SelectedIndex = index;
            auto = true;
            // Created after the controls exist and given the same keyboard helper; the text box
            // focus and key handlers forward to it.
            _txtHelper = new TextBoxKeyBoardHelper(_kb, this);
        }

        #endregion TimeValueConfig
        /// <summary>
        /// Refreshes the fields so an existing dialog can be reused, then shows it modeless.
        /// Because auto is already true, a reselection that changes the index makes Ok() reparse
        /// v's text into the constructor's type.
        /// </summary>
        public void Show(DateTime time, GenericBacnetValue v)
        {
            Time = time;

            Value = v;
            int index = DataTypeItemHelper.getDataTypeIndex(items);
            cbDataType.SelectedIndex = index;
            Show();
        }
        public BacnetApplicationTags DataType { get; set; }
        /// <summary>
        /// Translates a string into a raw value of the given type.
        /// Unsupported types give a null value.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="tag"></param>
        /// <returns></returns>
        public BacnetValue parseString(string s, BacnetApplicationTags tag)
        {
            BacnetValue bv;
            switch (tag)
            {
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_SIGNED_INT:
                    {
                        int result = 0;
                        // Bad input never throws out of this branch: an empty or non-numeric
                        // string (FormatException) or one beyond the Int32 range
                        // (OverflowException) leaves 0.
                        try
                        {
                            result = System.Convert.ToInt32(s);
                        }
                        catch (FormatException)
                        {
                        }
                        catch (OverflowException)
                        {
                        }
                        bv = new BacnetValue(result);
                    }
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT:
                    {
                        uint result = 0;
                        // Falls back to 0 in the same way; a negative number such as "-1"
                        // overflows UInt32 and also gives 0.
                        try
                        {
                            result = System.Convert.ToUInt32(s);
                        }
                        catch (FormatException)
                        {
                        }
                        catch (OverflowException)
                        {
                        }
                        bv = new BacnetValue(result);
                    }
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_BOOLEAN:
                    {
                        bool result = false;
                        try
                        {
                            // Accepts "true" or "false" in any case, then falls back to a number
                            // where any non-zero value is true: "2" gives true, "0" gives false,
                            // and "abc" or "-1" leave false.
                            if (!bool.TryParse(s, out result))
                            {
                                result = System.Convert.ToBoolean(System.Convert.ToUInt32(s));
                            }
                        }
                        catch (FormatException)
                        {
                        }
                        catch (OverflowException)
                        {
                        }
                        bv = new BacnetValue(result);
                    }
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL:
                    {
                        float result = 0;
                        // Parsed as a double and narrowed to float, so "0.1" is stored as the
                        // nearest float. Only FormatException is caught here, which leaves 0 for
                        // text that is not a number.
                        try
                        {
                            result = (float)System.Convert.ToDouble(s);
                        }
                        catch (FormatException)
                        {
                        }
                        bv = new BacnetValue(result);
                    }
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED:
                    {
                        uint result = 0;
                        try
                        {
                            result = System.Convert.ToUInt32(s);
                        }
                        catch (FormatException)
                        {
                        }
                        catch (OverflowException)
                        {
                        }
                        // Parsed like an unsigned int, but the tag is passed explicitly so the
                        // value is built as enumerated.
                        bv = new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, result);
                    }
                    break;
                default:
                    // The NULL tag and any unlisted tag land here, so choosing NULL discards the
                    // typed text.
                    bv = new BacnetValue(null);
                    break;
            }
            return bv;
        }
        #region Value

        public GenericBacnetValue Value
        {
            get { return _di; }
            set
            {
                _di = value;

                // A null value shows the literal text "NULL"; otherwise the text is whatever
                // GenericBacnetValue.ToString gives.
                txtValue.Text = (_di == null) ? "NULL" : _di.ToString();
            }
        }

        #endregion Value
        /// <summary>
        /// Backed directly by the picker, which is in time format, so the date part of the value is
        /// carried along unchanged.
        /// </summary>
        public DateTime Time
        {
            get { return dtTimePicker.Value; }
            set { dtTimePicker.Value = value; }
        }
        public TimeValue TimeValue
        {
            // Built anew on each read from the current picker time and the edited value object.
            get { return new TimeValue(Time, Value); }
        }
        /// <summary>
        /// Ok() runs before the dialog closes, so the last typed text is converted even if the type
        /// was never changed.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            Ok();
            DialogResult = DialogResult.OK;
            Close();
        }
        /// <summary>
        /// Closes without parsing, but changes already made by earlier type switches remain in the
        /// value object.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
        private void txtValue_GotFocus(object sender, EventArgs e)
        {
            _txtHelper.TextBoxGotFocusHelper(sender, e);
        }
        private void txtValue_LostFocus(object sender, EventArgs e)
        {
            _txtHelper.TextBoxLostFocusHelper(sender, e);
        }
        /// <summary>
        /// Replaces the whole text with the received key string rather than appending it.
        /// </summary>
        private void Default_ReceivedKeypadKey(string strKey)
        {
            this.txtValue.Text = strKey;
        }
        private void txtValue_KeyDown(object sender, KeyEventArgs e)
        {
            _txtHelper.textBox_KeyDown(sender, e);
        }
        /// <summary>
        /// Converts the current text to the newly chosen type at once. Text that fits the old type
        /// but not the new one falls back to the new type's default.
        /// </summary>
        private void cbDataType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (auto)
            {
                Ok();
            }
        }
        /// <summary>
        /// Requires a selected item and a non-null Value, since both are dereferenced. The text box
        /// then shows the parsed result, so bad input visibly turns into the type's default.
        /// </summary>
        private void Ok()
        {
            DataTypeItem tagitem = (DataTypeItem)cbDataType.SelectedItem;
            BacnetValue v = parseString(txtValue.Text, tagitem.datatype);
            Value.Value = v;
            txtValue.Text = Value.ToString();
        }
        /// <summary>
        /// This and the next two picker handlers mark every key event as handled, so key presses on
        /// the picker are not passed on.
        /// </summary>
        private void dtTimePicker_KeyUp(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }
        private void dtTimePicker_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }
        private void dtTimePicker_KeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }
        /// <summary>
        /// Disposes the designer container only when called with disposing true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && null != components)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Places the controls and wires the focus, key, click and selection handlers used above;
        /// the picker is set to time format with up-down buttons.
        /// </summary>
        private void InitializeComponent()
        {
                    this.lbTime = new System.Windows.Forms.Label();
        this.lbValue = new System.Windows.Forms.Label();
        this.dtTimePicker = new System.Windows.Forms.DateTimePicker();
        this.txtValue = new System.Windows.Forms.TextBox();
        this.btnOk = new System.Windows.Forms.Button();
        this.btnCancel = new System.Windows.Forms.Button();
        this.cbDataType = new System.Windows.Forms.ComboBox();
        this.label1 = new System.Windows.Forms.Label();
        this.SuspendLayout();
        // 
        // lbTime
        // 
        this.lbTime.Location = new System.Drawing.Point(16, 67);
        this.lbTime.Name = "lbTime";
        this.lbTime.Size = new System.Drawing.Size(46, 32);
        this.lbTime.Text = "Time";
        // 
        // lbValue
        // 
        this.lbValue.Location = new System.Drawing.Point(16, 68);
        this.lbValue.Name = "lbValue";
        this.lbValue.Size = new System.Drawing.Size(46, 32);
        this.lbValue.Text = "Value";
        // 
        // dtTimePicker
        // 
        this.dtTimePicker.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
        this.dtTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Time;
        this.dtTimePicker.Location = new System.Drawing.Point(54, 45);
        this.dtTimePicker.Name = "dtTimePicker";
        this.dtTimePicker.ShowUpDown = true;
        this.dtTimePicker.Size = new System.Drawing.Size(47, 48);
        this.dtTimePicker.TabIndex = 3;
        this.dtTimePicker.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dtTimePicker_KeyUp);
        this.dtTimePicker.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.dtTimePicker_KeyPress);
        this.dtTimePicker.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dtTimePicker_KeyDown);
        // 
        // txtValue
        // 
        this.txtValue.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
        this.txtValue.Location = new System.Drawing.Point(54, 68);
        this.txtValue.Name = "tbValue";
        this.txtValue.Size = new System.Drawing.Size(47, 45);
        this.txtValue.TabIndex = 4;
        this.txtValue.GotFocus += new System.EventHandler(this.txtValue_GotFocus);
        this.txtValue.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtValue_KeyDown);
        this.txtValue.LostFocus += new System.EventHandler(this.txtValue_LostFocus);
        // 
        // btnOk
        // 
        this.btnOk.Location = new System.Drawing.Point(16, 52);
        this.btnOk.Name = "btnOk";
        this.btnOk.Size = new System.Drawing.Size(54, 20);
        this.btnOk.TabIndex = 65;
        this.btnOk.Text = "Ok";
        this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
        // 
        // btnCancel
        // 
        this.btnCancel.Location = new System.Drawing.Point(69, 52);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new System.Drawing.Size(54, 20);
        this.btnCancel.TabIndex = 55;
        this.btnCancel.Text = "Cancel";
        this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
        // 
        // cbDataType
        // 
        this.cbDataType.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
        this.cbDataType.Location = new System.Drawing.Point(70, 71);
        this.cbDataType.Name = "cbDataType";
        this.cbDataType.Size = new System.Drawing.Size(44, 45);
        this.cbDataType.TabIndex = 9;
        this.cbDataType.SelectedIndexChanged += new System.EventHandler(this.cbDataType_SelectedIndexChanged);
        // 
        // label1
        // 
        this.label1.Location = new System.Drawing.Point(16, 71);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(51, 32);
        this.label1.Text = "Type";
        // 
        // TimeValueConfig
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.AutoScroll = true;
        this.ClientSize = new System.Drawing.Size(136, 140);
        this.Controls.Add(this.label1);
        this.Controls.Add(this.cbDataType);
        this.Controls.Add(this.btnCancel);
        this.Controls.Add(this.btnOk);
        this.Controls.Add(this.txtValue);
        this.Controls.Add(this.dtTimePicker);
        this.Controls.Add(this.lbValue);
        this.Controls.Add(this.lbTime);
        this.Name = "TimeValueConfig";
        this.Text = "TimeValueConfig";
        this.ResumeLayout(false);
 
        }
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lbTime;
        private System.Windows.Forms.Label lbValue;
        private System.Windows.Forms.DateTimePicker dtTimePicker;
        private System.Windows.Forms.TextBox txtValue;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ComboBox cbDataType;
        private System.Windows.Forms.Label label1;

    }
    /// <summary>
    /// Base for dialogs that open centred over a given control.
    /// </summary>
    public class DialogForm : Form
    {
        #region Constructors

        public DialogForm()
        {
        }

        #endregion Constructors
        /// <summary>
        /// Positions the form first, then shows it modally and returns the result set by the
        /// buttons, such as OK or Cancel.
        /// </summary>
        public DialogResult ShowDialog(Control parent)
        {
            SetOwner(parent);
            return (base.ShowDialog());
        }
        public void Show(Control parent)
        {
            SetOwner(parent);
            base.Show();
        }
        /// <summary>
        /// Only sets Location and does not assign the Owner property. It centres this form on the
        /// parent's screen rectangle, for example a parent at (100, 50) sized 200 by 100 with this
        /// form at 136 by 140 gives x = 100 + 100 - 68 = 132 and y = 50 + 50 - 70 = 30. It needs a
        /// non-null parent and uses this form's current size.
        /// </summary>
        private void SetOwner(Control parent)
        {
            Point p = parent.PointToScreen(Point.Empty);
            int x = p.X + parent.Width / 2;
            int w = this.Width / 2;
            x -= w;
            int y = p.Y + parent.Height / 2;
            int h = this.Height / 2;
            y -= h;
            this.Location = new Point(x, y);
        }
    }
}
