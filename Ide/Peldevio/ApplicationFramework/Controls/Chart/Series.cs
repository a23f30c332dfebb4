/*
 * Wraps a TeeChart series as a WPF element and pushes its X and Y values, labels and colors into
 * the underlying chart series. When XValues or YValues change, or IsActive is turned back on, the
 * chart series is cleared and refilled with values trimmed to the lowest common size of the bound
 * data items. UpdateColors decides how values are added: a pie series with a non-empty ColorSet
 * gets one color per point, padded with red, and any other series gets plain adds. Data
 * connections are stored through a property binder obtained lazily from the service container. The
 * ISeries members convert between System.Drawing and WPF colors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Core.Api.Utilities;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Common.Converters;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Steema.TeeChart.WPF.Drawing;
using Steema.TeeChart.WPF.Styles;
using Core.Api.Service;
using Core.Controls.Api.Mappings;
using Shape = Steema.TeeChart.WPF.Drawing.Shape;

namespace Peldevio.ApplicationFramework.Controls.Chart
{
	[MappedCFType(typeof(SeriesCF))]
	[DefaultProperty("XValue")]
	public class Series : Visual, ISeries, ICloneable, IParentContainer, IDisplayName
	{
		#region DependencyProperties

		/// <summary>
		/// Changing X or Y values triggers a full refill of UISeries through UpdateUISeriesValues.
		/// </summary>
		public static readonly DependencyProperty XValuesProperty = DependencyProperty.Register(
			"XValues",
			typeof (VariantValue[]),
			typeof (Series),
			new UIPropertyMetadata(null, OnXValuesChanged));

		public static readonly DependencyProperty YValuesProperty = DependencyProperty.Register(
			"YValues",
			typeof(VariantValue[]), 
			typeof(Series), 
			new UIPropertyMetadata(null, OnYValuesChanged));

		public static readonly DependencyProperty YAxisTypeProperty = 
			DependencyProperty.Register("YAxisType", typeof (YAxisTypes), typeof (Series), new UIPropertyMetadata(YAxisTypes.Left));

		/// <summary>
		/// CoerceLabels runs before OnLabelsChanged, so the chart receives labels whose null
		/// entries have already been replaced by empty strings.
		/// </summary>
		public static readonly DependencyProperty LabelsProperty = 
			DependencyProperty.Register("Labels", typeof (LabelsList), typeof (Series), new UIPropertyMetadata(null, OnLabelsChanged, CoerceLabels));
		#endregion

		#region private members

		private readonly ILazy<IPropertyBinderFactory> binderFactory;
		private bool isActive;
		/// <summary>
		/// UpdateColors picks these add routines. The constructor sets only _addValues, so
		/// _addValuesAndXValues stays null until UpdateColors first runs, which happens whenever
		/// UISeries or ColorSet is assigned.
		/// </summary>
		private AddDelegate1 _addValues;
		private AddDelegate2 _addValuesAndXValues;
		private Steema.TeeChart.WPF.Styles.Series uiSeries;
		/// <summary>
		/// colorset is the caller's palette. colors caches its WPF conversion, padded to the needed
		/// length, and is cleared whenever ColorSet is replaced.
		/// </summary>
		private System.Drawing.Color[] colorset;
		private bool showLabels;
		private Color[] colors;
		private Color color;
		private int thickness;
		private string displayname;
		private int? size;
		private ChartHost m_parent;
		#endregion

		private delegate void AddDelegate1(double[] values);
		private delegate void AddDelegate2(double[] xValues, double[] yValues);

		public Series()
		{
			showLabels = true;
            Thickness = 1;
            _addValues = AddValues;
            binderFactory = ServiceContainerCF.GetServiceLazy<IPropertyBinderFactory>();
            isActive = true;
            Color = Colors.Red;
		}

		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		public bool IsActive
		{
			get { return isActive; }
			// Turning the series off leaves UISeries holding its last values. UpdateUISeriesValues
			// skips any value changes made while the series is off, and they are picked up here
			// when it is turned back on.
			set
			{
				if(isActive == value)
					return;

				isActive = value;
				if (isActive)
					UpdateUISeriesValues();
			}
		}

		public VariantValue[] XValues
		{
			get { return (VariantValue[]) GetValue(XValuesProperty); }
			set { SetValue(XValuesProperty, value); }
		}

		public VariantValue[] YValues
		{
			get { return (VariantValue[]) GetValue(YValuesProperty); }
			set { SetValue(YValuesProperty, value); }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected internal Steema.TeeChart.WPF.Styles.Series UISeries
		{
			get { return uiSeries; }
			// Assigning the chart series copies the current labels and mark visibility into it and
			// reselects the add routines, so a pie series has per-point coloring in place before
			// any values are loaded.
			set
			{
				uiSeries = value;
				ApplyLabels();
				ApplyShowLabels();
				UpdateColors();
			}
		}

		public Color Color
		{
			get { return color; }
			set { color = value; }
		}

		public System.Drawing.Color[] ColorSet
		{
			get { return colorset; }
			set
			{
				// Dropping the cache forces GetExtendedColorSet to rebuild from the new palette.
				colorset = value;
				colors = null;
				UpdateColors();
			}
		}

		[DefaultValue(1)]
		public int Thickness
		{
			get { return thickness; }
			set { thickness = value; }
		}

		public string DisplayName
		{
			get { return displayname; }
			set { displayname = value; }
		}

		[DefaultValue(null)]
		public virtual int? Size
		{
			get { return size; }
			set { size = value; }
		}

		#region IDataBindingclass support
		[DefaultValue(YAxisTypes.Left)]
		public virtual YAxisTypes YAxisType
		{
			get { return (YAxisTypes)GetValue(YAxisTypeProperty); }
			set { SetValue(YAxisTypeProperty, value); }
		}
		#endregion

		[Localizable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public LabelsList Labels
		{
			get { return (LabelsList)GetValue(LabelsProperty); }
			set { SetValue(LabelsProperty, value); }
		}

		public bool ShowLabels
		{
			get { return showLabels; }
			set
			{
				showLabels = value;
				ApplyShowLabels();
			}
		}

	    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	    public virtual string XValuesDataConnection
	    {
	        get { return GetBoundDataItemName(this, XValuesProperty); }
	        set { BindDataItem(value, this, XValuesProperty); }
	    }

	    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	    public virtual string YValuesDataConnection
	    {
	        get { return GetBoundDataItemName(this, YValuesProperty); }
	        set { BindDataItem(value, this, YValuesProperty); }
	    }

		protected virtual object Clone()
		{
			return CloneSeries();
		}

	    object ICloneable.Clone()
		{
			return Clone();
		}

		/// <summary>
		/// The values themselves are not copied. The clone is rebound to the same data items by
		/// name through its data connection setters, gets its own labels list and palette array,
		/// and has no parent or chart series.
		/// </summary>
		private ISeries CloneSeries()
		{
			ISeries series = new Series
			{
			    Color = ColorConverterFX.ConvertToFXColor(((ISeries)this).Color),
                ColorSet = ((ISeries)this).ColorSet == null ? null : ((ISeries)this).ColorSet.ToArray(),
			    IsActive = IsActive,
			    DisplayName = DisplayName,
                ShowLabels = ShowLabels,
			    YValuesDataConnection = YValuesDataConnection,
			    Size = Size,
			    Thickness = Thickness,
			    XValuesDataConnection = XValuesDataConnection,
			    Labels = Labels != null ? new LabelsList(Labels.ToList()) : null,
			    YAxisType = YAxisType,
			};
			return series;
		}

		private static void OnXValuesChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			((Series)sender).UpdateUISeriesValues();
		}

		private static void OnYValuesChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			((Series)sender).UpdateUISeriesValues();
		}

		private static void OnLabelsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			((Series) sender).ApplyLabels();
		}

		/// <summary>
		/// Null entries are replaced in the incoming list itself, not in a copy, so ["a", null]
		/// becomes ["a", ""].
		/// </summary>
		private static object CoerceLabels(DependencyObject sender, object value)
		{
			var labels = value as LabelsList;
			if(labels == null)
				return null;
			for( int i = 0; i < labels.Count; i++)
				if(labels[i] == null)
					labels[i] = string.Empty;
			return labels;
		}

		/// <summary>
		/// Without a chart series, the parent chart is asked to update the labels for this series
		/// instead; with neither, nothing happens.
		/// </summary>
		private void ApplyLabels()
		{
			if(UISeries != null)
			{
				UISeries.Labels.Clear();
				if(Labels != null)
					UISeries.Labels.AddRange(Labels);
				return;
			}
			IChart chart = Parent;
			if(chart != null)
				chart.UpdateLabels(this);
		}

		private void ApplyShowLabels()
		{
			if(UISeries != null)
				UISeries.Marks.Visible = (bool)(ShowLabels);
		}

		#region private helper
		/// <summary>
		/// Refills the chart series from scratch: X values, Y values and per-point colors are
		/// cleared, then at most the lowest common size is taken from each array. Nothing is added
		/// unless XValues is set, and with XValues but no YValues the X array is passed alone as
		/// the value list. Example: 10 X values, 8 Y values and a common size of 8 add 8 pairs.
		/// </summary>
		internal void UpdateUISeriesValues()
		{
		    if (!isActive)
		        return;
			if(UISeries == null)
				return;
		    UISeries.XValues.Clear();
            UISeries.Colors.Clear();
            UISeries.YValues.Clear();
		    int i = GetLowestCommonSize();
            if (XValues != null)
            {
                double[] xValues = XValues.Select(v => (double)v.Double).Take(i).ToArray();
                if (YValues != null)
                {
                    double[] yValues = YValues.Select(v => (double)v.Double).Take(i).ToArray();
                    _addValuesAndXValues(xValues, yValues);
                }
                else
                    _addValues(xValues);
            }
		}
		/// <summary>
		/// The size comes from the bound global data item's ArraySize, or is 0 when there is no
		/// binder, proxy or global item.
		/// </summary>
		private int GetSize(DependencyObject o, DependencyProperty p)
		{
			IGlobalDataItem item = GetDataItem(o, p);
			if(item != null)
				return item.ArraySize;
			return 0;
		}

	    /// <summary>
	    /// Per-property sizes from GetSize are handed to SeriesCF, which combines them into the
	    /// count that UpdateUISeriesValues uses.
	    /// </summary>
	    protected virtual int GetLowestCommonSize()
	    {
	        return SeriesCF.GetLowestCommonSize(this,obj => GetSize((DependencyObject)obj, XValuesProperty),obj => GetSize((DependencyObject)obj, YValuesProperty));
	    }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	    internal virtual ChartHost Parent
	    {
	        get { return m_parent; }
	        set { m_parent = value; }
	    }

	    /// <summary>
	    /// Without a WPF property binder, the connection name is dropped without any error.
	    /// </summary>
	    private void BindDataItem(string dataItemName, DependencyObject sender, DependencyProperty dp)
		{
			IPropertyBinderWpf propertyBinder = binderFactory.Value.GetPropertyBinder(sender) as IPropertyBinderWpf;
			if (propertyBinder == null)
				return;

			propertyBinder.BindToDataItem(sender, dp, dataItemName, null);
		}

		private string GetBoundDataItemName(DependencyObject sender, DependencyProperty dp)
		{
			IPropertyBinderWpf binder = binderFactory.Value.GetPropertyBinder(sender) as IPropertyBinderWpf;
			if (binder == null)
				return string.Empty;

			return binder.GetBoundDataItemName(sender, dp);
		}

		/// <summary>
		/// Returns null if the binder, its proxy or a global data item is missing, and GetSize
		/// treats that as size 0.
		/// </summary>
		private IGlobalDataItem GetDataItem(DependencyObject sender, DependencyProperty dp)
		{
			IPropertyBinderWpf binder = binderFactory.Value.GetPropertyBinder(sender) as IPropertyBinderWpf;
			if (binder == null)
				return null;
			IDataItemProxy proxy = binder.GetNonRefreshedDataItemProxy(sender, dp);
			if (proxy == null)
				return null;

			return proxy.DataItem as IGlobalDataItem;
		}

		/// <summary>
		/// Returns enougth color values to support the number of colors required
		/// </summary>
		/// <param name="requiredColors"></param>
		/// <returns></returns>
		private Color[] GetExtendedColorSet(int requiredColors)
		{
            // The cache is reused when it already has enough entries, so it may be longer than
            // requested; otherwise the palette is converted and padded with red. Example: a
            // 3-color palette with 5 required gives 3 converted colors plus 2 red, and a later
            // request for 2 returns the cached 5.
            if (colors == null || colors.Length < requiredColors)
			    colors = ColorSet.Select(ColorConverterFX.ConvertToFXColor).Concat(Enumerable.Repeat(Colors.Red, Math.Max(0, requiredColors - ColorSet.Length))).ToArray();
			return colors;
		}

		private void LoadPieShapeData(double[] values)
		{
			// On the pie path, each value is added with its own color from the extended palette.
			Color[] colors = GetExtendedColorSet(values.Length);
			for (int i=0;i<values.Length;i+=1)
				UISeries.Add(values[i],colors[i]);
		}

		private void LoadContoursShapeData(double[] xValues, double[] values)
		{
		    // On the pie path with X values, the palette is sized by the X count and each Y value
		    // is read at the same index as its X value.
		    Color[] colors = GetExtendedColorSet(xValues.Length);
			for (int i = 0; i < xValues.Length; i += 1)
				UISeries.Add(xValues[i], values[i],colors[i]);
		}

        private void AddValues(double[] values)
        {
            UISeries.Add(values);
        }

        private void AddValues(double[] xValues,double[] values)
		{
			UISeries.Add((System.Array)xValues,(System.Array)values);
		}

		/// <summary>
		/// Per-point coloring is used only when UISeries is a Pie and ColorSet has at least one
		/// entry. In every other case, including a null UISeries, the plain add overloads are
		/// chosen.
		/// </summary>
		private void UpdateColors()
		{
			System.Drawing.Color[] currentColors = ColorSet;
			if ((currentColors == null || currentColors.Length == 0)
                || !(UISeries is Steema.TeeChart.WPF.Styles.Pie))
			{
				_addValues = AddValues;
				_addValuesAndXValues = AddValues;
			}
			else
			{
				_addValues = LoadPieShapeData;
				_addValuesAndXValues = LoadContoursShapeData;
			}
		}
		#endregion

		#region ISeries

		bool ISeries.IsActive
		{
			get { return IsActive; }
			set { IsActive = value; }
		}

		/// <summary>
		/// Converts between System.Drawing and WPF colors so that ISeries callers work only with
		/// System.Drawing colors.
		/// </summary>
		System.Drawing.Color ISeries.Color
		{
			get { return ColorConverterFX.ConvertFromFXColor(Color); }
			set { Color = ColorConverterFX.ConvertToFXColor(value); }
		}

		System.Drawing.Color[] ISeries.ColorSet
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return ColorSet; }
			[System.Diagnostics.DebuggerStepThrough]
			set { ColorSet = value; }
		}

		int ISeries.Thickness
		{
			get { return Thickness; }
			set { Thickness = value; }
		}

		string ISeries.DisplayName
		{
			get { return DisplayName; }
			set { DisplayName = value; }
		}

		VariantValue[] ISeries.XValues
		{
			get { return XValues; }
			set { XValues = value; }
		}

		VariantValue[] ISeries.YValues
		{
			get { return YValues; }
			set { YValues = value; }
		}

		string ISeries.XValuesDataConnection
		{
			get { return XValuesDataConnection; }
			set { XValuesDataConnection = value; }
		}

		string ISeries.YValuesDataConnection
		{
			get { return YValuesDataConnection; }
			set { YValuesDataConnection = value; }
		}

		YAxisTypes ISeries.YAxisType
		{
			get { return YAxisType; }
			set { YAxisType = value; }
		}

		LabelsList ISeries.Labels
		{
			get { return Labels; }
			set { Labels = value; }
		}

		bool ISeries.ShowLabels
		{
			get { return ShowLabels; }
			set { ShowLabels = value; }
		}

		int? ISeries.Size
		{
			get { return Size; }
			set { Size = value; }
		}

		int ISeries.GetLowestCommonSize()
		{
			return GetLowestCommonSize();
		}

		#endregion

		/// <summary>
		/// Exposes the host chart as the container for code that only knows IParentContainer.
		/// </summary>
		object IParentContainer.Parent
		{
			get { return Parent; }
		}

		string IDisplayName.DisplayName
		{
			get { return DisplayName; }
		}
	}
}
