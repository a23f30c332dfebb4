/*
 * Wraps a touch combo box control created through the platform factory and exposes its look, item
 * list and selection as properties of a host control. Most appearance setters pass straight to the
 * hosted control, but the three size properties first check for no change and for range. Value and
 * Texts go to a multi-text logic helper, which maps between the stored value, the interval
 * mapper's texts and the selected item. Selection changes in the hosted control go back through
 * the same helper and then raise SelectedValueChanged. The m_DoSetValue flag blocks that path back
 * while texts are being pushed into the control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Core.Api.Service;
using Core.Api.DataSource;
using Core.Api.DI.PlatformFactory;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using Peldevio.ApplicationFramework.Controls.Logic;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.TouchComboBox
{
    [ScriptAdapter(typeof(TouchComboBoxCFAdapter))]
    public class TouchComboBoxHostCF : RescoHostCF, INotifyPropertyChanged, IValueSelector, IValue
    {
        public event EventHandler SelectedValueChanged;

        #region Minimum and maximum values

        /// <summary>
        /// Allowed ranges for the matching int setters, compared as doubles. A value outside its
        /// range is dropped without error and the previous setting stays.
        /// </summary>
        public const double MinimumItemHeight = 1;
        public const double MaximumItemHeight = 1000;

        public const double MinimumArrowBoxWidth = 1;
        public const double MaximumArrowBoxWidth = 1000;

        public const double MinimumScrollBarWidth = 1;
        public const double MaximumScrollBarWidth = 1000;

        #endregion

        /// <summary>
        /// True except while the Texts setter runs. While it is false, selection changes from the
        /// hosted control are ignored and nested Texts assignments are dropped.
        /// </summary>
        private bool m_DoSetValue = true;
        /// <summary>
        /// When true, ItemHeight follows the control's Height on resize and after EndInit, but not
        /// in design mode.
        /// </summary>
        private bool m_AutoSizeItemHeight;

        private readonly NotifyPropertyChangedHelperCF m_NotifyPropertyChangedHelper;
        private readonly MultiTextLogicCF m_MultiTextLogicCF;
        /// <summary>
        /// Owns the Texts list and gets the mapper's intervals whenever IntervalMapper is assigned.
        /// </summary>
        private readonly IntervalsSynchronizerCF<IInterval<string>> m_TextsSynchronizer;

        private bool m_Disposed;
        private StringIntervalMapperCF m_StringIntervalMapper;
        private VariantValue m_Value;

        /// <summary>
        /// Defaults go through the guarded setters, so the range checks apply to them as well. When
        /// AutoSizeItemHeight is on, the initial ItemHeight of 30 is later replaced by Height on
        /// resize or EndInit.
        /// </summary>
        public TouchComboBoxHostCF()
        {
            ACF.BorderStyle = (int)System.Windows.Forms.BorderStyle.FixedSingle;
            ArrowBoxWidth = 30;
            ItemHeight = 30;
            // The backing field starts false, so this assignment passes the setter's no-change
            // check and stores true.
            AutoSizeItemHeight = true;

            ACF.SelectedValueChanged += ACF_SelectedValueChanged;
            HostedControl.LostFocus += HostedControl_LostFocus;

            m_NotifyPropertyChangedHelper = new NotifyPropertyChangedHelperCF(this);
            m_MultiTextLogicCF = new MultiTextLogicCF(this);
            m_TextsSynchronizer = new IntervalsSynchronizerCF<IInterval<string>>();
        }

        private ITouchComboBox ACF
        {
            get { return (ITouchComboBox)HostedControl; }
        }

        public int ItemHeight
        {
            get { return ACF.ItemHeight; }
            set
            {
                // Assigning the current height is a no-op. A value of 0 or 1001 falls outside the
                // range and is ignored, so the hosted control keeps its height.
                if (ACF.ItemHeight == value)
                    return;

                if (value < MinimumItemHeight || value > MaximumItemHeight)
                    return;

                ACF.ItemHeight = value;
            }
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public override string Text
        {
            get { return ACF.Text; }
            set { ACF.Text = value; }
        }

        [PeldevioBrowsable(false)]
        [ComplexDefaultValue]
        public StringIntervalMapperCF IntervalMapper
        {
            get
            {
                // The mapper is created lazily through the setter, so the synchronizer and the
                // logic helper are connected to it as well.
                if (m_StringIntervalMapper == null)
                    IntervalMapper = new StringIntervalMapperCF();

                return m_StringIntervalMapper;
            }
            set
            {
                m_StringIntervalMapper = value;
                // The synchronizer and the logic helper both follow the new mapper, which keeps
                // texts and value mapping based on the same intervals.
                m_TextsSynchronizer.Intervals = value.Intervals;
                m_MultiTextLogicCF.StringIntervalMapper = IntervalMapper;
            }
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public string DisplayMember
        {
            get { return ACF.DisplayMember; }
            set { ACF.DisplayMember = value; }
        }

        public int ArrowBoxWidth
        {
            get { return ACF.ArrowBoxWidth; }
            set
            {
                if (ACF.ArrowBoxWidth == value)
                    return;

                if (value < MinimumArrowBoxWidth || value > MaximumArrowBoxWidth)
                    return;

                ACF.ArrowBoxWidth = value;
            }
        }

        public BrushCF AlternateBackground
        {
            get { return ACF.AlternateBackground; }
            set { ACF.AlternateBackground = value; }
        }

        public Color AlternateForeground
        {
            get { return ACF.AlternateForeground; }
            set { ACF.AlternateForeground = value; }
        }

        public BrushCF SelectedBackground
        {
            get { return ACF.SelectedBackground; }
            set { ACF.SelectedBackground = value; }
        }

        public Color SelectedForeground
        {
            get { return ACF.SelectedForeground; }
            set { ACF.SelectedForeground = value; }
        }

        public int ScrollBarWidth
        {
            get { return ACF.ScrollBarWidth; }
            set
            {
                if (ACF.ScrollBarWidth == value)
                    return;

                if (value < MinimumScrollBarWidth || value > MaximumScrollBarWidth)
                    return;

                ACF.ScrollBarWidth = value;
            }
        }

        public Color SeparatorColor
        {
            get { return ACF.SeparatorColor; }
            set { ACF.SeparatorColor = value; }
        }

        public bool IsSeparatorVisible
        {
            get { return ACF.IsSeparatorVisible; }
            set { ACF.IsSeparatorVisible = value; }
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        [PeldevioBrowsable(false)]
        public BindingList<string> Texts
        {
            get { return m_TextsSynchronizer.Texts; }
            set
            {
                // A null list is ignored. A call made while another assignment is still updating
                // the control also returns at once.
                if (value == null) return;
                if (m_DoSetValue == false) return;

                // Any selection change the hosted control raises while its strings are replaced is
                // ignored by ACF_SelectedValueChanged, so Value is not overwritten from an
                // intermediate selection.
                m_DoSetValue = false;

                m_TextsSynchronizer.Texts = value;
                m_MultiTextLogicCF.UpdateStringsInControl();

                m_DoSetValue = true;

                // This runs after the flag is restored and reselects the item that matches the
                // current Value within the new texts.
                UpdateSelectedItemBasedOnValue();
            }
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public object Value
        {
            get { return m_Value; }
            set
            {
                // The getter returns this VariantValue wrapper, not the raw object. Comparing
                // wrappers skips notification and reselection when the value is unchanged.
                VariantValue variant = new VariantValue(value);
                if (m_Value == variant)
                    return;

                m_Value = variant;
                // Under the INotifyPropertyChanged convention, an empty property name tells
                // listeners that all properties may have changed.
                m_NotifyPropertyChangedHelper.FirePropertyChanged("");
                UpdateSelectedItemBasedOnValue();
            }
        }

        public bool DelayLoad
        {
            get { return ACF.DelayLoad; }
            set { ACF.DelayLoad = value; }
        }

        [DefaultValue(true)]
        public bool AutoSizeItemHeight
        {
            get { return m_AutoSizeItemHeight; }
            set
            {
                if (m_AutoSizeItemHeight == value)
                    return;

                m_AutoSizeItemHeight = value;

                // Before initialization nothing is resized here, because EndInit applies the
                // height once initialization ends.
                if (!PeldevioDesignerProperties.IsInDesignMode && m_IsInitialized)
                    ItemHeight = Height;
            }
        }

        public event EventHandler<TouchComboBoxItemAddingEventArgs> ItemAdding
        {
            add { ACF.ItemAdding += value; }
            remove { ACF.ItemAdding -= value; }
        }

        #region ShouldSerialize/Reset

        public bool ShouldSerializeIntervalMapper()
        {
            // The mapper is serialized only when it holds at least one interval.
            return IntervalMapper != null && IntervalMapper.Intervals != null && IntervalMapper.Intervals.Count != 0;
        }

        public void ResetIntervalMapper()
        {
            // An empty mapper is left as it is. Only one with intervals is replaced by a fresh,
            // empty one.
            if (ShouldSerializeIntervalMapper())
                IntervalMapper = new StringIntervalMapperCF();
        }

        /// <summary>
        /// Foreground and background are always written out, even when they hold default values.
        /// </summary>
        public bool ShouldSerializeForeground()
        {
            return true;
        }

        public bool ShouldSerializeBackground()
        {
            return true;
        }

        #endregion

        public void LoadDataManually()
        {
            ACF.LoadDataManually();
        }

        /// <summary>
        /// Sets texts of this combo box. Any previous texts will be removed.
        /// </summary>
        /// <param name="strings">The text array to be set.</param>
        public void SetRawTexts(IEnumerable<string> strings)
        {
            if (strings == null)
                return;

            // Converting once lets the input be enumerated a single time, and an existing array is
            // used as it is.
            string[] stringsArray = strings as string[] ?? strings.ToArray();

            IntervalMapper.ClearIntervals();

            for (int j = 0; j < stringsArray.Length; j++)
            {
                // Each string gets an interval covering only its own index. For example, ["A","B"]
                // becomes (0,0,"A") and (1,1,"B").
                IntervalMapper.AddInterval(j, j, stringsArray[j]);
            }

            // Assigning Texts pushes the strings into the control and reselects the item that
            // matches Value.
            Texts = new BindingList<string>(stringsArray);
        }

        protected override void Dispose(bool disposing)
        {
            // m_Disposed makes a repeated Dispose skip the cleanup while still calling the base.
            if (disposing && m_Disposed == false)
            {
                m_MultiTextLogicCF.DisposeDisposable();

                if (m_StringIntervalMapper != null)
                    m_StringIntervalMapper.Dispose();

                // Unsubscribing from both events stops the hosted control from calling back into
                // this disposed host.
                if (ACF != null)
                {
                    ACF.SelectedValueChanged -= ACF_SelectedValueChanged;
                    HostedControl.LostFocus -= HostedControl_LostFocus;
                }

                m_Disposed = true;
            }

            base.Dispose(disposing);
        }

        protected override System.Windows.Forms.Control CreateHostedControl()
        {
            // Resolves the platform's ITouchComboBox. The as-cast yields null if the created
            // object is not a Windows Forms control.
            return ServiceContainerCF.GetService<IPlatformFactoryService>().Create<ITouchComboBox>() as System.Windows.Forms.Control;
        }

        protected override void OnResize(EventArgs e)
        {
            // Keeps each item as tall as the control, so one row fills the collapsed box.
            if (!PeldevioDesignerProperties.IsInDesignMode && AutoSizeItemHeight)
                ItemHeight = Height;

            base.OnResize(e);
        }

        protected override void EndInit()
        {
            base.EndInit();

            if (!PeldevioDesignerProperties.IsInDesignMode && AutoSizeItemHeight)
                ItemHeight = Height;

            // Passes the mapper to the helper again after initialization. Reading IntervalMapper
            // creates an empty mapper if none was set.
            m_MultiTextLogicCF.StringIntervalMapper = IntervalMapper;
        }

        private void HostedControl_LostFocus(object sender, EventArgs e)
        {
            // Raises the host's own LostFocus when the hosted control loses focus, so subscribers
            // to the host see focus loss inside it.
            OnLostFocus(e);
        }

        private void OnValueChanged()
        {
            if (SelectedValueChanged != null)
                SelectedValueChanged(this, EventArgs.Empty);
        }

        private void ACF_SelectedValueChanged(object sender, EventArgs e)
        {
            // Ignored while the Texts setter repopulates the control.
            if (m_DoSetValue == false)
                return;

            // The helper derives the value from the new selection before listeners are told about
            // the change.
            m_MultiTextLogicCF.SetValueBasedOnSelection();
            OnValueChanged();
        }

        private void UpdateSelectedItemBasedOnValue()
        {
            m_MultiTextLogicCF.UpdateSelectedItemBasedOnValue();
        }

        #region INotifyPropertyChanged Implementation

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { m_NotifyPropertyChangedHelper.PropertyChanged += value; }
            remove { m_NotifyPropertyChangedHelper.PropertyChanged -= value; }
        }

        #endregion

        #region IValue implementations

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

        event EventHandler<ValueChangedEventArgs> IValue.ValueChange
        {
            add
            {
            }
            remove
            {
            }
        }

        #endregion

        #region IValueSelector implementation

        [PeldevioBrowsable(false)]
        public object SelectedItem
        {
            get { return ACF.SelectedItem; }
            set
            {
                // Assigning after disposal is ignored, so the call does not reach the hosted
                // control.
                if (IsDisposed)
                    return;
                ACF.SelectedItem = value;
            }
        }

        /// <summary>
        /// Reports the host's initialization state through the selector interface.
        /// </summary>
        bool IValueSelector.IsInitialized { get { return m_IsInitialized; } }

        public void Add(object item)
        {
            // Items added here go straight to the hosted control and bypass the interval mapper
            // and the Texts list.
            ACF.Add(item);
        }

        public void Remove(object item)
        {
            ACF.Remove(item);
        }

        public void Clear()
        {
            // Clears the hosted control's items only. Texts and the interval mapper stay as they
            // were.
            ACF.Clear();
        }

        #endregion
    }
}
