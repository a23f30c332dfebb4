/*
 * A WinForms dialog edits one time/value entry of a BACnet schedule exception, together with
 * either a single date or a date range. The constructor binds the type combo to a fixed list of
 * six application tags, shows the given value in the text box, and only then sets initialized so
 * that later combo changes reparse the text. On a type change or Ok, ApplyValue parses the text
 * under the selected tag through parseString and writes the result into the held
 * GenericBacnetValue. Date pickers and radio buttons keep Date, StartDate, EndDate and the enabled
 * pickers in step, and TimeValue, isDate and isDateRange expose the results.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.BACnet;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.CustomerExtensions.BACnetSchedule.BACnetScheduleControlCF
{
	public class ExceptionTimeValueConfig : DialogForm
	{
		/// <summary>
		/// The order of Items is the order of the combo entries, so an index from IndexOf can be
		/// used directly as cbDataType.SelectedIndex; for example, REAL gives 2.
		/// </summary>
		private class DataTypeList
		{
			public static List<DataTypeItem> Items = new List<DataTypeItem>
			{
				new DataTypeItem(BacnetApplicationTags.BACNET_APPLICATION_TAG_NULL),
				new DataTypeItem(BacnetApplicationTags.BACNET_APPLICATION_TAG_BOOLEAN),
				new DataTypeItem(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL),
				new DataTypeItem(BacnetApplicationTags.BACNET_APPLICATION_TAG_SIGNED_INT),
				new DataTypeItem(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT),
				new DataTypeItem(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED)
			};

			/// <summary>
			/// Matches on Tag only, so a fresh DataTypeItem finds its entry. If no tag matches, the
			/// result is 0, the NULL entry.
			/// </summary>
			public static int IndexOf(DataTypeItem item)
			{
				int index = 0;
				foreach (DataTypeItem current in Items)
				{
					if (item.Tag == current.Tag)
					{
						return index;
					}
					index++;
				}
				return 0;
			}
		}

		/// <summary>
		/// Wraps one tag so the combo can bind to its Name through DisplayMember and ValueMember.
		/// </summary>
		private class DataTypeItem
		{
			public BacnetApplicationTags Tag;

			/// <summary>
			/// Gives a label for each of the six listed tags, and "invalid tag" for any other tag.
			/// </summary>
			public string Name
			{
				get
				{
					switch (Tag)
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
				set
				{
					Tag = TagFromString(value);
				}
			}

			public DataTypeItem(BacnetApplicationTags tag)
			{
				Tag = tag;
			}

			/// <summary>
			/// Unknown strings fall back to the NULL tag, so setting Name to "invalid tag" gives
			/// NULL, not the tag it came from.
			/// </summary>
			private BacnetApplicationTags TagFromString(string s)
			{
				switch (s)
				{
					case "NULL":
						return BacnetApplicationTags.BACNET_APPLICATION_TAG_NULL;
					case "boolean":
						return BacnetApplicationTags.BACNET_APPLICATION_TAG_BOOLEAN;
					case "signed int":
						return BacnetApplicationTags.BACNET_APPLICATION_TAG_SIGNED_INT;
					case "unsigned int":
						return BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT;
					case "real":
						return BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL;
					case "enumerated":
						return BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED;
					default:
						return BacnetApplicationTags.BACNET_APPLICATION_TAG_NULL;
				}
			}
		}

		/// <summary>
		/// ApplyValue overwrites this object's Value with each parse, so edits go into the object
		/// passed to the constructor or to Show.
		/// </summary>
		private GenericBacnetValue genericValue = null;

		public TimeValue MyTimeValue = null;

		private KeyboardHelper keyboardHelper;

		private TextBoxKeyBoardHelper textBoxKeyBoardHelper = null;

		private DateTime date;

		private DateTime startDate;

		private DateTime endDate;

		/// <summary>
		/// Keeps the constructor's tag; Show reselects the combo from it each time, so the combo
		/// returns to that tag on every Show.
		/// </summary>
		private DataTypeItem dataTypeItem;

		/// <summary>
		/// Stays false while the constructor sets SelectedIndex, so binding and the first selection
		/// do not run ApplyValue.
		/// </summary>
		private bool initialized;

		private BacnetApplicationTags dataType;

		private IContainer components = null;

		private ComboBox cbDataType = null;

		private DateTimePicker dtTimePicker = null;

		private TextBox tbValue = null;

		private Label label1 = null;

		private Button btnCancel = null;

		private DateTimePicker dtpPickerEnd = null;

		private Label lbTime = null;

		private DateTimePicker dtpStart = null;

		private Label lbValue = null;

		private DateTimePicker dtpDate = null;

		private Button btnOk = null;

		private RadioButton rbDate;

		private RadioButton rbDateRange;

		private Panel panel1 = null;

		private KeyboardHelper Keyboard
		{
			get
			{
				return keyboardHelper;
			}
			set
			{
				keyboardHelper = value;
			}
		}

		private TextBoxKeyBoardHelper TextBoxKeyboard
		{
			get
			{
				return textBoxKeyBoardHelper;
			}
			set
			{
				textBoxKeyBoardHelper = value;
			}
		}

		public DateTime Date
		{
			get
			{
				return date;
			}
			set
			{
				date = value;
			}
		}

		public DateTime StartDate
		{
			get
			{
				return startDate;
			}
			set
			{
				startDate = value;
			}
		}

		public DateTime EndDate
		{
			get
			{
				return endDate;
			}
			set
			{
				endDate = value;
			}
		}

		public BacnetApplicationTags DataType
		{
			get
			{
				return dataType;
			}
			set
			{
				dataType = value;
			}
		}

		/// <summary>
		/// Touches tbValue, so it needs InitializeComponent to have run. A null value shows the
		/// text "NULL".
		/// </summary>
		public GenericBacnetValue Value
		{
			get
			{
				return genericValue;
			}
			set
			{
				genericValue = value;
				if (genericValue != null)
				{
					tbValue.Text = genericValue.ToString();
				}
				else
				{
					tbValue.Text = "NULL";
				}
			}
		}

		/// <summary>
		/// No backing field: the time lives only in dtTimePicker.
		/// </summary>
		public DateTime Time
		{
			get
			{
				return dtTimePicker.Value;
			}
			set
			{
				dtTimePicker.Value = value;
			}
		}

		/// <summary>
		/// Builds a new TimeValue on each read from the current picker time and Value.
		/// </summary>
		public TimeValue TimeValue => new TimeValue(Time, Value);

		public bool isDate
		{
			get
			{
				return rbDate.Checked;
			}
		}

		public bool isDateRange
		{
			get
			{
				return rbDateRange.Checked;
			}
		}

		/// <summary>
		/// InitializeComponent comes first because every later step touches controls. The index is
		/// found before the list is bound, and SelectedIndex is set before initialized becomes
		/// true, so the starting text is not reparsed. All three dates start at now. The keyboard
		/// helper is created last, with the finished form.
		/// </summary>
		public ExceptionTimeValueConfig(BacnetApplicationTags tag, GenericBacnetValue v)
		{
			InitializeComponent();
			Keyboard = new KeyboardHelper(false);
			dataTypeItem = new DataTypeItem(tag);
			int selectedIndex = DataTypeList.IndexOf(dataTypeItem);
			cbDataType.DataSource = DataTypeList.Items;
			cbDataType.DisplayMember = "Name";
			cbDataType.ValueMember = "Name";
			Value = v;
			cbDataType.SelectedIndex = selectedIndex;
			initialized = true;
			StartDate = System.DateTime.Now;
			EndDate = System.DateTime.Now;
			Date = System.DateTime.Now;
			dtpStart.Value = this.StartDate;
			dtpPickerEnd.Value = this.EndDate;
			dtpDate.Value = this.Date;
			this.TextBoxKeyboard = new TextBoxKeyBoardHelper(this.Keyboard, this);
		}

		/// <summary>
		/// Uses the same labels as DataTypeItem.Name, so text from either matches TagFromString.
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

		/// <summary>
		/// initialized is already true here, so if the reselected index differs from the current
		/// one, ApplyValue reparses the new text under the restored tag before the form is shown.
		/// </summary>
		public void Show(DateTime time, GenericBacnetValue v)
		{
			Time = time;
			Value = v;
			cbDataType.SelectedIndex = DataTypeList.IndexOf(dataTypeItem);
			Show();
		}

		public BacnetValue parseString(string s, BacnetApplicationTags tag)
		{
			BacnetValue result;
			switch (tag)
			{
				case BacnetApplicationTags.BACNET_APPLICATION_TAG_SIGNED_INT:
				{
					int signedValue = 0;
					try
					{
						signedValue = Convert.ToInt32(s);
					}
					catch (FormatException)
					{
					}
					catch (OverflowException)
					{
					}
					result = new BacnetValue(signedValue);
					break;
				}
				case BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT:
				{
					uint unsignedValue = 0;
					try
					{
						unsignedValue = Convert.ToUInt32(s);
					}
					catch (FormatException)
					{
					}
					catch (OverflowException)
					{
					}
					result = new BacnetValue(unsignedValue);
					break;
				}
				case BacnetApplicationTags.BACNET_APPLICATION_TAG_BOOLEAN:
				{
					bool boolValue = false;
					try
					{
						// Booleans are entered as words or numbers. "true" and "false" give that
						// value, "0" gives false and any other uint gives true, for example "2"
						// gives true.
						if (!bool.TryParse(s, out boolValue))
						{
							// "-1" makes Convert.ToUInt32 throw OverflowException, so it gives
							// false, and a word such as "yes" gives false through FormatException.
							boolValue = Convert.ToBoolean(Convert.ToUInt32(s));
						}
					}
					catch (FormatException)
					{
					}
					catch (OverflowException)
					{
					}
					result = new BacnetValue(boolValue);
					break;
				}
				case BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL:
				{
					float realValue = 0f;
					try
					{
						realValue = (float)Convert.ToDouble(s);
					}
					catch (FormatException)
					{
					}
					catch (OverflowException)
					{
					}
					result = new BacnetValue(realValue);
					break;
				}
				case BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED:
				{
					uint enumValue = 0;
					try
					{
						enumValue = Convert.ToUInt32(s);
					}
					catch (FormatException)
					{
					}
					catch (OverflowException)
					{
					}
					// The tag is set explicitly because the unsigned int case builds its value
					// from the same uint type.
					result = new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, enumValue);
					break;
				}
				default:
					result = new BacnetValue(null);
					break;
			}
			return result;
		}

		/// <summary>
		/// Sets the radios and enables the pickers directly, besides the CheckedChanged handlers.
		/// Setting dtpDate.Value also raises dtpDate_ValueChanged, which writes Date again.
		/// </summary>
		public void SetAsDate(DateTime date)
		{
			rbDate.Checked = true;
			rbDateRange.Checked = false;
			dtpDate.Enabled = true;
			dtpStart.Enabled = false;
			dtpPickerEnd.Enabled = false;
			Date = date;
			dtpDate.Value = date;
		}

		/// <summary>
		/// Mirrors SetAsDate for a range. Start and end are stored as given, with no check that
		/// start is before end.
		/// </summary>
		public void SetAsDateRange(DateTime start, DateTime end)
		{
			rbDate.Checked = false;
			rbDateRange.Checked = true;
			dtpDate.Enabled = false;
			dtpStart.Enabled = true;
			dtpPickerEnd.Enabled = true;
			StartDate = start;
			EndDate = end;
			dtpStart.Value = start;
			dtpPickerEnd.Value = end;
		}

		/// <summary>
		/// Applies the typed text before closing so it reaches Value. Cancel skips this, but any
		/// earlier type change has already written into Value.
		/// </summary>
		private void btnOk_Click(object sender, EventArgs e)
		{
			ApplyValue();
			DialogResult = DialogResult.OK;
			Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void tbValue_GotFocus(object sender, EventArgs e)
		{
			TextBoxKeyboard.TextBoxGotFocusHelper(sender, e);
		}

		private void tbValue_LostFocus(object sender, EventArgs e)
		{
			TextBoxKeyboard.TextBoxLostFocusHelper(sender, e);
		}

		private void tbValue_textChanged(string s)
		{
			tbValue.Text = s;
		}

		private void tbValue_KeyDown(object sender, KeyEventArgs e)
		{
			TextBoxKeyboard.textBox_KeyDown(sender, e);
		}

		private void cbDataType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (initialized)
			{
				ApplyValue();
			}
		}

		/// <summary>
		/// Reads the bound DataTypeItem from the combo, parses the text under its tag, stores the
		/// result in the existing GenericBacnetValue and shows it again. Text that failed to parse
		/// is replaced by the fallback value's text.
		/// </summary>
		private void ApplyValue()
		{
			DataTypeItem dataItem = (DataTypeItem)cbDataType.SelectedItem;
			BacnetValue b = parseString(tbValue.Text, dataItem.Tag);
			Value.Value = b;
			tbValue.Text = Value.ToString();
		}

		/// <summary>
		/// The three ValueChanged handlers keep the date fields equal to what the pickers show.
		/// </summary>
		private void dtpPickerEnd_ValueChanged(object sender, EventArgs e)
		{
			EndDate = dtpPickerEnd.Value;
		}

		private void dtpStart_ValueChanged(object sender, EventArgs e)
		{
			StartDate = dtpStart.Value;
		}

		private void dtpDate_ValueChanged(object sender, EventArgs e)
		{
			Date = dtpDate.Value;
		}

		/// <summary>
		/// Only the newly checked button acts; the uncheck event of the other button does nothing,
		/// so each switch updates the pickers once.
		/// </summary>
		private void rbDate_CheckedChanged(object sender, EventArgs e)
		{
			if (rbDate.Checked)
			{
				dtpDate.Enabled = true;
				dtpStart.Enabled = false;
				dtpPickerEnd.Enabled = false;
			}
		}

		private void rbDateRange_CheckedChanged(object sender, EventArgs e)
		{
			if (rbDateRange.Checked)
			{
				dtpDate.Enabled = false;
				dtpStart.Enabled = true;
				dtpPickerEnd.Enabled = true;
			}
		}

		/// <summary>
		/// Disposes the designer container before the base form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the controls and wires their handlers; layout is suspended until every control
		/// has been added.
		/// </summary>
		private void InitializeComponent()
		{
			panel1 = new System.Windows.Forms.Panel();
			cbDataType = new System.Windows.Forms.ComboBox();
			dtTimePicker = new System.Windows.Forms.DateTimePicker();
			tbValue = new System.Windows.Forms.TextBox();
			label1 = new System.Windows.Forms.Label();
			btnCancel = new System.Windows.Forms.Button();
			rbDateRange = new System.Windows.Forms.RadioButton();
			dtpPickerEnd = new System.Windows.Forms.DateTimePicker();
			lbTime = new System.Windows.Forms.Label();
			rbDate = new System.Windows.Forms.RadioButton();
			dtpStart = new System.Windows.Forms.DateTimePicker();
			lbValue = new System.Windows.Forms.Label();
			dtpDate = new System.Windows.Forms.DateTimePicker();
			btnOk = new System.Windows.Forms.Button();
			panel1.SuspendLayout();
			SuspendLayout();
			panel1.Controls.Add(rbDate);
			panel1.Controls.Add(rbDateRange);
			panel1.Location = new System.Drawing.Point(3, 3);
			panel1.Name = "panel1";
			panel1.Size = new System.Drawing.Size(40, 41);
			cbDataType.Font = new System.Drawing.Font("Tahoma", 9f, System.Drawing.FontStyle.Regular);
			cbDataType.Location = new System.Drawing.Point(42, 43);
			cbDataType.Name = "cbDataType";
			cbDataType.Size = new System.Drawing.Size(44, 45);
			cbDataType.TabIndex = 9;
			cbDataType.SelectedIndexChanged += new System.EventHandler(cbDataType_SelectedIndexChanged);
			dtTimePicker.Font = new System.Drawing.Font("Tahoma", 9f, System.Drawing.FontStyle.Regular);
			dtTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Time;
			dtTimePicker.Location = new System.Drawing.Point(46, 33);
			dtTimePicker.Name = "dtTimePicker";
			dtTimePicker.ShowUpDown = true;
			dtTimePicker.Size = new System.Drawing.Size(47, 48);
			dtTimePicker.TabIndex = 3;
			tbValue.Font = new System.Drawing.Font("Tahoma", 9f, System.Drawing.FontStyle.Regular);
			tbValue.Location = new System.Drawing.Point(46, 49);
			tbValue.Name = "tbValue";
			tbValue.Size = new System.Drawing.Size(47, 45);
			tbValue.TabIndex = 4;
			tbValue.GotFocus += new System.EventHandler(tbValue_GotFocus);
			tbValue.KeyDown += new System.Windows.Forms.KeyEventHandler(tbValue_KeyDown);
			tbValue.LostFocus += new System.EventHandler(tbValue_LostFocus);
			label1.Location = new System.Drawing.Point(50, 43);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(51, 32);
			label1.Text = "Type";
			btnCancel.Location = new System.Drawing.Point(52, 53);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new System.Drawing.Size(54, 20);
			btnCancel.TabIndex = 55;
			btnCancel.Text = "Cancel";
			btnCancel.Click += new System.EventHandler(btnCancel_Click);
			rbDateRange.Location = new System.Drawing.Point(9, 56);
			rbDateRange.Name = "rbDateRange";
			rbDateRange.Size = new System.Drawing.Size(46, 32);
			rbDateRange.TabIndex = 0;
			rbDateRange.Text = "DateRange";
			rbDateRange.CheckedChanged += new System.EventHandler(rbDateRange_CheckedChanged);
			dtpPickerEnd.Font = new System.Drawing.Font("Tahoma", 9f, System.Drawing.FontStyle.Regular);
			dtpPickerEnd.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			dtpPickerEnd.Location = new System.Drawing.Point(57, 58);
			dtpPickerEnd.Name = "dtpPickerEnd";
			dtpPickerEnd.Size = new System.Drawing.Size(59, 48);
			dtpPickerEnd.TabIndex = 60;
			dtpPickerEnd.ValueChanged += new System.EventHandler(dtpPickerEnd_ValueChanged);
			lbTime.Location = new System.Drawing.Point(50, 61);
			lbTime.Name = "lbTime";
			lbTime.Size = new System.Drawing.Size(46, 32);
			lbTime.Text = "Time";
			rbDate.Location = new System.Drawing.Point(62, 56);
			rbDate.Name = "rbDate";
			rbDate.Size = new System.Drawing.Size(46, 32);
			rbDate.TabIndex = 1;
			rbDate.Text = "Date";
			rbDate.CheckedChanged += new System.EventHandler(rbDate_CheckedChanged);
			dtpStart.Font = new System.Drawing.Font("Tahoma", 9f, System.Drawing.FontStyle.Regular);
			dtpStart.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			dtpStart.Location = new System.Drawing.Point(0, 58);
			dtpStart.Name = "dtpStart";
			dtpStart.Size = new System.Drawing.Size(59, 48);
			dtpStart.TabIndex = 18;
			dtpStart.ValueChanged += new System.EventHandler(dtpStart_ValueChanged);
			lbValue.Location = new System.Drawing.Point(50, 49);
			lbValue.Name = "lbValue";
			lbValue.Size = new System.Drawing.Size(46, 32);
			lbValue.Text = "Value";
			dtpDate.Font = new System.Drawing.Font("Tahoma", 9f, System.Drawing.FontStyle.Regular);
			dtpDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			dtpDate.Location = new System.Drawing.Point(2, 63);
			dtpDate.Name = "dtpDate";
			dtpDate.Size = new System.Drawing.Size(59, 48);
			dtpDate.TabIndex = 22;
			dtpDate.ValueChanged += new System.EventHandler(dtpDate_ValueChanged);
			btnOk.Location = new System.Drawing.Point(50, 53);
			btnOk.Name = "btnOk";
			btnOk.Size = new System.Drawing.Size(54, 20);
			btnOk.TabIndex = 64;
			btnOk.Text = "Ok";
			btnOk.Click += new System.EventHandler(btnOk_Click);
			AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			AutoScroll = true;
			base.ClientSize = new System.Drawing.Size(200, 200);
			base.Controls.Add(dtpDate);
			base.Controls.Add(panel1);
			base.Controls.Add(dtpPickerEnd);
			base.Controls.Add(dtpStart);
			base.Controls.Add(label1);
			base.Controls.Add(cbDataType);
			base.Controls.Add(btnCancel);
			base.Controls.Add(btnOk);
			base.Controls.Add(tbValue);
			base.Controls.Add(dtTimePicker);
			base.Controls.Add(lbValue);
			base.Controls.Add(lbTime);
			base.Name = "ExceptionTimeValueConfig";
			Text = "TimeValueConfig";
			panel1.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
