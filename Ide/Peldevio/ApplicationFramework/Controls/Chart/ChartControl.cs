/*
 * Hosts a TeeChart WPF TChart as the content of a ContentControl and exposes its header, axes,
 * grids, fonts, colors, zoom and pan through public properties and through the IChart interface,
 * whose explicit members forward to them. Most properties write straight through to the TChart,
 * while axis bounds, font flags, font name and chart type are kept in fields and then pushed to
 * the chart. The SeriesList holds the model series: SetChartType rebuilds the TChart's series from
 * it in list order, and CreateSampleData refills them with generated values, so chart series
 * positions match model indexes. An _isInitialized flag, cleared by BeginInit and set by EndInit,
 * defers font, color and series-rebuild work until initialization ends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Common.Converters;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Steema.TeeChart.WPF;
using Steema.TeeChart.WPF.Drawing;
using Steema.TeeChart.WPF.Styles;
using MediaColor = System.Windows.Media.Color;
using MediaColors = System.Windows.Media.Colors;
using MediaSolidColorBrush = System.Windows.Media.SolidColorBrush;
using MediaBrush = System.Windows.Media.Brush;

namespace Peldevio.ApplicationFramework.Controls.Chart
{
	public class ChartControl :
		System.Windows.Controls.ContentControl,
		IChart
	{
		public const string DefaultHeader = "Chart";

		private const int _maxChartLines = 2;

		private const int _minXAxisLabelAngle = 90;

		private const int _minLegendXLabelAngle = 110;

		/// <summary>
		/// The wrapped chart, created once in the constructor and shown as Content; nearly every
		/// property reads or writes it directly.
		/// </summary>
		private readonly TChart _chart;

		/// <summary>
		/// Model series, also exposed as Series; chart series are rebuilt from it in the same
		/// order, which UpdateLabels relies on to match them by index.
		/// </summary>
		private readonly SeriesList _seriesList;

		private ChartType _type;

		/// <summary>
		/// False during construction until most setup is done, and between BeginInit and EndInit;
		/// VisitChartFonts, UpdateChartColors and SetChartType do nothing while it is false.
		/// </summary>
		private bool _isInitialized;

		private bool _isActive;

		private bool _isBold;

		private bool _isItalic;

		private bool _isUnderline;

		private string _fontName;

		/// <summary>
		/// The axis bound fields hold values as last set by the caller; the axis itself receives
		/// the result of ChartControlCF.CoerceMinimumMaximumValue, so field and axis may differ.
		/// </summary>
		private double _y1AxisMaximum;

		private double _y1AxisMinimum;

		private double _y2AxisMaximum;

		private double _y2AxisMinimum;

		private double _xAxisMaximum;

		private double _xAxisMinimum;

		private bool _isView3D;

		/// <summary>
		/// Overrides the Foreground and FontSize metadata for this type so that changes to these
		/// inherited WPF properties reach the chart's fonts.
		/// </summary>
		static ChartControl()
		{
			System.Windows.Controls.Control.ForegroundProperty.OverrideMetadata(typeof(ChartControl),
				new System.Windows.FrameworkPropertyMetadata(OnForegroundChanged));

			System.Windows.Controls.Control.FontSizeProperty.OverrideMetadata(typeof(ChartControl),
				new System.Windows.FrameworkPropertyMetadata(OnFontSizeChanged));
		}

		/// <summary>
		/// Order matters here. _isActive is set through its field because the IsActive setter loops
		/// over Series, which stays null until _seriesList is created below. FontSize is assigned
		/// while _isInitialized is false, so the change callback's font visit is skipped. The flag
		/// is then set so that the ChartType assignment can reach SetChartType when it changes the
		/// type, and so that FontName is copied into every visited font.
		/// </summary>
		public ChartControl()
		{
			_chart = new TChart();

			_chart.Walls.Back.Visible = false;

			_chart.Panel.Visible = false;

			Content = _chart;

			Header = DefaultHeader;

			_chart.Walls.Left.Color = MediaColors.Gray;

			_chart.Walls.Bottom.Color = MediaColors.Gray;

			// Minor grid lines are hidden on each axis the chart has.
			for (var i = 0; i < _chart.Axes.Count; i++)
			{
				_chart.Axes[i].MinorGrid.Visible = false;
			}

			IsView3D = false;

			_isActive = true;

			IsY1AxisVisible = true;

			_seriesList = new SeriesList();

			FontSize = _chart.Header.Font.Size;

			IsY2AxisVisible = false;

			_isInitialized = true;

			this.ChartType = ChartType.Bar;

			FontName = _chart.Header.Font.Name;
		}

		/// <summary>
		/// Propagates the flag to each model series; the equality check skips the loop when nothing
		/// changes.
		/// </summary>
		[DisplayName("Property_IsActive")]
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		public bool IsActive
		{
			get { return _isActive; }
			set
			{
				if (_isActive == value)
				{
					return;
				}

				_isActive = value;
				foreach (ISeries series in Series)
				{
					series.IsActive = _isActive;
				}
			}
		}

		[PeldevioLocalizable(true)]
		[DisplayName("Property_Header")]
		public string Header
		{
			get { return _chart == null ? string.Empty : _chart.Header.Text; }
			set
			{
				if (_chart == null)
				{
					return;
				}

				_chart.Header.Text = value;
			}
		}

		[DefaultValue(false)]
		[DisplayName("Property_IsView3D")]
		public bool IsView3D
		{
			get { return _isView3D; }
			// Turning 3D on reapplies the fixed perspective, elevation, rotation and orthogonal
			// values each time. Turning it off only disables View3D and leaves those values on the
			// aspect.
			set
			{
				_isView3D = value;
				_chart.Aspect.View3D = value;
				if (_isView3D)
				{
					_chart.Aspect.Perspective = 50;
					_chart.Aspect.Elevation = 345;
					_chart.Aspect.Orthogonal = true;
					_chart.Aspect.Rotation = 345;
				}
			}
		}

		[DefaultValue(true)]
		[DisplayName("Property_IsXAxisGridVisible")]
		public bool IsXAxisGridVisible
		{
			get { return _chart.Axes.Bottom.Grid.Visible; }
			set { _chart.Axes.Bottom.Grid.Visible = value; }
		}

		[DefaultValue(true)]
		[DisplayName("Property_IsY1AxisGridVisible")]
		public bool IsY1AxisGridVisible
		{
			get { return _chart.Axes.Left.Grid.Visible; }
			set { _chart.Axes.Left.Grid.Visible = value; }
		}

		[DefaultValue(true)]
		[DisplayName("Property_IsY2AxisGridVisible")]
		public bool IsY2AxisGridVisible
		{
			get { return _chart.Axes.Right.Grid.Visible; }
			set { _chart.Axes.Right.Grid.Visible = value; }
		}

		[DefaultValue(true)]
		[DisplayName("Property_IsScaleVisible")]
		public bool IsScaleVisible
		{
			// The getter reads only the left axis pen, while the setter shows or hides ticks,
			// labels, pen and minor ticks on all axes together.
			get { return _chart.Axes.Left.AxisPen.Visible; }
			set
			{
				for (var i = 0; i < _chart.Axes.Count; i++)
				{
					_chart.Axes[i].Ticks.Visible = value;
					_chart.Axes[i].Labels.Visible = value;
					_chart.Axes[i].AxisPen.Visible = value;
					_chart.Axes[i].MinorTicks.Visible = value;
				}
			}
		}

		[DefaultValue(true)]
		[DisplayName("Property_IsLegendVisible")]
		public bool IsLegendVisible
		{
			get { return _chart.Legend.Visible; }
			set { _chart.Legend.Visible = value; }
		}

		[DefaultValue(true)]
		[DisplayName("Property_IsHeaderVisible")]
		public bool IsHeaderVisible
		{
			get { return _chart.Header.Visible; }
			set { _chart.Header.Visible = value; }
		}

		[DefaultValue(true)]
		[DisplayName("Property_IsY1AxisVisible")]
		public bool IsY1AxisVisible
		{
			get { return _chart.Axes.Left.Visible; }
			set { _chart.Axes.Left.Visible = value; }
		}

		[DefaultValue(false)]
		[DisplayName("Property_IsY2AxisVisible")]
		public bool IsY2AxisVisible
		{
			get { return _chart.Axes.Right.Visible; }
			set { _chart.Axes.Right.Visible = value; }
		}

		[DefaultValue(true)]
		[DisplayName("Property_IsY1AxisAutomatic")]
		public bool IsY1AxisAutomatic
		{
			get { return _chart.Axes.Left.Automatic; }
			// When switched to manual, the stored bounds are pushed through the coercion helper
			// again, maximum first and then minimum, each checked against the other stored bound.
			// The chart is invalidated in both cases.
			set
			{
				_chart.Axes.Left.Automatic = value;

				if (!value)
				{
					_chart.Axes.Left.Maximum = ChartControlCF.CoerceMinimumMaximumValue(this, Y1AxisMaximum,
						it => it.Y1AxisMaximum, (it, max) => max < it.Y1AxisMinimum);

					_chart.Axes.Left.Minimum = ChartControlCF.CoerceMinimumMaximumValue(this, Y1AxisMinimum,
						it => it.Y1AxisMinimum, (it, min) => min > it.Y1AxisMaximum);
				}

				UpdateView();
			}
		}

		[DefaultValue(true)]
		[DisplayName("Property_IsY2AxisAutomatic")]
		public bool IsY2AxisAutomatic
		{
			get { return _chart.Axes.Right.Automatic; }
			// Same pattern as IsY1AxisAutomatic, applied to the right axis and the Y2 bounds.
			set
			{
				_chart.Axes.Right.Automatic = value;

				if (!value)
				{
					_chart.Axes.Right.Maximum = ChartControlCF.CoerceMinimumMaximumValue(this, Y2AxisMaximum,
						it => it.Y2AxisMaximum, (it, max) => max < it.Y2AxisMinimum);

					_chart.Axes.Right.Minimum = ChartControlCF.CoerceMinimumMaximumValue(this, Y2AxisMinimum,
						it => it.Y2AxisMinimum, (it, min) => min > it.Y2AxisMaximum);
				}

				UpdateView();
			}
		}

		[DefaultValue(0d)]
		[DisplayName("Property_Y1AxisMaximum")]
		public double Y1AxisMaximum
		{
			get { return _y1AxisMaximum; }
			// The raw value is stored before coercion, so the predicate compares it against the
			// stored minimum. For example, with Y1AxisMinimum at 10, setting 5 makes max < min
			// true and hands that case to the helper. An equal value returns early and leaves the
			// axis as it is.
			set
			{
				if (_y1AxisMaximum == value)
				{
					return;
				}

				_y1AxisMaximum = value;
				_chart.Axes.Left.Maximum = ChartControlCF.CoerceMinimumMaximumValue(this, value,
					it => it.Y1AxisMaximum, (it, max) => max < it.Y1AxisMinimum);
			}
		}

		[DefaultValue(0d)]
		[DisplayName("Property_Y1AxisMinimum")]
		public double Y1AxisMinimum
		{
			get { return _y1AxisMinimum; }
			// Mirror of Y1AxisMaximum: here the predicate is true when the new minimum exceeds the
			// stored maximum.
			set
			{
				if (_y1AxisMinimum == value)
				{
					return;
				}

				_y1AxisMinimum = value;
				_chart.Axes.Left.Minimum = ChartControlCF.CoerceMinimumMaximumValue(this, value,
					it => it.Y1AxisMinimum, (it, min) => min > it.Y1AxisMaximum);
			}
		}

		[DefaultValue(0d)]
		[DisplayName("Property_Y2AxisMaximum")]
		public double Y2AxisMaximum
		{
			get { return _y2AxisMaximum; }
			// Same pattern as the Y1 bounds, written to the right axis.
			set
			{
				if (_y2AxisMaximum == value)
				{
					return;
				}

				_y2AxisMaximum = value;
				_chart.Axes.Right.Maximum = ChartControlCF.CoerceMinimumMaximumValue(this, value,
					it => it.Y2AxisMaximum, (it, max) => max < it.Y2AxisMinimum);
			}
		}

		[DefaultValue(0d)]
		[DisplayName("Property_Y2AxisMinimum")]
		public double Y2AxisMinimum
		{
			get { return _y2AxisMinimum; }
			set
			{
				if (_y2AxisMinimum == value)
				{
					return;
				}

				_y2AxisMinimum = value;
				_chart.Axes.Right.Minimum = ChartControlCF.CoerceMinimumMaximumValue(this, value,
					it => it.Y2AxisMinimum, (it, min) => min > it.Y2AxisMaximum);
			}
		}

		[DefaultValue(true)]
		[DisplayName("Property_IsXAxisVisible")]
		public bool IsXAxisVisible
		{
			get { return _chart.Axes.Bottom.Visible; }
			set { _chart.Axes.Bottom.Visible = value; }
		}

		[DefaultValue(true)]
		[DisplayName("Property_IsXAxisAutomatic")]
		public bool IsXAxisAutomatic
		{
			get { return _chart.Axes.Bottom.Automatic; }
			// Same pattern as IsY1AxisAutomatic, applied to the bottom axis and the X bounds.
			set
			{
				_chart.Axes.Bottom.Automatic = value;

				if (!value)
				{
					_chart.Axes.Bottom.Maximum = ChartControlCF.CoerceMinimumMaximumValue(this, XAxisMaximum,
						it => it.XAxisMaximum, (it, max) => max < it.XAxisMinimum);

					_chart.Axes.Bottom.Minimum = ChartControlCF.CoerceMinimumMaximumValue(this, XAxisMinimum,
						it => it.XAxisMinimum, (it, min) => min > it.XAxisMaximum);
				}

				UpdateView();
			}
		}


		[DefaultValue(0d)]
		[DisplayName("Property_XAxisMaximum")]
		public double XAxisMaximum
		{
			get { return _xAxisMaximum; }
			set
			{
				if (_xAxisMaximum == value)
				{
					return;
				}

				_xAxisMaximum = value;
				_chart.Axes.Bottom.Maximum = ChartControlCF.CoerceMinimumMaximumValue(this, value,
					it => it.XAxisMaximum, (it, max) => max < it.XAxisMinimum);
			}
		}

		[DefaultValue(0d)]
		[DisplayName("Property_XAxisMinimum")]
		public double XAxisMinimum
		{
			get { return _xAxisMinimum; }
			set
			{
				if (_xAxisMinimum == value)
				{
					return;
				}

				_xAxisMinimum = value;
				_chart.Axes.Bottom.Minimum = ChartControlCF.CoerceMinimumMaximumValue(this, value,
					it => it.XAxisMinimum, (it, min) => min > it.XAxisMaximum);
			}
		}

		[DisplayName("Property_ChartType")]
		[DefaultValue(ChartType.Bar)]
		public ChartType ChartType
		{
			get { return _type; }
			// A new type discards and rebuilds all chart series through SetChartType; an unchanged
			// value does nothing.
			set
			{
				if (_type == value)
				{
					return;
				}

				_type = value;
				SetChartType();
			}
		}

		[DefaultValue(false)]
		public bool IsBold
		{
			get { return _isBold; }
			// Before initialization ends, only the field changes, because VisitChartFonts returns
			// early and EndInit reapplies just the font size.
			set
			{
				if (_isBold == value)
				{
					return;
				}

				_isBold = value;
				VisitChartFonts(it => it.Bold = _isBold);
			}
		}

		[DefaultValue(false)]
		public bool IsItalic
		{
			get { return _isItalic; }
			set
			{
				if (_isItalic == value)
				{
					return;
				}

				_isItalic = value;
				VisitChartFonts(it => it.Italic = _isItalic);
			}
		}

		[DefaultValue(false)]
		public bool IsUnderline
		{
			get { return _isUnderline; }
			set
			{
				if (_isUnderline == value)
				{
					return;
				}

				_isUnderline = value;
				VisitChartFonts(it => it.Underline = _isUnderline);
			}
		}

		public string FontName
		{
			get { return _fontName; }
			// Applied alike to the header, axis title, axis label and legend fonts; the
			// constructor seeds it from the header font name.
			set
			{
				if (_fontName == value)
				{
					return;
				}

				_fontName = value;
				VisitChartFonts(it => it.Name = _fontName);
			}
		}

		public MediaColor ScaleColor
		{
			get { return _chart.Axes.Left.AxisPen.Color; }
			// The getter reflects only the left axis pen. The setter colors the pen, ticks and
			// minor ticks on every axis, but not the labels, which follow Foreground.
			set
			{
				for (var i = 0; i < _chart.Axes.Count; i++)
				{
					_chart.Axes[i].AxisPen.Color = value;
					_chart.Axes[i].Ticks.Color = value;
					_chart.Axes[i].MinorTicks.Color = value;
				}
			}
		}

		[DisplayName("Property_XAxisGridColor")]
		public MediaColor XAxisGridColor
		{
			get { return _chart.Axes.Bottom.Grid.Color; }
			set { _chart.Axes.Bottom.Grid.Color = value; }
		}

		[DisplayName("Property_Y1AxisGridColor")]
		public MediaColor Y1AxisGridColor
		{
			get { return _chart.Axes.Left.Grid.Color; }
			set { _chart.Axes.Left.Grid.Color = value; }
		}

		[DisplayName("Property_Y2AxisGridColor")]
		public MediaColor Y2AxisGridColor
		{
			get { return _chart.Axes.Right.Grid.Color; }
			set { _chart.Axes.Right.Grid.Color = value; }
		}

		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
		[DisplayName("Property_Series")]
		public SeriesList Series => _seriesList;

		/// <summary>
		/// Both indexers defer to SeriesList for lookup, by position or by name.
		/// </summary>
		public ISeries this[int index] => Series[index];

		public ISeries this[string name] => Series[name];

		#region ISupportInitialize

		/// <summary>
		/// Clearing the flag defers font, color and chart-type work while properties are loaded in
		/// bulk.
		/// </summary>
		public override void BeginInit()
		{
			base.BeginInit();

			_isInitialized = false;
		}

		/// <summary>
		/// The flag is set first because each helper that follows checks it. Font size, series and
		/// foreground color are then applied once. The cast requires Foreground to be a
		/// SolidColorBrush at this point, whereas OnForegroundChanged ignores other brushes.
		/// </summary>
		public override void EndInit()
		{
			_isInitialized = true;

			VisitChartFonts(SetChartFontSize);

			SetChartType();

			UpdateChartColors(((MediaSolidColorBrush)Foreground).Color);

			base.EndInit();
		}

		#endregion

		#region Public functions

		/// <summary>
		/// Passes 120 percent to the chart's zoom; ZoomOut passes 80, and ResetView undoes zooming
		/// through Zoom.Undo.
		/// </summary>
		public void ZoomIn()
		{
			_chart.Zoom.ZoomPercent(120);
		}

		public void ZoomOut()
		{
			_chart.Zoom.ZoomPercent(80);
		}

		public void ResetView()
		{
			_chart.Zoom.Undo();
		}

		/// <summary>
		/// Panning only acts after a zoom; an unzoomed chart is left unchanged. The bottom axis
		/// scrolls by -20 here and by +20 in PanRight.
		/// </summary>
		public void PanLeft()
		{
			if (!_chart.Zoom.Zoomed)
			{
				return;
			}

			_chart.Axes.Bottom.Scroll(-20, false);
		}

		public void PanRight()
		{
			if (!_chart.Zoom.Zoomed)
			{
				return;
			}

			_chart.Axes.Bottom.Scroll(20, false);
		}

		/// <summary>
		/// Vertical panning scrolls the left and right axes by the same amount, so both vertical
		/// scales move together.
		/// </summary>
		public void PanUp()
		{
			if (_chart.Zoom.Zoomed)
			{
				_chart.Axes.Left.Scroll(20, false);
				_chart.Axes.Right.Scroll(20, false);
			}
		}

		public void PanDown()
		{
			if (_chart.Zoom.Zoomed)
			{
				_chart.Axes.Left.Scroll(-20, false);
				_chart.Axes.Right.Scroll(-20, false);
			}
		}

		#endregion

		#region Non-public functions

		/// <summary>
		/// Configures the shared generator and then adds its samples to the chart series. For Y1,
		/// the range is set only when the axis is manual, so an automatic Y1 series keeps whatever
		/// range the generator last had; in CreateSampleData that can be 0 to 100, left over from
		/// an earlier Y2 series. Any other axis type starts from 0 to 100, which the Y2 bounds
		/// replace when Y2 is manual.
		/// </summary>
		private void FillData(YAxisTypes type, int count, SampleDataGenerator gen, Steema.TeeChart.WPF.Styles.Series series, ISeries iseries)
		{
			gen.NumberOfSamples = count;

			if (type == YAxisTypes.Y1Axis)
			{
				if (IsY1AxisAutomatic == false)
				{
					gen.Minimum = Y1AxisMinimum;
					gen.Maximum = Y1AxisMaximum;
				}
			}
			else
			{
				gen.Maximum = 100;
				gen.Minimum = 0;

				if (type == YAxisTypes.Y2Axis)
				{
					if (IsY2AxisAutomatic == false)
					{
						gen.Minimum = Y2AxisMinimum;
						gen.Maximum = Y2AxisMaximum;
					}
				}
			}

			double[] samples;
			samples = gen.GenerateSample();

			// Pie series take one color per sample from the model's ColorSet. With 5 samples and a
			// 3-entry set, samples 3 and 4 fall back to red.
			if (series is Pie && iseries.ColorSet != null)
			{
				for (var i = 0; i < samples.Length; i++)
				{
					series.Add(samples[i], i < iseries.ColorSet.Length
						? ColorConverterFX.ConvertToFXColor(iseries.ColorSet[i])
						: MediaColors.Red);
				}
			}
			else
			{
				series.Add(samples);
			}
		}

		/// <summary>
		/// Replaces every chart series with generated values. Unlike SetChartType, it does not
		/// update the model series' UISeries link.
		/// </summary>
		protected virtual void CreateSampleData()
		{
			var gen = new SampleDataGenerator();

			var is3d = IsView3D;
			Steema.TeeChart.WPF.Styles.Series series;
			string[] yOldValues = null;

			if (Series.Count > 0)
			{
				_chart.Series.Clear();

				foreach (var iseries in Series)
				{
					series = CreateChartSeries(iseries);

					// CreateChartSeries has already set labels from the model. They are saved here
					// so they can be put back after FillData adds points, and the list is cleared
					// before they are restored.
					yOldValues = series.Labels.ToArray();

					FillData(iseries.YAxisType, iseries.GetLowestCommonSize(), gen, series, iseries);

					series.Labels.Clear();

					if (yOldValues != null && yOldValues.Length != 0)
					{
						series.Labels.AddRange(yOldValues);
					}

					series.Marks.Visible = iseries.ShowLabels;
					_chart.Series.Add(series);
				}
			}
			else
			{
				// With no model series, one series of 15 points is added for each visible Y axis,
				// with each point colored separately; the second series goes on the right axis. A
				// new Series is passed as the model argument to FillData.
				if (IsY1AxisVisible)
				{
					series = CreateRealChartSeries();
					FillData(YAxisTypes.Y1Axis, 15, gen, series, new Series());
					series.Labels.Clear();
					series.ColorEach = true;
					_chart.Series.Add(series);
				}

				if (IsY2AxisVisible)
				{
					Steema.TeeChart.WPF.Styles.Series series2 = CreateRealChartSeries();
					FillData(YAxisTypes.Y2Axis, 15, gen, series2, new Series());
					series2.Labels.Clear();
					series2.ColorEach = true;
					series2.VertAxis = VerticalAxis.Right;
					_chart.Series.Add(series2);
				}
			}

			// Reassigning the saved value reruns the IsView3D setter, which reapplies the 3D
			// aspect settings when 3D is on.
			IsView3D = is3d;
		}

		/// <summary>
		/// Relies on chart series sharing the model list's order, so the model index picks the
		/// matching chart series; a series not in the list is ignored. Labels are replaced
		/// wholesale, without the truncation used in SetSeriesLabels, and the series is invalidated
		/// so it redraws.
		/// </summary>
		protected virtual void UpdateLabels(ISeries series)
		{
			var index = Series.IndexOf(series);
			if (index < 0)
			{
				return;
			}

			if (_chart == null)
			{
				return;
			}

			var uiSeries = _chart.Series[index];
			uiSeries.Labels.Clear();
			uiSeries.Labels.AddRange(series.Labels);
			uiSeries.Invalidate();
		}

		/// <summary>
		/// The WPF FontSize is converted to points by TextMeasurementHelper and then written to
		/// every visited chart font; before initialization the visit does nothing.
		/// </summary>
		private static void OnFontSizeChanged(System.Windows.DependencyObject dependencyObject,
			System.Windows.DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
		{
			var newValue = (double)dependencyPropertyChangedEventArgs.NewValue;
			var chartControl = (ChartControl)dependencyObject;
			var size = TextMeasurementHelper.FontSizeToPoints(newValue);
			chartControl.VisitChartFonts(it => it.Size = size);
		}

		/// <summary>
		/// Only solid brushes carry a single color that the chart fonts can use; other brushes are
		/// ignored.
		/// </summary>
		private static void OnForegroundChanged(System.Windows.DependencyObject dependencyObject,
			System.Windows.DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
		{
			if (!(dependencyPropertyChangedEventArgs.NewValue is MediaSolidColorBrush))
			{
				return;
			}

			var solidBrush = (MediaSolidColorBrush)dependencyPropertyChangedEventArgs.NewValue;
			var chartControl = (ChartControl)dependencyObject;
			chartControl.UpdateChartColors(solidBrush.Color);
		}

		/// <summary>
		/// Visits the header font, each axis's title and label fonts, and the legend font; series
		/// mark fonts are not visited.
		/// </summary>
		private void VisitChartFonts(Action<ChartFont> callback)
		{
			if (!_isInitialized)
			{
				return;
			}

			callback(_chart.Header.Font);

			for (var i = 0; i < _chart.Axes.Count; i++)
			{
				callback(_chart.Axes[i].Title.Font);
				callback(_chart.Axes[i].Labels.Font);
			}

			callback(_chart.Legend.Font);
		}

		/// <summary>
		/// Colors the header font and the axis title and label fonts; the legend font color is left
		/// as it is.
		/// </summary>
		private void UpdateChartColors(MediaColor color)
		{
			if (!_isInitialized)
			{
				return;
			}

			_chart.Header.Font.Color = color;

			for (var i = 0; i < _chart.Axes.Count; i++)
			{
				_chart.Axes[i].Title.Font.Color = color;
				_chart.Axes[i].Labels.Font.Color = color;
			}
		}

		/// <summary>
		/// Skipped in the designer and before initialization. Otherwise it clears the chart and
		/// rebuilds one chart series per model series in list order, links each model series to its
		/// chart series through UISeries, and lets the model push its values. The foreach casts
		/// items to the concrete Series class, so the list must hold only that type.
		/// </summary>
		private void SetChartType()
		{
			if (PeldevioDesignerProperties.IsInDesignMode)
			{
				return;
			}

			if (!_isInitialized)
			{
				return;
			}

			_chart.Series.Clear();

			foreach (Series series in Series)
			{
				var uiSeries = CreateChartSeries(series);
				_chart.Series.Add(uiSeries);
				series.UISeries = uiSeries;
				series.UpdateUISeriesValues();
			}

			UpdateScales();
		}

		/// <summary>
		/// Maps ChartType to the matching TeeChart style bound to the inner chart; a value without
		/// a case yields null.
		/// </summary>
		private Steema.TeeChart.WPF.Styles.Series CreateRealChartSeries()
		{
			switch (ChartType)
			{
				case ChartType.Area:
					return new Area(_chart.Chart);
				case ChartType.Bar:
					return new Bar(_chart.Chart);
				case ChartType.BarJoin:
					return new BarJoin(_chart.Chart);
				case ChartType.Donut:
					return new Donut(_chart.Chart);
				case ChartType.FastLine:
					return new FastLine(_chart.Chart);
				case ChartType.Histogram:
					return new Histogram(_chart.Chart);
				case ChartType.HorizontalArea:
					return new HorizArea(_chart.Chart);
				case ChartType.HorizontalLine:
					return new HorizLine(_chart.Chart);
				case ChartType.Kagi:
					return new Kagi(_chart.Chart);
				case ChartType.Line:
					return new Steema.TeeChart.WPF.Styles.Line(_chart.Chart);
				case ChartType.LinePoint:
					return new LinePoint(_chart.Chart);
				case ChartType.Pie:
					return new Pie(_chart.Chart);
				case ChartType.Points:
					return new Points(_chart.Chart);
				case ChartType.Radar:
					return new Radar(_chart.Chart);
				default:
					return null;
			}
		}

		/// <summary>
		/// Line-based styles get a pen width clamped to 1 through 8; for example, thickness 0
		/// becomes 1 and 12 becomes 8. Y axis types other than Y1 and Y2 keep the style's default
		/// vertical axis.
		/// </summary>
		private Steema.TeeChart.WPF.Styles.Series CreateChartSeries(ISeries series)
		{
			Steema.TeeChart.WPF.Styles.Series uiSeries = CreateRealChartSeries();

			if (uiSeries is BaseLine baseLine)
			{
				int thickness;
				thickness = Math.Max(1, Math.Min(8, series.Thickness));
				baseLine.LinePen.Width = thickness;
			}

			uiSeries.Color = ColorConverterFX.ConvertToFXColor(series.Color);

			switch (series.YAxisType)
			{
				case YAxisTypes.Y1Axis:
					uiSeries.VertAxis = VerticalAxis.Left;
					break;
				case YAxisTypes.Y2Axis:
					uiSeries.VertAxis = VerticalAxis.Right;
					break;
				default:
					break;
			}

			uiSeries.Title = series.DisplayName;

			SetSeriesLabels(series, uiSeries);

			return uiSeries;
		}

		/// <summary>
		/// Null or empty model labels leave the chart series' labels untouched. Otherwise only the
		/// first GetLowestCommonSize labels are copied; for example, 10 labels with a common size
		/// of 6 gives 6.
		/// </summary>
		private static void SetSeriesLabels(ISeries series, Steema.TeeChart.WPF.Styles.Series uiSeries)
		{
			var seriesLabels = series.Labels;
			if (seriesLabels == null || seriesLabels.Count <= 0)
			{
				return;
			}

			StringList labels;

			labels = new StringList();
			labels.AddRange(seriesLabels.Take(series.GetLowestCommonSize()).ToArray());
			uiSeries.Labels = labels;
		}

		/// <summary>
		/// Only the first chart series decides. When it is line-based, both vertical axes get an
		/// offset of 5 at each end; for other styles the offsets are not reset.
		/// </summary>
		private void UpdateScales()
		{
			if (_chart == null)
			{
				return;
			}

			if (_chart.Series == null)
			{
				return;
			}

			if (_chart.Axes == null)
			{
				return;
			}

			if (_chart.Axes.Left == null)
			{
				return;
			}

			if (_chart.Axes.Right == null)
			{
				return;
			}

			var sample = _chart.Series.OfType<Steema.TeeChart.WPF.Styles.Series>().FirstOrDefault();
			if (sample == null)
			{
				return;
			}

			var offset = 5;
			if (sample is BaseLine)
			{
				_chart.Axes.Left.MaximumOffset = offset;
				_chart.Axes.Left.MinimumOffset = offset;
				_chart.Axes.Right.MaximumOffset = offset;
				_chart.Axes.Right.MinimumOffset = offset;
			}
		}

		private void UpdateView()
		{
			_chart.Invalidate();
		}

		/// <summary>
		/// Used by EndInit through VisitChartFonts to apply the current FontSize, converted to
		/// points, to each font.
		/// </summary>
		private void SetChartFontSize(ChartFont font)
		{
			font.Size = TextMeasurementHelper.FontSizeToPoints(FontSize);
		}
		#endregion

		#region IChart interface

		/// <summary>
		/// The explicit IChart members forward to the public members, so the same equality checks,
		/// coercion and initialization gating apply.
		/// </summary>
		bool IChart.IsActive
		{
			get { return IsActive; }
			set { IsActive = value; }
		}

		ISeriesList IChart.Series => Series;

		ISeries IChart.this[int index] => this[index];

		ISeries IChart.this[string name] => this[name];

		string IChart.Header
		{
			get { return Header; }
			set { Header = value; }
		}

		bool IChart.IsView3D
		{
			get { return IsView3D; }
			set { IsView3D = value; }
		}

		bool IChart.IsXAxisGridVisible
		{
			get { return IsXAxisGridVisible; }
			set { IsXAxisGridVisible = value; }
		}

		bool IChart.IsY1AxisGridVisible
		{
			get { return IsY1AxisGridVisible; }
			set { IsY1AxisGridVisible = value; }
		}

		bool IChart.IsY2AxisGridVisible
		{
			get { return IsY2AxisGridVisible; }
			set { IsY2AxisGridVisible = value; }
		}

		bool IChart.IsScaleVisible
		{
			get { return IsScaleVisible; }
			set { IsScaleVisible = value; }
		}

		bool IChart.IsLegendVisible
		{
			get { return IsLegendVisible; }
			set { IsLegendVisible = value; }
		}

		bool IChart.IsHeaderVisible
		{
			get { return IsHeaderVisible; }
			set { IsHeaderVisible = value; }
		}

		bool IChart.IsBold
		{
			get { return IsBold; }
			set { IsBold = value; }
		}

		bool IChart.IsItalic
		{
			get { return IsItalic; }
			set { IsItalic = value; }
		}

		bool IChart.IsUnderline
		{
			get { return IsUnderline; }
			set { IsUnderline = value; }
		}

		/// <summary>
		/// FontSizePixels maps to the WPF FontSize, which the change callback converts to points
		/// for the chart.
		/// </summary>
		double IChart.FontSizePixels
		{
			get { return FontSize; }
			set { FontSize = value; }
		}

		string IChart.FontName
		{
			get { return FontName; }
			set { FontName = value; }
		}

		/// <summary>
		/// The interface exposes the foreground as a color. The getter requires a SolidColorBrush,
		/// and the setter wraps the MediaColor in a new brush, which in turn triggers
		/// OnForegroundChanged.
		/// </summary>
		object IChart.Foreground
		{
			get { return ((MediaSolidColorBrush)Foreground).Color; }
			set { Foreground = new MediaSolidColorBrush((MediaColor)value); }
		}

		/// <summary>
		/// Color values arrive boxed as object; unboxing requires an actual MediaColor, and any
		/// other type throws InvalidCastException.
		/// </summary>
		object IChart.ScaleColor
		{
			get { return ScaleColor; }
			set { ScaleColor = (MediaColor)value; }
		}

		object IChart.XAxisGridColor
		{
			get { return XAxisGridColor; }
			set { XAxisGridColor = (MediaColor)value; }
		}

		object IChart.Y1AxisGridColor
		{
			get { return Y1AxisGridColor; }
			set { Y1AxisGridColor = (MediaColor)value; }
		}

		object IChart.Y2AxisGridColor
		{
			get { return Y2AxisGridColor; }
			set { Y2AxisGridColor = (MediaColor)value; }
		}

		ChartType IChart.ChartType
		{
			get { return ChartType; }
			set { ChartType = value; }
		}

		void IChart.ZoomIn()
		{
			ZoomIn();
		}

		void IChart.ZoomOut()
		{
			ZoomOut();
		}

		void IChart.ResetView()
		{
			ResetView();
		}

		void IChart.PanLeft()
		{
			PanLeft();
		}

		void IChart.PanRight()
		{
			PanRight();
		}

		void IChart.PanUp()
		{
			PanUp();
		}

		void IChart.PanDown()
		{
			PanDown();
		}

		/// <summary>
		/// Exposes the protected sample-data and label methods through the interface.
		/// </summary>
		void IChart.CreateSampleData()
		{
			CreateSampleData();
		}

		void IChart.UpdateLabels(ISeries series)
		{
			UpdateLabels(series);
		}

		bool IChart.IsY1AxisVisible
		{
			get { return IsY1AxisVisible; }
			set { IsY1AxisVisible = value; }
		}

		bool IChart.IsY2AxisVisible
		{
			get { return IsY2AxisVisible; }
			set { IsY2AxisVisible = value; }
		}

		bool IChart.IsY1AxisAutomatic
		{
			get { return IsY1AxisAutomatic; }
			set { IsY1AxisAutomatic = value; }
		}

		bool IChart.IsY2AxisAutomatic
		{
			get { return IsY2AxisAutomatic; }
			set { IsY2AxisAutomatic = value; }
		}

		double IChart.Y1AxisMaximum
		{
			get { return Y1AxisMaximum; }
			set { Y1AxisMaximum = value; }
		}

		double IChart.Y1AxisMinimum
		{
			get { return Y1AxisMinimum; }
			set { Y1AxisMinimum = value; }
		}

		double IChart.Y2AxisMaximum
		{
			get { return Y2AxisMaximum; }
			set { Y2AxisMaximum = value; }
		}

		double IChart.Y2AxisMinimum
		{
			get { return Y2AxisMinimum; }
			set { Y2AxisMinimum = value; }
		}

		bool IChart.IsXAxisVisible
		{
			get { return IsXAxisVisible; }
			set { IsXAxisVisible = value; }
		}

		bool IChart.IsXAxisAutomatic
		{
			get { return IsXAxisAutomatic; }
			set { IsXAxisAutomatic = value; }
		}

		double IChart.XAxisMaximum
		{
			get { return XAxisMaximum; }
			set { XAxisMaximum = value; }
		}

		double IChart.XAxisMinimum
		{
			get { return XAxisMinimum; }
			set { XAxisMinimum = value; }
		}

		#endregion
	}
}
