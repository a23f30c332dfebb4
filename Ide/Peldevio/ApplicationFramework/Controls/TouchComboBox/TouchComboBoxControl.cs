/*
 * Wraps a third-party touch combo box so that it can be driven through the application's own
 * combo, list, selection and styling interfaces. The constructor builds four item templates, and
 * the indices set at the end of SetTemplates decide where each is used. Styling setters store a
 * brush or colour and then patch the matching templates in place. Item loading is pull-based: a
 * subscriber to the interface ItemAdding event supplies one data object per call. LoadDataManually
 * keeps asking until the subscriber cancels or 50 items are reached, then selects the first item.
 */
using System.Drawing;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Controls.Extensions;
using Resco.Controls.AdvancedComboBox;
using PeldevioInterfaces = Peldevio.ApplicationFramework.Interfaces;


namespace Peldevio.ApplicationFramework.Controls.TouchComboBox
{
    using Resco.Controls;
    using Core.Api.DI.PlatformFactory;
    using System;


    [PlatformFactory(typeof(TouchComboBoxControl), typeof(ITouchComboBox))]
    [PlatformFactoryDesignTimeUsage]
    [PlatformFactorySimulationUsage]
    public class TouchComboBoxControl : Resco.Controls.AdvancedComboBox.TouchComboBox,
        ITouchComboBox,
        IRescoListControl,
        IRescoSelectionControl,
        IRescoControl,
        IThirdPartyControl
    {
        #region Private Members

        /// <summary>
        /// The templates and text cells are built once in SetTemplates and kept so that later
        /// style, font and height setters can change them in place without rebuilding Templates.
        /// </summary>
        private ItemTemplate _middleTemplate;
        private ItemTemplate _lastTemplate;
        private ItemTemplate _selectedTemplate;
        private ItemTemplate _alternateTemplate;
        private TextCell _middleTextCell;
        private TextCell _lastTextCell;
        private TextCell _selectedTextCell;
        private TextCell _alternateTextCell;
        /// <summary>
        /// Brushes start null, so the OnControlColorChanged calls in SetTemplates leave background
        /// colours unset until the interface setters supply them.
        /// </summary>
        private BrushCF _resignedBackgroundBrush;
        private BrushCF _selectedBackgroundBrush;
        private BrushCF _alternateBackgroundBrush;
        private Color _selectedForegroundColor;
        private Color _alternateForegroundColor;
        /// <summary>
        /// Backing value for the interface ItemHeight; it starts at 0 and is separate from the
        /// inherited ItemHeight read in SetTemplates.
        /// </summary>
        private int _itemHeight;

        /// <summary>
        /// Holds the interface ItemAdding subscribers; while it is non-null, FireItemAddingEvent is
        /// attached to the base ItemAdding event.
        /// </summary>
        private EventHandler<TouchComboBoxItemAddingEventArgs> _touchComboBoxItemAdding;

        #endregion
        #region const
        private const int MIN_TEXTCELL_HEIGHT = 50;
        #endregion

        #region Constructors

        public TouchComboBoxControl()
        {
            // Separator lines are on by default; IsSeparatorVisible maps to this same setting.
            ListGridLines = true;
            SetTemplates();
            ScrollbarWidth = ResourceLoader.GetInt(46);
        }

        #endregion

        #region Properties
        /// <summary>
        /// Virtual so subclasses can change how separator visibility is stored; the explicit
        /// IRescoListControl property forwards here.
        /// </summary>
        protected virtual bool IsSeparatorVisible
        {
            get { return ListGridLines; }
            set { ListGridLines = value; }
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Copies a brush onto a template. A null brush leaves the template unchanged. Templates
        /// without UseGradient, which here is only the text-box template, get the brush's
        /// StartColor as a flat BackColor; the others get the gradient from DoGradient.
        /// </summary>
        private void OnControlColorChanged(ItemTemplate template, BrushCF color)
        {
            if (color == null) return;

            if (!template.UseGradient)
            {
                template.BackColor = color.StartColor;
                return;
            }
            GradientColor gradientColor;
            color.DoGradient(out gradientColor);
            template.GradientBackColor = gradientColor;
        }
        private void SetTemplates()
        {
            // Clearing first keeps indices 0 to 3 below pointing at these four templates.
            Templates.Clear();

            // Used for the text box, so its height follows the control's Height rather than the
            // item height; OnResize keeps it in step.
            _lastTemplate = new ItemTemplate
            {
                Height = Height,
                ForeColor = ForeColor
            };

            OnControlColorChanged(_lastTemplate, _resignedBackgroundBrush);

            _lastTextCell = new TextCell
            {
                Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom | AnchorStyles.Top,
                Alignment = Resco.Controls.AdvancedComboBox.Alignment.MiddleLeft,
                TextFont = this.Font
            };

            _lastTextCell.CellSource.DisplayMember = true;

            _lastTextCell.AutoHeight = true;

            _middleTemplate = new ItemTemplate
            {
                ForeColor = ForeColor,
                Height = ItemHeight,
                UseGradient = true
            };

            OnControlColorChanged(_middleTemplate, _resignedBackgroundBrush);

            _middleTextCell = new TextCell
            {
                Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom | AnchorStyles.Top,
                Alignment = Resco.Controls.AdvancedComboBox.Alignment.MiddleLeft,
                TextFont = this.Font
            };

            _middleTextCell.CellSource.DisplayMember = true;

            _middleTextCell.AutoHeight = true;

            // ForeColor here is the field's value at build time, Color.Empty during construction;
            // SelectedForeground updates the template later.
            _selectedTemplate = new ItemTemplate
            {
                Height = ItemHeight,
                ForeColor = _selectedForegroundColor,
                UseGradient = true
            };

            OnControlColorChanged(_selectedTemplate, _selectedBackgroundBrush);

            _selectedTextCell = new TextCell
            {
                Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom | AnchorStyles.Top,
                Alignment = Resco.Controls.AdvancedComboBox.Alignment.MiddleLeft,
                TextFont = this.Font
            };

            _selectedTextCell.CellSource.DisplayMember = true;

            _selectedTextCell.AutoHeight = true;

            _alternateTemplate = new ItemTemplate
            {
                Height = ItemHeight,
                ForeColor = _alternateForegroundColor,
                UseGradient = true
            };

            OnControlColorChanged(_alternateTemplate, _alternateBackgroundBrush);

            _alternateTextCell = new TextCell
            {
                Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom | AnchorStyles.Top,
                Alignment = Resco.Controls.AdvancedComboBox.Alignment.MiddleLeft,
                TextFont = this.Font
            };

            _alternateTextCell.CellSource.DisplayMember = true;

            _alternateTextCell.AutoHeight = true;

            _lastTemplate.CellTemplates.Add(_lastTextCell);
            _middleTemplate.CellTemplates.Add(_middleTextCell);
            _selectedTemplate.CellTemplates.Add(_selectedTextCell);
            _alternateTemplate.CellTemplates.Add(_alternateTextCell);

            Templates.Add(_lastTemplate);
            Templates.Add(_middleTemplate);
            Templates.Add(_selectedTemplate);
            Templates.Add(_alternateTemplate);

            // Index 0 is the closed text box, both focused and unfocused; 1 is normal list rows; 2
            // is the selected row; and 3 is the alternate row. These match the order of the
            // Templates.Add calls above.
            TextBoxTemplateIndex = 0;
            TextBoxFocusedTemplateIndex = 0;
            TemplateIndex = 1;
            SelectedTemplateIndex = 2;
            AlternateTemplateIndex = 3;
        }

        protected override void OnResize(EventArgs e)
        {
            // The null check covers a resize raised before SetTemplates has built the template,
            // for example during base construction.
            if (_lastTemplate != null)
            {
                _lastTemplate.Height = Height;
            }

            base.OnResize(e);
        }

        #endregion
        /// <summary>
        /// Bridges the base ItemAdding event to the interface subscribers. It asks them for one
        /// data object, copies their Cancel flag, and wraps the data in a BoundItem that uses the
        /// current row, selected and alternate template indices. The mapping type is the data's
        /// runtime type, or object when the data is null. ListItem is set even when the add is
        /// cancelled.
        /// </summary>
        private void FireItemAddingEvent(object sender, ItemAddingEventArgs e)
        {
            var args = new TouchComboBoxItemAddingEventArgs();
            _touchComboBoxItemAdding(this, args);
            e.Cancel = args.Cancel;
            e.ListItem = new BoundItem(base.TemplateIndex, base.SelectedTemplateIndex, base.AlternateTemplateIndex, 0, args.Data, new PropertyMapping((args.Data == null) ? typeof(object) : args.Data.GetType()));
        }
        private bool InvokeItemAdding()
        {
            // The args carry the current count as the position for the new item.
            var itemAddingEventArgs = new ItemAddingEventArgs(Items.Count);
            OnItemAdding(itemAddingEventArgs);

            // A cancel from the subscriber ends loading, and nothing is added for this call.
            if (itemAddingEventArgs.Cancel) return false;

            Items.Add(itemAddingEventArgs.ListItem);
            return true;
        }
        #region IThirdPartyControl Members
        /// <summary>
        /// The font is cloned and pushed into all four text cells, because each cell got its
        /// TextFont when it was built and does not follow later changes to the control's Font.
        /// </summary>
        Font IThirdPartyControl.Font
        {
            get
            {
                return this.Font;
            }
            set
            {
                this.Font = (Font)value.Clone();
                _lastTextCell.TextFont = Font;
                _middleTextCell.TextFont = Font;
                _selectedTextCell.TextFont = Font;
                _alternateTextCell.TextFont = Font;
            }
        }
        #endregion

        #region IRescoControl Members

        BrushCF IRescoControl.Background
        {
            get
            {
                return _resignedBackgroundBrush;
            }
            // The value must not be null, because StartColor is read from it directly. Only the
            // text-box and normal-row templates use this brush; selected and alternate rows have
            // their own brushes.
            set
            {
                _resignedBackgroundBrush = value;
                this.BackColor = _resignedBackgroundBrush.StartColor;
                OnControlColorChanged(_lastTemplate, _resignedBackgroundBrush);
                OnControlColorChanged(_middleTemplate, _resignedBackgroundBrush);
            }
        }

        Color IRescoControl.BorderColor
        {
            get
            {
                return base.BorderColor;
            }
            set
            {
                base.BorderColor = value;
            }
        }

        Color IRescoControl.Foreground
        {
            get
            {
                return this.ForeColor;
            }
            // Only the text-box and normal-row templates follow this colour; selected and
            // alternate rows use SelectedForeground and AlternateForeground.
            set
            {
                this.ForeColor = value;
                _lastTemplate.ForeColor = value;
                _middleTemplate.ForeColor = value;
            }
        }

        int IRescoControl.BorderThickness
        {
            get
            {
                return base.BorderSize;
            }
            set
            {
                base.BorderSize = value;
            }
        }

        int IRescoControl.TouchScrollSensitivity
        {
            get
            {
                return base.TouchSensitivity;
            }
            set
            {
                base.TouchSensitivity = value;
            }
        }
        #endregion

        #region IRescoSelectionControl Members

        BrushCF IRescoSelectionControl.SelectedBackground
        {
            get
            {
                return _selectedBackgroundBrush;
            }
            // Stored first so that the template and later reads agree on the current brush.
            set
            {
                _selectedBackgroundBrush = value;
                OnControlColorChanged(_selectedTemplate, _selectedBackgroundBrush);
            }
        }

        Color IRescoSelectionControl.SelectedForeground
        {
            get
            {
                return _selectedForegroundColor;
            }
            set
            {
                _selectedForegroundColor = value;
                _selectedTemplate.ForeColor = value;
            }
        }

        object IRescoSelectionControl.SelectedItem
        {
            get
            {
                return base.SelectedItem;
            }
            set
            {
                base.SelectedItem = value;
            }
        }

        event EventHandler IRescoSelectionControl.SelectedValueChanged
        {
            add
            {
                base.SelectedValueChanged += value;
            }
            remove
            {
                base.SelectedValueChanged -= value;
            }
        }
        #endregion

        #region ITouchComboBox 成員
        event EventHandler<TouchComboBoxItemAddingEventArgs> ITouchComboBox.ItemAdding
        {
            // The base handler is attached only when the first subscriber arrives, so it is
            // registered once however many subscribers there are.
            add
            {
                if (_touchComboBoxItemAdding == null)
                {
                    base.ItemAdding += new ItemAddingEventHandler(this.FireItemAddingEvent);
                }
                _touchComboBoxItemAdding += value;
            }
            remove
            {
                // When the last subscriber leaves, the bridge is detached. A new delegate instance
                // still removes the earlier one because delegates compare by target and method.
                _touchComboBoxItemAdding -= value;
                if (_touchComboBoxItemAdding == null)
                {
                    base.ItemAdding -= new ItemAddingEventHandler(this.FireItemAddingEvent);
                }
            }
        }

        string ITouchComboBox.Text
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

        int ITouchComboBox.BorderStyle
        {
            get
            {
                return (int)base.BorderStyle;
            }
            // The integer is cast straight to RescoBorderStyle, so the caller must pass one of
            // that enum's values.
            set
            {
                base.BorderStyle = (RescoBorderStyle)value;
            }
        }

        int ITouchComboBox.ArrowBoxWidth
        {
            get
            {
                return base.ArrowBoxWidth;
            }
            set
            {
                base.ArrowBoxWidth = value;
            }
        }

        int ITouchComboBox.ScrollBarWidth
        {
            get
            {
                return base.ScrollbarWidth;
            }
            set
            {
                base.ScrollbarWidth = value;
            }
        }       

        bool ITouchComboBox.DelayLoad
        {
            get
            {
                return base.DelayLoad;
            }
            set
            {
                base.DelayLoad = value;
            }
        }

        void ITouchComboBox.Add(object a)
        {
            this.Items.Add(a);
        }

        void ITouchComboBox.Remove(object a)
        {
            this.Items.Remove(a);
        }

        void ITouchComboBox.Clear()
        {
            base.Items.Clear();
        }

        /// <summary>
        /// Runs the base manual load and then pulls items through InvokeItemAdding. For example, a
        /// subscriber that supplies three objects and then cancels leaves three items, with the
        /// first one selected. A subscriber that never cancels stops at 50 items.
        /// </summary>
        void ITouchComboBox.LoadDataManually()
        {
            this.LoadDataManually();

            // 如果有帶進去，就做第一筆的選取
            for (int i = 0; i < 50; i++)
            {
                if (!InvokeItemAdding()) break;
            }

            // Selection is skipped for an empty list, which happens when the first request is
            // cancelled.
            if (this.Items.Count > 0)
            {
                this.SelectedItem = this.Items[0];
            }
        }
        #endregion

        #region IRescoListControl 成員

        BrushCF IRescoListControl.AlternateBackground
        {
            get
            {
                return _alternateBackgroundBrush;
            }
            // Only the alternate-row template uses this brush.
            set
            {
                _alternateBackgroundBrush = value;
                OnControlColorChanged(_alternateTemplate, _alternateBackgroundBrush);
            }
        }

        Color IRescoListControl.AlternateForeground
        {
            get
            {
                return _alternateForegroundColor;
            }
            set
            {
                _alternateForegroundColor = value;
                _alternateTemplate.ForeColor = value;
            }
        }

        int IRescoListControl.ItemHeight
        {
            get
            {
                return _itemHeight;
            }
            // Setting the current value does nothing. Because the field starts at 0, an early
            // value of 0 does not touch the templates, which keep the height read in SetTemplates.
            set
            {
                if (_itemHeight == value)
                    return;

                _itemHeight = value;

                // The text-box template is left alone because its height tracks the control's
                // Height.
                _middleTemplate.Height = _itemHeight;
                _selectedTemplate.Height = _itemHeight;
                _alternateTemplate.Height = _itemHeight;
            }
        }

        /// <summary>
        /// Separator colour and visibility map to the base list grid settings.
        /// </summary>
        Color IRescoListControl.SeparatorColor
        {
            get
            {
                return base.ListGridColor;
            }
            set
            {
                base.ListGridColor = value;
            }
        }

        bool IRescoListControl.IsSeparatorVisible
        {
            get
            {
                return IsSeparatorVisible;
            }
            set
            {
                IsSeparatorVisible = value;
            }
        }

        #endregion

        /// <summary>
        /// Passes straight through to the base DisplayMember; the text cells show the display
        /// member because their CellSource.DisplayMember is set.
        /// </summary>
        string ITouchComboBox.DisplayMember
        {
            get
            {
                return base.DisplayMember;
            }
            set
            {
                base.DisplayMember = value;
            }
        }
    }
}
