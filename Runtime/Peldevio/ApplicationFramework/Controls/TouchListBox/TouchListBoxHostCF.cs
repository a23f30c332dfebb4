using System;
using System.Windows.Forms;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Controls.Logic;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using Core.Api.DataSource;
using Core.Api.DI.PlatformFactory;
using Core.Api.Service;
using Core.Component.Api.ComponentModel;

namespace Peldevio.ApplicationFramework.Controls.TouchListBox
{
    /// <summary>
    /// The host class for TouchListBox.
    /// </summary>
    [ScriptAdapter(typeof(TouchListBoxCFAdapter))]
    public class TouchListBoxHostCF : RescoHostCF, INotifyPropertyChanged, IValueSelector, IValue
    {
        /// <summary>
        /// This is the highest allowable value for <see cref="TouchListBoxHostCF.ItemHeight"></see>.
        /// </summary>
        public const double MaximumItemHeight = 1000;

        /// <summary>
        /// This is the minimum value allowed for <see cref="TouchListBoxHostCF.ItemHeight"/> property.
        /// </summary>
        public const double MinimumItemHeight = 1;

        /// <summary>
        /// Occurs when the <see cref="P:Peldevio.ApplicationFramework.Interfaces.IValueSelector.SelectedItem"/> property has been changed.
        /// </summary>
        public event EventHandler SelectedValueChanged;

	    /// <summary>
	    /// Occurs when the check state of a list box item has changed.
	    /// </summary>
	    public event EventHandler CheckStateChanged;

        /// <summary>
        /// This is the minimum value allowed for <see cref="TouchListBoxHostCF.ScrollBarWidth"/> property.
        /// </summary>
        public const double MinimumScrollBarWidth = 1;

        /// <summary>
        /// This is the highest allowable value for <see cref="TouchListBoxHostCF.ScrollBarWidth"/>.
        /// </summary>
        public const double MaximumScrollBarWidth = 1000;

        private bool disposed;
        private readonly NotifyPropertyChangedHelperCF changedHelper;
        private readonly MultiTextLogicCF multiTextLogic;
        private readonly IntervalsSynchronizerCF<IInterval<string>> synchronizer;
        private bool isTextsEditing;
        private StringIntervalMapperCF intervalMapper;
        private VariantValue value;

        /// <summary>
        /// The constructor for TouchListBoxHostCF class.
        /// </summary>
        public TouchListBoxHostCF()
        {
            ItemHeight = 30;
            eqgIsKeyPanel();
            HostedListBox.SelectedValueChanged += HostedListBox_SelectedValueChanged;
            HostedControl.LostFocus += LostFocusCore;
            changedHelper = new NotifyPropertyChangedHelperCF(this);
            multiTextLogic = new MultiTextLogicCF(this);
            synchronizer = new IntervalsSynchronizerCF<IInterval<string>>();
            isTextsEditing = false;
            HostedListBox.CheckStateChanged += HostedListBox_CheckStateChanged;
        }

        private void eqgIsKeyPanel()
        {
            HostedListBox.IsKeyPanel = IsKeyPanel;
        }

        /// <summary>
        /// Gets and sets the height of the listbox`s items.
        /// </summary>
        public int ItemHeight
        {
            get => HostedListBox.ItemHeight;
	        set
	        {
	            if (HostedListBox.ItemHeight == value)
	            {
	                return;
	            }
	            if (value < MinimumItemHeight)
	            {
	                return;
	            }
	            if (value <= MaximumItemHeight)
	            {
	                HostedListBox.ItemHeight = value;
	            }
	        }
	    }

