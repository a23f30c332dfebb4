/*
 * A touch-scrollable list built on AdvancedList that shows one text column per row and, in checked
 * mode, a check-box cell on the left whose bound boolean field flips when clicked.
 * generateTemplates builds three row templates together: normal, selected and alternate. Later
 * setters for height, font and member names write the same value into the matching cell of all
 * three templates. The interface properties forward to the protected virtual properties or to
 * base-class members. Check toggles go through SwitchCheck, which flips the row's field and raises
 * CheckStateChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Controls.Extensions;
using Resco.Controls.AdvancedList;
using Core.Api.DI.PlatformFactory;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Controls.TouchListBox
{
	[PlatformFactory(typeof(TouchListBoxControl), typeof(ITouchListBox))]
	[PlatformFactoryDesignTimeUsage]
	[PlatformFactorySimulationUsage]
	public class TouchListBoxControl : AdvancedList, ITouchListBox, IRescoListControl, IRescoSelectionControl, IRescoControl, IThirdPartyControl
	{
		#region declare

		/// <summary>
		/// The three templates are added in this order by generateTemplates, which is why
		/// TemplateIndex, SelectedTemplateIndex and AlternateTemplateIndex are 0, 1 and 2.
		/// </summary>
		private RowTemplate _row;
		private RowTemplate _alternateRow;
		private RowTemplate _selectedRow;

		private TextCell _textCell;
		private TextCell _altTextCell;
		private TextCell _selectedTextCell;

		private string _dataMemberName;
		private string _checkCellDataMemberName;

		/// <summary>
		/// These are typed as ICheckBoxCell but are cast to ImageCell when cloned and added to
		/// templates, so the factory-created object must also be an ImageCell.
		/// </summary>
		private ICheckBoxCell _imageCell;
		private ICheckBoxCell _altImageCell;
		private ICheckBoxCell _selectedImageCell;

		private bool _isCheckedListBox;

		/// <summary>
		/// Inset applied on every side of the square check cell.
		/// </summary>
		private readonly int _imageMargin;
		private readonly int _defaultItemHeight;
		private int _itemHeight;

		#region IRescoListControl
		/// <summary>
		/// Brushes are stored so that generateTemplates can reapply them when it rebuilds the
		/// templates.
		/// </summary>
		BrushCF _alternateBackground;
		System.Drawing.Color _alternateForeground;
		#endregion

		#region IRescoSelectionControl
		BrushCF _selectedBackground;
		Color _selectedForeground;
		#endregion

		#region IRescoControl
		BrushCF _background;
		#endregion

		private event System.EventHandler _checkStateChanged;
		/// <summary>
		/// Read only inside generateTemplates, so a change takes effect at the next template
		/// rebuild.
		/// </summary>
		private bool _isKeyPanel=false;

		#endregion

		public TouchListBoxControl()
		{			
			//setup the image margin for each check cell
			_imageMargin = 1;
			// Starting height for every template, used until ItemHeight is set.
			_defaultItemHeight = 50;
			_dataMemberName = "Text";
			_checkCellDataMemberName="";


			//setup the basic AdvanceList attribute
			Border = true;
			KeyNavigation = true;
			BorderStyle = BorderStyle.Fixed3D;
			TouchScrolling = true;
			// _itemHeight must be set before generateTemplates, because the templates read their
			// sizes from ItemHeight.
			_itemHeight = _defaultItemHeight;
			// Builds the plain, non-checked layout. Every setter below that touches _textCell,
			// _row or the check cells depends on this having run.
			generateTemplates(false);
			CellClick += OnCellClick;
			ScrollbarWidth = 20;
		}

		#region Implement from IRescoControl/IRescoListControl
		private void SetGradientColor(RowTemplate recipe, BrushCF background)
		{
			// A null brush leaves the template's existing gradient unchanged.
			if (background != null)
			{
				Resco.Controls.AdvancedList.GradientColor aBackgraourndColor;
				background.DoGradient(out aBackgraourndColor);
                recipe.GradientBackColor = aBackgraourndColor;
			}
		}
        #endregion

        /// <summary>
        /// Each call discards all templates and creates new row templates and cells. Values written
        /// straight into the old cells, such as TextFont, are not copied over, while height,
        /// colours, brushes and member names are read again from the fields.
        /// </summary>
        private void generateTemplates(bool isCheckCellEnabled)
        {
            Templates.Clear();

            #region setup the RowTemplate of main,selected, and alterante rows

            _row = new RowTemplate();
            _row.ForeColor = this.ForeColor;
            _row.Height = ItemHeight;
            SetGradientColor(_row, _background);

            _selectedRow = new RowTemplate();
            _selectedRow.Height = ItemHeight;
            _selectedRow.ForeColor = _selectedForeground;
            SetGradientColor(_selectedRow, _selectedBackground); 

            _alternateRow = new RowTemplate();
            _alternateRow.Height = ItemHeight;
            _alternateRow.ForeColor = _alternateForeground;
            SetGradientColor(_alternateRow, _alternateBackground); 

            #endregion

            // Resolves the check cell through the platform factory service rather than
            // constructing it directly.
            _imageCell = ServiceContainerCF.GetService<IPlatformFactoryService>().Create<ICheckBoxCell>();
            _imageCell.CheckCellDataMemberName = CheckCellDataMemberName;
            // OnCellClick recognises the check cell by this name prefix, so renaming it stops
            // clicks from toggling.
            _imageCell.Name = "checkbox";

            //the image of selected state
            _selectedImageCell = (_imageCell as ImageCell).Clone() as ICheckBoxCell;
            _altImageCell = (_imageCell as ImageCell).Clone() as ICheckBoxCell;
            changeImageCellSize(ItemHeight);

            _textCell = new Resco.Controls.AdvancedList.TextCell();
            _textCell.CellSource.ColumnName = DataMemberName;
            _textCell.Alignment = Resco.Controls.AdvancedList.Alignment.Left;

            if (isCheckCellEnabled == true)
            {
                //the ImageCell is placed on the left
                _textCell.Bounds = new Rectangle(ItemHeight, 0, -1, ItemHeight);
                //By default, it's unable to select any row. If KeyPanel is true then we can select one row.
                SelectionMode = IsKeyPanel ? Resco.Controls.AdvancedList.SelectionMode.SingleRow : Resco.Controls.AdvancedList.SelectionMode.None;
                _row.CellTemplates.Add(_imageCell as ImageCell);
                _selectedRow.CellTemplates.Add(_selectedImageCell as ImageCell);
                _alternateRow.CellTemplates.Add(_altImageCell as ImageCell);
            }
            else
            {
                _textCell.Bounds = new Rectangle(0, 0, -1, ItemHeight);
                SelectionMode = Resco.Controls.AdvancedList.SelectionMode.SingleRow;
            }

            // Cloned after the bounds and column name are set, so the copies start with the same
            // layout and source column.
            _altTextCell = _textCell.Clone() as TextCell;
            _selectedTextCell = _textCell.Clone() as TextCell;

            _row.CellTemplates.Add(_textCell);
            _selectedRow.CellTemplates.Add(_selectedTextCell);
            _alternateRow.CellTemplates.Add(_altTextCell);

            Templates.Add(_row);
            Templates.Add(_selectedRow);
            Templates.Add(_alternateRow);

            // These indexes must match the order of the Templates.Add calls above.
            TemplateIndex = 0;
            SelectedTemplateIndex = 1;
            AlternateTemplateIndex = 2;
        }

        private void changeImageCellSize(int size)
        {
            // The square is inset by the margin on each side. For example, size 50 with margin 1
            // gives bounds (1, 1, 48, 48).
            System.Drawing.Rectangle newSize = new Rectangle(this._imageMargin, this._imageMargin,
                size - 2 * this._imageMargin, size - 2 * this._imageMargin);
            this._imageCell.Bounds = newSize;
            this._altImageCell.Bounds = this._imageCell.Bounds;
            this._selectedImageCell.Bounds = this._imageCell.Bounds;
        }

        private void changeTextSize(int size)
        {
            System.Drawing.Rectangle newSize;
            // In checked mode, the text is offset by the row height to leave room for the check
            // cell. For example, size 60 puts the text at x = 60.
            if (this.IsCheckedListBox)
            {
                newSize = new Rectangle(size, 0, -1, size);
            }
            else
            {
                newSize = new Rectangle(0, 0, -1, size);
            }
            this._textCell.Bounds = newSize;
            this._altTextCell.Bounds = newSize;
            this._selectedTextCell.Bounds = newSize;
        }

        protected virtual string DataMemberName
        {
            get
            {
                return _dataMemberName;
            }
            set
            {
                _dataMemberName = value; 
                // All three text cells must be updated so that normal, selected and alternate rows
                // read the same column.
                _textCell.CellSource.ColumnName = value;
                _altTextCell.CellSource.ColumnName = value;
                _selectedTextCell.CellSource.ColumnName = value;
            }
        }

        /// <summary>
        /// All three check cells get the new name here. The next template rebuild copies it into
        /// all three as well.
        /// </summary>
        protected virtual string CheckCellDataMemberName
        {
            get
            {
                return _checkCellDataMemberName;
            }
            set
            {
                _checkCellDataMemberName = value;
                _imageCell.CheckCellDataMemberName = value;
                _altImageCell.CheckCellDataMemberName = value;
                _selectedImageCell.CheckCellDataMemberName = value;
            }
        }

        /// <summary>
        /// Handle the cell's click event.
        /// Switch the check state when cell has been clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnCellClick(object sender, CellEventArgs args)
        {
            // In a plain list, clicks are left entirely to the base control, and ActiveRowIndex is
            // not changed here.
            if (!this.IsCheckedListBox)
            {
                return;
            }
            // Only a click on the check cell flips the value. Clicks on other cells in the row
            // just move the active row.
            if(args.Cell.Name.StartsWith("checkbox"))
            {
                SwitchCheck(args.DataRow, CheckCellDataMemberName);
            }
            
            //Set the active row to what user visited
            ActiveRowIndex = args.RowIndex;
        }

        protected virtual bool IsCheckedListBox
        {
            get
            {
                return _isCheckedListBox;
            }
            set
            {
                // Setting this rebuilds every template, with or without the check cell, and resets
                // SelectionMode.
                _isCheckedListBox = value;
                generateTemplates(value);
            }
        }

        protected virtual bool IsKeyPanel
        {
            get
            {
                return _isKeyPanel;
            }
            set
            {
                _isKeyPanel = value;
            }
        }

        /// <summary>
        /// Toggles the currently selected row using the configured check field.
        /// </summary>
        private void SwitchCheck()
        {
            SwitchCheck(SelectedRow, this.CheckCellDataMemberName);
        }

        /// <summary>
        /// Switch the current state.
        /// </summary>
        private void SwitchCheck(Row dataRow, string checkStateField)
        {
            // Has no effect outside checked mode, so CheckStateChanged fires only for checked
            // lists.
            if (!this.IsCheckedListBox)
            {
                return;
            }

            // The field must hold a boxed bool. A null or non-bool value makes the cast throw
            // before anything is changed.
            bool currentState = (bool)dataRow[checkStateField] == true;
            dataRow[checkStateField] = !currentState;

            // Raised after the row value has been written, so handlers see the new state.
            this.TriggerCheckStateChanged();

        }

        #region ITouchListBox Members

        protected virtual int ItemHeight
        {
            get
            {
                return this._itemHeight;
            }
            set
            {
                this._itemHeight = value;

                // Before the templates exist, only the stored value changes. generateTemplates
                // later reads it through ItemHeight.
                if (_row == null)
                {
                    return;
                }
                // changeTextSize uses the current IsCheckedListBox to decide whether the text is
                // offset past the check cell.
                changeTextSize(value);

                _row.Height = value;
                _alternateRow.Height = value;
                _selectedRow.Height = value;

                this.changeImageCellSize(value);
            }
        }
        protected virtual event EventHandler CheckStateChanged
        {
            add
            {
                this._checkStateChanged += value;
            }
            remove
            {
                this._checkStateChanged -= value;
            }
        }
        #endregion

        #region Private functions

        /// <summary>
        /// Trigger the CheckStateChanged event
        /// </summary>
        private void TriggerCheckStateChanged()
        {
            // With no subscribers, the delegate is null and nothing is raised.
            if (this._checkStateChanged != null)
            {
                this._checkStateChanged(this, EventArgs.Empty);
            }
        }

        #endregion


        #region IControlCommon Members

        System.Drawing.Font IThirdPartyControl.Font
        {
            get
            {
                return this.Font;
            }
            set
            {
                // The text cells carry their own TextFont, so the control font alone would not
                // change how the rows are drawn.
                Font = value;
                _textCell.TextFont = value;
                _altTextCell.TextFont = value;
                _selectedTextCell.TextFont = value;
            }
        }
        #endregion

        #region IRescoControl

        BrushCF IRescoControl.Background
        {
            get
            {
                return _background;
            }
            set
            {
                // Unlike SetGradientColor, this setter uses the brush without a null check, so a
                // brush must be supplied here.
                _background = value;

                Resco.Controls.AdvancedList.GradientColor aBackgraourndColor;
                _background.DoGradient(out aBackgraourndColor);
                // The brush colours the control's own background as well as the normal row
                // template. The selected and alternate rows keep their own brushes.
                GradientBackColor = aBackgraourndColor;
                    
                SetGradientColor(_row, _background);
            }
        }

		Color IRescoControl.BorderColor
		{
			// Returns a fixed colour; the setter discards its value.
			get
			{
				return Color.White;
			}
			set
			{
			}
		}

		Color IRescoControl.Foreground
		{
			get
			{
				return this.ForeColor;
			}
			set
			{
				// Only the normal row template gets this colour. Selected and alternate rows use
				// SelectedForeground and AlternateForeground.
				ForeColor = value;
				_row.ForeColor = value;
			}
		}

		int IRescoControl.BorderThickness
		{
			get
			{
				// Returns a fixed thickness; the setter discards its value.
				return 1;
			}
			set
			{
			}
		}

		int IRescoControl.TouchScrollSensitivity
		{
			get
			{
				return TouchSensitivity;
			}
			set
			{
				TouchSensitivity = value;
			}
		}
		#endregion

		#region IRescoSelectionControl

		BrushCF IRescoSelectionControl.SelectedBackground
		{
			get
			{
				return _selectedBackground;
			}
			set
			{
                _selectedBackground = value;
                SetGradientColor(_selectedRow, _selectedBackground); 
            }
		}

		Color IRescoSelectionControl.SelectedForeground
		{
			get
			{
				return _selectedForeground;
			}
			set
			{
				_selectedForeground = value;
				_selectedRow.ForeColor = value;
			}
		}

		object IRescoSelectionControl.SelectedItem
		{
			get
			{
				// Only data-bound rows carry an item. Any other selected row, or no selection,
				// yields null.
				var selectedBoundRow = this.SelectedRow as BoundRow;
				if (selectedBoundRow == null)
				{
					return null;
				}
				return selectedBoundRow.Data;
			}
			set
			{
				// With no rows, the request is ignored and the current selection stays.
				if (this.DataRows == null)
				{
					return;
				}

				// set SelectedRow to null if value is null
				if (value == null)
				{
					this.SelectedRow = null;
					return;
				}

				// Items are matched by comparing ToString results, and the first match wins. For
				// example, a value of 5 selects the first row whose Data.ToString() is "5". If
				// nothing matches, the selection is left as it was.
				for (int i = 0; i < this.DataRows.Count; i++)
				{
					var dataItem = (object)this.DataRows[i] as BoundRow;
					if (dataItem != null && dataItem.Data != null)
					{
						if (string.Compare(dataItem.Data.ToString(), value.ToString()) == 0)
						{
							this.SelectedRow = dataItem;
							return;
						}
					}
				}
			}
		}

		/// <summary>
		/// Selection-change subscribers are attached to ActiveRowChanged, so they also fire when a
		/// click in a checked list moves the active row.
		/// </summary>
		event EventHandler IRescoSelectionControl.SelectedValueChanged
		{
			add
			{
				this.ActiveRowChanged += value;
			}
			remove
			{
				this.ActiveRowChanged -= value;
			}
		}


		#endregion



		#region IRescoListControl
		int IRescoListControl.ItemHeight
		{
			get
			{
				return this.ItemHeight;
			}
			set
			{
				// Goes through the protected property, so all three templates and cell bounds are
				// resized.
				this.ItemHeight = value;
			}
		}

		BrushCF IRescoListControl.AlternateBackground
		{
			get
			{
				return _alternateBackground;
			}
			set
			{
                _alternateBackground = value;
                // A null brush is stored but leaves the alternate template's gradient as it was.
                if (_alternateBackground != null)
                {
                    SetGradientColor(_alternateRow, _alternateBackground);
                }
            }
        }

		Color IRescoListControl.AlternateForeground
		{
			get
			{
				return _alternateForeground;
			}
			set
			{
				_alternateForeground = value;
				// Only the alternate template uses this colour.
				_alternateRow.ForeColor = value;
			}
		}

		Color IRescoListControl.SeparatorColor
		{
			get
			{
				return GridColor;
			}
			set
			{
				GridColor = value;
			}
		}

		bool IRescoListControl.IsSeparatorVisible
		{
			get
			{
				return this.GridLines;
			}
			set
			{
				GridLines = value;
			}
		}

		#endregion
		#region ITouchListBox
		string ITouchListBox.Text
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

		object ITouchListBox.DataSource
		{
			get
			{
				return this.DataSource;
			}
			set
			{
				this.DataSource = value;
			}
		}

		string ITouchListBox.DataMemberName
		{
			get
			{
				return DataMemberName;
			}
			set
			{
				// The new name is applied to all three text cells at once.
				DataMemberName = value;
			}
		}

        string ITouchListBox.CheckCellDataMemberName
        {
            get
            {
                return this.CheckCellDataMemberName;
            }
            set
            {
                this.CheckCellDataMemberName = value;
            }
        }

        bool ITouchListBox.IsCheckedListBox
        {
            get
            {
                return IsCheckedListBox;
            }
            set
            {
                // Switching mode rebuilds all templates and changes SelectionMode.
                IsCheckedListBox = value;
            }
        }


        bool ITouchListBox.IsKeyPanel
        {
            get
            {
                return IsKeyPanel;
            }
            set
            {
                // Read only when the templates are next rebuilt, so set it before IsCheckedListBox
                // for it to take effect.
                IsKeyPanel = value;
            }
        }



        event EventHandler ITouchListBox.CheckStateChanged
        {
            add
            {
                this.CheckStateChanged += value;
            }
            remove
            {
                this.CheckStateChanged -= value;
            }
        }

		int ITouchListBox.ScrollBarWidth
        {
			get
            {
				return this.ScrollbarWidth;
            }
			set
            {
				this.ScrollbarWidth = value;
            }
        }

        /// <summary>
        /// Toggles the check of the selected row. Outside checked mode this does nothing.
        /// </summary>
        void ITouchListBox.SwitchCheck()
        {
            this.SwitchCheck();
        }

        #endregion

    }
}
