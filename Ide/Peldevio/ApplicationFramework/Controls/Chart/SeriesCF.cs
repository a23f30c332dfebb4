/*
 * Wraps one chart series. It holds X and Y arrays of VariantValue and, through UpdateValues,
 * copies them as doubles into the attached TeeChart series held in UISeries. Setting XValues or
 * YValues, or switching IsActive to true, refills that series. Setting UISeries or ColorSet calls
 * SelectAddMethod, which chooses between per-point colours from ColorSet (for a Pie UI series) and
 * plain adds. Labels and ShowLabels are copied onto the UI series whenever either side is
 * assigned, and GetLowestCommonSize limits how many points are drawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Controls.Api.DataBinding;
using Peldevio.ApplicationFramework.CoreCF.Api.Controls.DataBinding;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Data;
using Color = System.Drawing.Color;
using Peldevio.ApplicationFramework.Controls.Api;
using Peldevio.ApplicationFramework.CoreCF.Api.Controls;
using Peldevio.ApplicationFramework.Controls.Api.View;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Common.Data.DataBinding;
using Core.Component.Api.Data;
using Core.Component.Api.ComponentModel;

namespace Peldevio.ApplicationFramework.Controls.Chart
{
    /// <summary>
    /// defines the Standard for Chart Series
    /// </summary>
    [ComponentSerializationWithoutSite]
    public class SeriesCF : BindableObject, ISeries, ICloneable
    {

        /// <summary>
        /// A single shared instance built with the parameterless constructor, so every user of
        /// Empty sees the same object.
        /// </summary>
        public static readonly ISeries Empty = new SeriesCF();
        /// <summary>
        /// Constructor
        /// </summary>
        public SeriesCF()
        {

            // Only the single-array delegate is set here, and m_AddDelegate2 stays null until
            // SelectAddMethod runs. Every UISeries assignment calls SelectAddMethod, and
            // UpdateValues returns before using either delegate while UISeries is null.
            m_AddDelegate1 = AddWithoutColors;
            m_IsActive = true;

            // Goes through the private Labels setter, which copies nothing yet because there is no
            // UI series.
            Labels = new LabelsList();
            Thickness = DefaultThickness;
        }
        /// <summary>
        /// Gets or sets if the series is to be filled with data
        /// </summary>
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public bool IsActive
        {
            get
            {
                return m_IsActive;
            }
            // Only a change to true triggers a refill. Setting false leaves the points the UI
            // series already holds, and UpdateValues ignores array changes until the series is
            // active again.
            set
            {
                if (IsActive == value)
                    return;

                m_IsActive = value;
                if (m_IsActive)
                    UpdateValues();
            }
        }
        /// <summary>
        /// Gets or sets the x Array of the Series
        /// </summary>
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public VariantValue[] XValues
        {
            get
            {
                return m_XValues;
            }
            set
            {
                // Equality is by reference. Reassigning the array instance already held returns
                // here without a refresh, even if its elements changed; a different array, or
                // null, refills the UI series.
                if (m_XValues == value)
                    return;

                m_XValues = value;
                UpdateValues();
            }
        }
        /// <summary>
        /// Gets or sets the y Array of the Series
        /// </summary>
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public VariantValue[] YValues
        {
            get
            {
                return m_YValues;
            }
            set
            {
                // Uses the same reference check as XValues. Assigning null still refreshes, and
                // UpdateValues then passes the X values alone to the single-array add.
                if (m_YValues == value)
                    return;

                m_YValues = value;
                UpdateValues();
            }
        }
        /// <summary>
        /// Gets or sets the thickness which is used to display this series.
        /// </summary>
        [DefaultValue(DefaultThickness)]
        public int Thickness { get; set; }
        /// <summary>
        /// Gets or sets the color used to display this series.
        /// </summary>
        public Color Color { get; set; }
        /// <summary>
        /// Gets or sets the color-set used to display this series.
        /// </summary>
        public Color[] ColorSet
        {
            get
            {
                return m_ColorSet;
            }
            set
            {
                // Assigning a new set re-selects the add path and clears m_CachedColors, so
                // GetColors builds its colours from the new set.
                m_ColorSet = value;
                m_CachedColors = null;
                SelectAddMethod();
            }
        }
        /// <summary>
        /// Gets or sets the name of the series which is used to display this series.
        /// </summary>
        public string DisplayName { get; set; }
        /// <summary>
        /// Gets or sets the <see cref="int">size</see> paramter of the chart-series. A valid value must be positive and less or equal to the size of all arrays this series contains.
        /// </summary>
        [DefaultValue(null)]
        public virtual int? Size { get; set; }
        /// <summary>
        /// Returns the <see cref="YAxisTypes">type</see> of the y-axis this chart is bind to.
        /// </summary>
        /// <returns>The <see cref="YAxisTypes">type</see> of the y-axis this chart is bind to.</returns>
        [DefaultValue(YAxisTypes.Y1)]
        public virtual YAxisTypes YAxisType { get; set; }
        /// <summary>
        /// Returns the <see cref="LabelsList">list</see> containing the names of the steps this chart.
        /// </summary>
        /// <returns>The <see cref="LabelsList">list</see> containing the names of the steps this chart.</returns>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        [PeldevioLocalizable(true)]
        public virtual LabelsList Labels
        {
            get
            {
                return m_Labels;
            }
            // The setter is private, so outside code replaces the list through the explicit
            // ISeries.Labels implementation.
            private set
            {
                if (m_Labels == value)
                    return;

                m_Labels = value;
                // Copies the list contents at this moment only. The shown code adds no change
                // handler, so later edits to the same LabelsList reach the UI series only when
                // labels are copied again, for example when UISeries is assigned.
                SetLabelsOnUiSeries();
            }
        }
        /// <summary>
        /// Indicates if the labels in the Labels list should be displayed. Default: True
        /// </summary>
        [DefaultValue(true)]
        public bool ShowLabels
        {
            get
            {
                return m_ShowLabels;
            }
            set
            {
                m_ShowLabels = value;
                // Applied at once when a UI series exists; otherwise the value is kept and applied
                // when UISeries is assigned.
                SetMarksOnUiSeries();
            }
        }
        /// <summary>
        /// The reference to the Realtime-Chart-Series this class represents.        
        /// </summary>
        /// <value>The <see cref="Steema.TeeChart.Styles.Series">Realtime-Chart-Series</see> this class represents.</value>
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        protected internal Steema.TeeChart.Styles.Series UISeries
        {
            get
            {
                return m_UISeries;
            }
            // Re-applies marks visibility and labels to the new series, and re-selects the add
            // path because that choice depends on whether the series is a TeeChart Pie. It does
            // not copy XValues or YValues; they reach the new series on the next UpdateValues
            // call.
            set
            {
                m_UISeries = value;

                SetMarksOnUiSeries();
                SetLabelsOnUiSeries();
                SelectAddMethod();
            }
        }

        void SetMarksOnUiSeries()
        {
            if (m_UISeries != null)
                m_UISeries.Marks.Visible = m_ShowLabels;
        }

        void SetLabelsOnUiSeries()
        {
            if (UISeries == null)
                return;

            // Clearing before AddRange makes the UI labels match m_Labels exactly instead of
            // piling up across calls.
            UISeries.Labels.Clear();
            UISeries.Labels.AddRange(m_Labels);
        }

        #region private Implementation

        /// <summary>
        /// MemberwiseClone makes a shallow copy. The clone shares the value arrays, the Labels
        /// list, ColorSet and the UI series, and its delegate fields still point at this instance's
        /// Add methods.
        /// </summary>
        protected virtual object Clone()
        {
            return MemberwiseClone();
        }
        
        /// <summary>
        /// Adds new values to the TeeChart-Series.
        /// </summary>
        internal void UpdateValues()
        {
            // Inactive series, and series with no UI counterpart, leave their UI points untouched
            // because these checks come before the clears.
            if (!IsActive)
                return;
            if (UISeries == null)
                return;

            // Old points and per-point colours are removed first, so a null XValues below leaves
            // the UI series empty.
            UISeries.XValues.Clear();
            UISeries.YValues.Clear();
            UISeries.Colors.Clear();
            if (XValues == null)
                return;

            // Points beyond Size or beyond either array's length are dropped. Example: Size 4 with
            // 6 X and 5 Y values gives 4, and Size null with the same arrays gives 5.
            var size = GetLowestCommonSize();
            var xVals = new double[size];

            for (int i = 0; i < size; ++i)
                xVals[i] = XValues[i].Double;

            if (YValues == null)
            {
                m_AddDelegate1(xVals);
                return;
            }

            var yVals = new double[size];

            for (int i = 0; i < size; ++i)
                yVals[i] = YValues[i].Double;

            // Both arrays have exactly size elements, which AddWithColors relies on when it
            // indexes yValues using xValues' length.
            m_AddDelegate2(xVals, yVals);
        }

        /// <summary>
        /// The array lengths come from the caller's functions. SeriesCF passes counts in which a
        /// null array counts as int.MaxValue. A negative Size becomes 0, and a null Size imposes no
        /// limit. If nothing limits the result (null Size and both arrays null), the answer is 0
        /// rather than int.MaxValue. Examples: Size -3 gives 0, and Size null with 7 X values and
        /// null Y gives 7.
        /// </summary>
        public static int GetLowestCommonSize(ISeries series, Func<ISeries, int> xValueArraySize, Func<ISeries, int> yValueArraySize)
        {
            int size = series.Size ?? int.MaxValue;
            if (size < 0)
                size = 0;

            if (xValueArraySize(series) < size)
                size = xValueArraySize(series);

            int ySize = yValueArraySize(series);
            if (ySize < size)
                size = ySize;

            if (size == int.MaxValue)
                size = 0;

            return size;
        }

        /// <summary>
        /// A null array returns int.MaxValue, so it never lowers the minimum in
        /// GetLowestCommonSize.
        /// </summary>
        private static int GetArraySize<T>(IEnumerable<T> enumerable)
        {
            return enumerable == null ? int.MaxValue : enumerable.Count();
        }


        /// <summary>
        /// Virtual, so a derived series can change how the point count is found; UpdateValues and
        /// ISeries.GetLowestCommonSize both go through this override point.
        /// </summary>
        protected virtual int GetLowestCommonSize()
        {
            return GetLowestCommonSize(this, series => GetArraySize(series.XValues), series => GetArraySize(series.YValues));
        }
        #endregion

        #region disposing
        /// <summary>
        /// REMARKS:
        /// Unbind the series to the datasource.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Bindings are cleared only when disposing is true, and before base.Dispose runs.
            if (disposing)
                ClearAllBindings();

            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Holds the colours built by GetColors; null means they are not built yet or were
        /// discarded by the ColorSet setter.
        /// </summary>
        private Color[] m_CachedColors = null;

        private System.Drawing.Color[] GetColors(int count)
        {
            // The cache is rebuilt only when it is missing or too short, so a longer cached array
            // is reused for smaller counts. Missing entries are filled with Red: a ColorSet of 3
            // and a count of 5 gives the three set colours followed by Red, Red. This runs only
            // through AddWithColors, which SelectAddMethod chooses only while ColorSet is non-null
            // and non-empty.
            if (m_CachedColors == null || m_CachedColors.Length < count)
                m_CachedColors = ColorSet.Concat(Enumerable.Repeat(System.Drawing.Color.Red, Math.Max(0, count - ColorSet.Length))).ToArray();
            return m_CachedColors;
        }
        #region Add Methodes

        /// <summary>
        /// Adds one point per value with the colour at the same index; GetColors returns at least
        /// values.Length colours.
        /// </summary>
        private void AddWithColors(double[] values)
        {
            var series = UISeries;
            var colors = GetColors(values.Length);

            for (int index = 0, imax = values.Length; index < imax; ++index)
            {
                series.Add(values[index], colors[index]);
            }
        }

        private void AddWithColors(double[] xValues, double[] yValues)
        {
            var series = UISeries;
            // The colour count and the loop bound come from xValues; UpdateValues passes a Y array
            // of the same length.
            var colors = GetColors(xValues.Length);

            for (int index = 0, imax = xValues.Length; index < imax; ++index)
            {
                series.Add(xValues[index], yValues[index], colors[index]);
            }
        }

        /// <summary>
        /// Hands the whole array to TeeChart without per-point colours.
        /// </summary>
        private void AddWithoutColors(double[] values)
        {
            UISeries.Add(values);
        }

        private void AddWithoutColors(double[] xValues, double[] yValues)
        {
            UISeries.Add(xValues, yValues);
        }

        private void SelectAddMethod()
        {
            // Per-point colours are used only when ColorSet is non-empty and the UI series is a
            // TeeChart Pie. Every other case, including a null UISeries, uses the colourless adds.
            // The choice is made when ColorSet or UISeries is assigned, not on each update.
            if (ColorSet != null && ColorSet.Length > 0 && UISeries is Steema.TeeChart.Styles.Pie)
            {
                m_AddDelegate1 = AddWithColors;
                m_AddDelegate2 = AddWithColors;
            }
            else
            {
                m_AddDelegate1 = AddWithoutColors;
                m_AddDelegate2 = AddWithoutColors;
            }
        }

        #endregion

        #region explicit implementation ISeries / ISeriesCF

        /// <summary>
        /// The explicit ISeries members forward to the public properties, so setter side effects
        /// such as refilling the UI series also apply through the interface.
        /// </summary>
        bool ISeries.IsActive
        {
            get
            {
                return IsActive;
            }
            set
            {
                IsActive = value;
            }
        }
        VariantValue[] ISeries.XValues
        {
            get
            {
                return XValues;
            }
            set
            {
                XValues = value;
            }
        }
        VariantValue[] ISeries.YValues
        {
            get
            {
                return YValues;
            }
            set
            {
                YValues = value;
            }
        }
        Color ISeries.Color
        {
            get
            {
                return Color;
            }
            set
            {
                Color = value;
            }
        }
        Color[] ISeries.ColorSet
        {
            get
            {
                return ColorSet;
            }
            set
            {
                ColorSet = value;
            }
        }
        int ISeries.Thickness
        {
            get
            {
                return Thickness;
            }
            set
            {
                Thickness = value;
            }
        }
        string ISeries.DisplayName
        {
            get
            {
                return DisplayName;
            }
            set
            {
                DisplayName = value;
            }
        }
        string ISeries.XValuesDataConnection
        {
            get { throw new Exception("The method or operation is not implemented."); }
            set { throw new Exception("The method or operation is not implemented."); }
        }
        string ISeries.YValuesDataConnection
        {
            get { throw new Exception("The method or operation is not implemented."); }
            set { throw new Exception("The method or operation is not implemented."); }
        }
        YAxisTypes ISeries.YAxisType
        {
            get
            {
                return YAxisType;
            }
            set
            {
                YAxisType = value;
            }
        }
        /// <summary>
        /// This is the only path from outside the class to the private Labels setter.
        /// </summary>
        LabelsList ISeries.Labels
        {
            get
            {
                return Labels;
            }
            set
            {
                Labels = value;
            }
        }
        int? ISeries.Size
        {
            get
            {
                return Size;
            }
            set
            {
                Size = value;
            }
        }

        /// <summary>
        /// Calls the virtual overload, so overrides in derived classes take effect through the
        /// interface.
        /// </summary>
        int ISeries.GetLowestCommonSize()
        {
            return GetLowestCommonSize();
        }

        bool ISeries.ShowLabels
        {
            get
            {
                return ShowLabels;
            }
            set
            {
                ShowLabels = value;
            }
        }
        #endregion

        /// <summary>
        /// Forwards to the protected virtual Clone, so a derived class can change the copy returned
        /// through ICloneable.
        /// </summary>
        object ICloneable.Clone()
		{
			return Clone();
		}

        /// <summary>
        /// Delegate shapes for the two add paths; SelectAddMethod assigns the matching
        /// AddWithColors or AddWithoutColors overload to each.
        /// </summary>
        private delegate void AddDelegate1(double[] values);
        private delegate void AddDelegate2(double[] xValues, double[] yValues);

        /// <summary>
        /// Serves both as the DefaultValue of Thickness and as the constructor's initial value, so
        /// the designer default and the actual start value agree.
        /// </summary>
        public const int DefaultThickness = 1;
        private LabelsList m_Labels;
        public const int MaximumNumberOfLabels = 100;
        public const int MinimumThickness = 1;
        public const int MaximumThickness = 100;
        private VariantValue[] m_XValues;
        private VariantValue[] m_YValues;
        private bool m_IsActive;
        private AddDelegate1 m_AddDelegate1;
        private AddDelegate2 m_AddDelegate2;
        private Color[] m_ColorSet;
        private Steema.TeeChart.Styles.Series m_UISeries;
        /// <summary>
        /// Starts true to match the DefaultValue(true) on ShowLabels.
        /// </summary>
        private bool m_ShowLabels = true;
    }
}