	    /// <summary>
	    /// Gets and sets the text property(All the text items that are added in the list box is one string).
	    /// </summary>
	    [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
	    public override string Text
	    {
	        get => HostedListBox.Text;
	        set => HostedListBox.Text = value;
	    }

        /// <summary>
        /// Gets or sets the object that controls how items in the Listbox are incremented.
        /// </summary>
        [PeldevioBrowsable(false)]
        [ComplexDefaultValue]
        public StringIntervalMapperCF IntervalMapper
        {
            get
            {
                if (intervalMapper == null)
                {
                    IntervalMapper = new StringIntervalMapperCF();
                }

                return intervalMapper;
            }
            set
            {
                intervalMapper = value;
                synchronizer.Intervals = value.Intervals;
                multiTextLogic.StringIntervalMapper = IntervalMapper;
                UpdateListBoxDataSourceBasedOnMapper();
            }
        }

        /// <summary>
        /// Gets and sets the alternate background brush for items in the list box.
        /// </summary>
        public BrushCF AlternateBackground
        {
            get => HostedListBox.AlternateBackground;
            set => HostedListBox.AlternateBackground = value;
        }

        /// <summary>
        /// Gets or sets the alternate foreground color of the items in the ListBox.
        /// </summary>
        public System.Drawing.Color AlternateForeground
        {
            get => HostedListBox.AlternateForeground;
            set => HostedListBox.AlternateForeground = value;
        }

        /// <summary>
        /// Gets or sets the background brush for selected items in the list box.
        /// </summary>
        public BrushCF SelectedBackground
        {
            get => HostedListBox.SelectedBackground;
            set => HostedListBox.SelectedBackground = value;
        }
        /// <summary>
        /// Gets or sets the foreground color of selected items in the ListBox.
        /// </summary>
        public System.Drawing.Color SelectedForeground
        {
            get => HostedListBox.SelectedForeground;
            set => HostedListBox.SelectedForeground = value;
        }
        /// <summary>
        /// Gets and sets the color of the bottom border of items in the ListBox.
        /// </summary>
        public System.Drawing.Color SeparatorColor
        {
            get => HostedListBox.SeparatorColor;
            set => HostedListBox.SeparatorColor = value;
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether or not a separator should be drawn at the bottom of items in the ListBox.
        /// </summary>
        public bool IsSeparatorVisible
        {
            get => HostedListBox.IsSeparatorVisible;
            set => HostedListBox.IsSeparatorVisible = value;
        }


        /// <summary>
        /// Gets or sets the width of the ListBox scrollbar.
        /// </summary>
        public int ScrollBarWidth
        {
            get => HostedListBox.ScrollBarWidth;
            set 
	        {
	            if (HostedListBox.ScrollBarWidth == value)
	            {
	                return;
	            }
	            if (value < MinimumScrollBarWidth)
	            {
	                return;
	            }
	            if (value <= MaximumScrollBarWidth)
	            {
	                HostedListBox.ScrollBarWidth = value;
	            }
	        }
        }

        /// <summary>
        /// Gets or sets the Collection that holds all the items to be displayed in the Listbox.
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        [PeldevioBrowsable(false)]
        public BindingList<string> Texts
        {
            get => synchronizer.Texts;
            set
            {
                if (value == null || isTextsEditing)
                {
                    return;
                }

                isTextsEditing = true;
                synchronizer.Texts = value;
                multiTextLogic.UpdateStringsInControl();
                isTextsEditing = false;

                UpdateText();
            }
        }

        /// <summary>
        /// Gets and sets the value property of the valueselector.
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public object Value
        {
            get => value;
            set
            {
                var variantValue = new VariantValue(value);
                if (this.value == variantValue)
                {
                    return;
                }
                this.value = variantValue;
                changedHelper.FirePropertyChanged("Value");
                UpdateText();
            }
        }

        /// <summary>
        /// This value determines the listbox`s data has to be bound to which datasource.
        /// </summary>
        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public object DataSource
        {
            get => HostedListBox.DataSource;
            set => HostedListBox.DataSource = value;
        }

        /// <summary>
        /// This value determines the listboxes Data Member Name which will be looked up in the DataSource
        /// </summary>
        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public string DataMemberName
        {
            get => HostedListBox.DataMemberName;
            set => HostedListBox.DataMemberName = value;
        }

        /// <summary>
        /// This value determines the checked state of the check cell item
        /// </summary>
        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public string CheckCellDataMemberName
        {
            get => HostedListBox.CheckCellDataMemberName;
            set => HostedListBox.CheckCellDataMemberName = value;
        }

        /// <summary>
        /// This sets the listboxes as edit only or display only.
        /// </summary>
        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public bool IsCheckedListBox
        {
            get => HostedListBox.IsCheckedListBox;
            set => HostedListBox.IsCheckedListBox = value;
        }

        /// <summary>
        /// This property determines the user selected item in the ListBox based on the value provided in the DataManager.
        /// </summary>
        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public virtual object SelectedItem
        {
            get => HostedListBox.SelectedItem;
            set => HostedListBox.SelectedItem = value;
        }

        private ITouchListBox HostedListBox => (ITouchListBox)HostedControl;

        /// <summary>
        /// This is used to check if editset should be done for the intervalmapper property.
        /// </summary>
        /// <returns>true if editset required.</returns>
        public bool ShouldSerializeIntervalMapper()
        {
            return !(IntervalMapper == null || IntervalMapper.Intervals == null || IntervalMapper.Intervals.Count == 0);
        }

        /// <summary>
        /// This is used to reset the interval mapper when reset method is called.
        /// </summary>
        public void ResetIntervalMapper()
        {
            if (ShouldSerializeIntervalMapper())
            {
                IntervalMapper = new StringIntervalMapperCF();
            }
        }

        /// <summary>
        /// This is used to check if editset should be done for forecolor.
        /// This is for being able to switch between the default theme and user defined color.
        /// </summary>
        /// <returns>true if editset required.</returns>
        public bool ShouldSerializeForeground()
        {
            return true;
        }

        /// <summary>
        /// This is used to check if editset should be done for backcolor.
        /// This is for being able to switch between the default theme and user defined color.
        /// </summary>
        /// <returns>true if editset required.</returns>
        public bool ShouldSerializeBackground()
        {
            return true;
        }

        /// <summary>
        /// This is being overwritten to do the necessary initilizations for the TouchListBox control.
        /// </summary>
        /// <returns>The ListBox inside this are created and returned.</returns>
        protected override Control CreateHostedControl()
        {
            return Core.Api.Service.ServiceContainerCF.GetService<IPlatformFactoryService>().Create<ITouchListBox>() as Control;
        }

        /// <summary>
        /// Sets the font for the TouchListBox.
        /// </summary>
        /// <param name="newFont">The new font.</param>
        protected override void SetFont(System.Drawing.Font newFont)
        {
            base.SetFont(newFont);
            HostedListBox.Font = newFont;
        }

	    /// <summary>
        /// This is being overwritten to do the initilization of data from the properties after all the properties have been intilized from the translation file. This method is called after the initilization is completed.
	    /// </summary>
        protected override void EndInit()
        {
            base.EndInit();
            multiTextLogic.StringIntervalMapper = IntervalMapper;
            UpdateListBoxDataSourceBasedOnMapper();
        }

        /// <summary>
        /// Add is a method the script calls on every Item in the Texts Collection.
        /// </summary>
        /// <param name="item">The item that the script method Add provides.</param>
        protected virtual void Add(object item)
        {
        }

        /// <summary>
        /// Clear is a method the script calls to clear the texts collection.
        /// </summary>
        protected virtual void Clear()
        {
        }

        /// <summary>
        /// Function that is called when the enter button in the smartkeypad is pressed and it should toggle the check state.
        /// </summary>
        /// <returns>true.</returns>
        protected override bool KeyPanelEditToggle()
        {
            HostedListBox.SwitchCheck();
            return true;
        }

        /// <summary>
        /// This does all the cleanup.
        /// </summary>
        /// <param name="disposing">This is true when user invoked.</param>
        /// <remarks>
        /// If disposing equals true, the method has been called directly
        /// or indirectly by a user's code. Managed and unmanaged resources
        /// can be disposed.
        /// If disposing equals false, the method has been called by the
        /// runtime from inside the finalizer and you should not reference
        /// other objects. Only unmanaged resources can be disposed.
        /// </remarks>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !disposed)
            {
                multiTextLogic.DisposeDisposable();
                intervalMapper?.Dispose();

                if (HostedListBox != null)
                {
                    HostedListBox.SelectedValueChanged -= HostedListBox_SelectedValueChanged;
                    HostedListBox.CheckStateChanged -= HostedListBox_CheckStateChanged;
                    HostedControl.LostFocus -= LostFocusCore;
                }
                disposed = true;
            }
            base.Dispose(disposing);
        }

        private void LostFocusCore(object sender, EventArgs e)
        {
            OnLostFocus(e);
        }

        private void HostedListBox_CheckStateChanged(object sender, EventArgs e)
        {
            OnCheckStateChanged();
        }

        private void OnCheckStateChanged()
        {
            CheckStateChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnSelectedValueChanged()
        {
            SelectedValueChanged?.Invoke(this, EventArgs.Empty);
        }

        private void UpdateListBoxDataSourceBasedOnMapper()
        {
            isTextsEditing = true;
            HostedListBox.DataSource = IntervalMapper.Intervals;
            isTextsEditing = false;
        }

        private void HostedListBox_SelectedValueChanged(object obj, EventArgs e)
        {
            if (isTextsEditing)
            {
                return;
            }

            multiTextLogic.SetValueBasedOnSelection();
            OnSelectedValueChanged();
        }

		private void UpdateText()
        {
            multiTextLogic.UpdateSelectedItemBasedOnValue();
        }

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add => changedHelper.PropertyChanged += value;
            remove => changedHelper.PropertyChanged -= value;
        }

        object IValue.Value
        {
            get => Value;
            set => Value = value;
        }

        event EventHandler<ValueChangedEventArgs> IValue.ValueChange
        {
            add { }
            remove { }
        }

        object IValueSelector.SelectedItem
        {
            get => SelectedItem;
            set => SelectedItem = value;
        }

        bool IValueSelector.IsInitialized => m_IsInitialized;

        void IValueSelector.Add(object c) => Add(c);
        void IValueSelector.Clear() => Clear();
    }
}
