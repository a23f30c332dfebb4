namespace Peldevio.ApplicationFramework.Controls.Chart
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Linq;
	using Core.Component.Api.ComponentModel;
	using Peldevio.ApplicationFramework.Common.Data;
	using Interfaces;
	using Steema.TeeChart.Drawing;
	using Steema.TeeChart.Styles;
	using Series=Steema.TeeChart.Styles.Series;

	/// <summary>
	/// Base implementation for <see cref="ISeries"/> on CF.
	/// </summary>
    [ComponentSerializationWithoutSite]
	public class SeriesCF : BindableObject, ISeries, ICloneable
	{
		private LabelsList _labels;
		public const int MaximumNumberOfLabels = 100;
		public const int DefaultThickness      = 1;
		public const int MinimumThickness      = 1;
		public const int MaximumThickness      = 100;

		private VariantValue[] yValues;
		private VariantValue[] xValues;
		private bool isActive;
		private AddDelegate1 add1;
		private AddDelegate2 add2;
		private Color[] colorSet;
		private Series series;
		private bool showLabels;
		private Color[] tempColors;
	    
	    public static readonly ISeries Empty = new SeriesCF();

		/// <summary>
		/// Initializes a new instance of the <see cref="SeriesCF"/> class.
		/// </summary>
		public SeriesCF()
		{
			this.showLabels = true;
			this.Thickness  = DefaultThickness;
			this.add1       = this.AddToSeries1;
			this.isActive   = true;
			this.Labels     = new LabelsList();
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="SeriesCF"/> is active and plotted to the chart.
		/// </summary>
		/// <value><c>true</c> if active; otherwise, <c>false</c>.</value>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		public bool IsActive
		{
			get { return this.isActive; }
			set
			{
				if(this.isActive == value)
					return;

				this.isActive = value;

				if(this.isActive)
					this.ValueChanged();
			}
		}

		/// <summary>
		/// Gets the x values to plot.
		/// </summary>
		/// <value>The array of x values to plot.</value>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		public VariantValue[] XValues
		{
			get { return this.xValues; }
			set
			{
				if (this.xValues == value)
					return;

				this.xValues = value;
				ValueChanged();
			}
		}

		/// <summary>
		/// Gets the y values to plot.
		/// </summary>
		/// <value>The array of y values to plot.</value>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		public VariantValue[] YValues
		{
			get { return this.yValues; }
			set
			{
				if(this.yValues == value)
					return;

				this.yValues = value;
				this.ValueChanged();
			}
		}

		/// <summary>
		/// Gets or sets the thickness of the line to plot <see cref="SeriesCF"/>'s values with.
		/// </summary>
		/// <value>The thickness.</value>
        [System.ComponentModel.DefaultValue(DefaultThickness)]
		public int Thickness { get; set; }

		/// <summary>
		/// Gets or sets the color to plot <see cref="SeriesCF"/>'s values with.
		/// </summary>
		/// <value>The color.</value>
		public Color Color { get; set; }

		/// <summary>
		/// Gets or sets the color set to plot <see cref="SeriesCF"/>'s values with.
		/// </summary>
		/// <value>The color set with which values are plotted.</value>
	    public Color[] ColorSet
	    {
	        get { return this.colorSet; }
	        set
	        {
	            this.colorSet = value;
	            this.tempColors = null;
                UpdateAddDelegateIfConverterNecessary();
	        }
        }

		/// <summary>
		/// Gets or sets the display name.
		/// </summary>
		/// <value>The display name.</value>
		public string DisplayName { get; set; }

		/// <summary>
		/// Gets or sets the data connection for the x values.
		/// </summary>
		/// <value>The data connection expression for the x values.</value>
		/// <exception cref="Exception">Always thrown as indirect expression are not supported on a Compact Framework platform.</exception>
		string ISeries.XValuesDataConnection 
		{
			get { throw new Exception("Inderect connections not supported on CF."); }
			set { throw new Exception("Inderect connections not supported on CF."); }
		}

		/// <summary>
		/// Gets or sets the data connection for the y values.
		/// </summary>
		/// <value>The data connection expression for the y values.</value>
		/// <exception cref="Exception">Always thrown as indirect expression are not supported on a Compact Framework platform.</exception>
		string ISeries.YValuesDataConnection 
		{
			get { throw new Exception("Inderect connections not supported on CF."); }
			set { throw new Exception("Inderect connections not supported on CF."); }
	    }

        /// <summary>
        /// Gets or sets the y axis type to plot the y values with.
        /// </summary>
        /// <value>The y axis type.</value>
	    [System.ComponentModel.DefaultValue(YAxisTypes.Y1)]
	    public virtual YAxisTypes YAxisType { get; set; }

        /// <summary>
        /// Gets or sets the labels for the data points.
        /// </summary>
        /// <value>The labels.</value>
        [PeldevioLocalizable(true)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        public virtual LabelsList Labels
	    {
	        get { return this._labels; }
	        private set
	        {
	            if(this._labels == value) 
                    return;

                this._labels = value;
                this.LabelChanged();
	        }
	    }
        
        /// <summary>
        /// Gets or sets the size of the point symbols.
        /// </summary>
        /// <value>The size of the symbols.</value>
        [System.ComponentModel.DefaultValueAttribute(null)]
        public virtual int? Size { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the labels of the current series should be shown in the chart.
        /// </summary>
        /// <value><c>true</c> if the labels are shown; otherwise, <c>false</c>.</value>
        [System.ComponentModel.DefaultValue(true)]
        public bool ShowLabels 
        {
            get { return this.showLabels; }
            set
            {
                this.showLabels = value;
                this.ValueVisibilityChanged();
            }
        }

		/// <summary>
		/// Gets or sets the teeSeries contained in this SeriesCF.
		/// </summary>
		/// <value>The teeSeries.</value>
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		protected internal Series UISeries
		{
			get { return this.series; }
			set
			{
				this.series = value;

				this.ValueVisibilityChanged();
				this.LabelChanged();
				this.UpdateAddDelegateIfConverterNecessary();
			}
		}

        private void ValueVisibilityChanged()
        {
			if (series != null)
				this.series.Marks.Visible = this.showLabels;
        }

        /// <summary>
        /// Updates the labels display.
        /// </summary>
        private void LabelChanged()
        {
			if(this.series == null)
				return;

            this.series.Labels.Clear();
			this.series.Labels.AddRange(this._labels);
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>The cloned instance.</returns>
        protected virtual object Clone()
        {
            return this.MemberwiseClone();
        }
        
		/// <summary>
		/// Plots the current values once the series has been given its chart series.
		/// </summary>
		internal void FirstPopulated()
		{
			this.ValueChanged();
		}

		/// <summary>
		/// Updates the plotted values.
		/// </summary>
		internal void ValueChanged()
		{
			if(!this.IsActive)
				return;

			if(this.series == null)
				return;

            this.series.XValues.Clear();

            this.series.YValues.Clear();

            this.series.Colors.Clear();

            if (XValues != null)
            {
                int size = this.GetLowestCommonSize();

                var values = new double[size];
                for (int i = 0; i < size; i++ )
                    values[i] = XValues[i].Double;

                if (YValues == null)
                    this.add1(values);
                else
                {
                    var yValues = new double[size];
                    for (int i = 0; i < size; i++)
                        yValues[i] = YValues[i].Double;
                    this.add2(values, yValues);
                }
            }
        }

        public static int GetLowestCommonSize(ISeries series, Func<ISeries, int> xValueArraySize, Func<ISeries, int> yValueArraySize)
        {
            int? relevantSize = series.Size;
            int numberOfDataPoints;

            if (relevantSize.HasValue)
                numberOfDataPoints = relevantSize.GetValueOrDefault();
            else
                numberOfDataPoints = int.MaxValue;

            if (numberOfDataPoints < 0)
                numberOfDataPoints = 0;

            int xValueCount = xValueArraySize(series);
            if (xValueCount < numberOfDataPoints)
                numberOfDataPoints = xValueCount;

            int yValueCount = yValueArraySize(series);
            if (yValueCount < numberOfDataPoints)
                numberOfDataPoints = yValueCount;

            if (numberOfDataPoints == int.MaxValue)
                numberOfDataPoints = 0;

            return numberOfDataPoints;
        }

        private static int CollectionLength<T>(IEnumerable<T> source)
        {
            if (source == null)
                return int.MaxValue;
            return source.Count();
        }

        protected virtual int GetLowestCommonSize()
        {
            return GetLowestCommonSize(this, s => CollectionLength(s.XValues), s => CollectionLength(s.YValues));
        }

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				ClearAllBindings();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Gets the color series cached in variable <see cref="tempColors"/> and - if necessary - creates them.
		/// </summary>
		/// <param name="length">The number of colors to generate.</param>
		/// <returns>An array with <paramref name="length"/> colours.</returns>
		private Color[] GetColors(int length)
		{
		    if(this.tempColors != null && this.tempColors.Length >= length)
		        return this.tempColors;

		    this.tempColors = Enumerable.Concat(this.ColorSet, Enumerable.Repeat(Color.Red, Math.Max(0, length - this.ColorSet.Length))).ToArray();
		    return this.tempColors;
		}

        /// <summary>
        /// Adds the y values to the teeSeries without x values and custom colour series.
        /// </summary>
        /// <param name="values">The values to add.</param>
        private void AddToSeries(double[] values)
        {
            var colors = this.GetColors(values.Length);
            var series = this.series;
            for (int pivot = 0; pivot < values.Length; pivot++)
                series.Add(values[pivot], colors[pivot]);
        }

        /// <summary>
        /// Adds the xValues and yValues to the teeSeries with x values and with custom colour series.
        /// </summary>
        private void AddToSeries(double[] xValues, double[] yValues)
        {
            var colors = this.GetColors(xValues.Length);
            var series = this.series;
            for (int pivot = 0; pivot < xValues.Length; pivot++)
                series.Add(xValues[pivot], yValues[pivot], colors[pivot]);
        }

        /// <summary>
        /// Adds the y values to the teeSeries without x values and the default colour series.
        /// </summary>
        /// <param name="values">The values to plot.</param>
        private void AddToSeries1(double[] values)
        {
            this.series.Add(values);
        }

        /// <summary>
        /// Adds the x and y values to the teeSeries with x values and the default colour series.
        /// </summary>
        /// <param name="xValues">The x values to plot.</param>
        /// <param name="yValues">The y values to plot.</param>
        private void AddToSeries2(double[] xValues, double[] yValues)
        {
            this.series.Add(xValues, yValues);
        }

        private void UpdateAddDelegateIfConverterNecessary()
        {
            //still set both delegates incase of PieSeries change!!!
            if(this.ColorSet == null || this.ColorSet.Length == 0 || !(this.series is Pie)) 
            {
                this.add1 = this.AddToSeries1;
                this.add2 = this.AddToSeries2;
                return;
            }

            this.add1 = this.AddToSeries;
            this.add2 = this.AddToSeries;
        }


	    #region Interface

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="SeriesCF"/> is active and plotted to the chart.
		/// </summary>
		/// <value><c>true</c> if active; otherwise, <c>false</c>.</value>
		bool ISeries.IsActive
	    {
	        get { return this.IsActive; }
	        set { this.IsActive = value; }
	    }

		/// <summary>
		/// Gets or sets the color to plot <see cref="SeriesCF" />'s values with.
		/// </summary>
		/// <value>The color.</value>
	    Color ISeries.Color
	    {
	        get { return this.Color; }
	        set { this.Color = value; }
	    }

		/// <summary>
		/// Gets or sets the color set to plot <see cref="ISeries" />'s values with.
		/// </summary>
		/// <value>The color set with which values are plotted.</value>
	    Color[] ISeries.ColorSet
	    {
	        get { return this.ColorSet; }
	        set { this.ColorSet = value; }
	    }

		/// <summary>
		/// Gets or sets the thickness of the line to plot <see cref="ISeries"/>'s values with.
		/// </summary>
		/// <value>The thickness.</value>
	    int ISeries.Thickness
	    {
	        get { return this.Thickness; }
	        set { this.Thickness = value; }
	    }

		/// <summary>
		/// Gets or sets the display name.
		/// </summary>
		/// <value>The display name.</value>
	    string ISeries.DisplayName
	    {
	        get { return this.DisplayName; }
	        set { this.DisplayName = value; }
	    }

		/// <summary>
		/// Gets the x values to plot.
		/// </summary>
		/// <value>The array of x values to plot.</value>
	    VariantValue[] ISeries.XValues
	    {
	        get { return this.XValues; }
	        set { this.XValues = value; }
	    }

		/// <summary>
		/// Gets the y values to plot.
		/// </summary>
		/// <value>The array of y values to plot.</value>
	    VariantValue[] ISeries.YValues
	    {
	        get { return this.YValues; }
	        set { this.YValues = value; }
	    }

		/// <summary>
		/// Gets or sets the y axis type to plot the y values with.
		/// </summary>
		/// <value>The y axis type.</value>
	    YAxisTypes ISeries.YAxisType
	    {
	        get { return this.YAxisType; }
	        set { this.YAxisType = value; }
	    }

        /// <summary>
        /// Gets or sets the labels for the data points.
        /// </summary>
        /// <value>The labels.</value>
        LabelsList ISeries.Labels
        {
            get { return this.Labels; }
            set { this.Labels = value; }
        }
        
        /// <summary>
        /// Gets or sets the size of the point symbols.
        /// </summary>
        /// <value>The size of the symbols.</value>
        int? ISeries.Size
        {
            get { return this.Size; }
            set { this.Size = value; }
        }

        int ISeries.GetLowestCommonSize()
        {
            return this.GetLowestCommonSize();
        }

        /// <summary>
        /// Gets or sets a value indicating whether the labels of the current series should be shown in the chart.
        /// </summary>
        /// <value><c>true</c> if the labels are shown; otherwise, <c>false</c>.</value>
        bool ISeries.ShowLabels 
        {
            get { return this.ShowLabels; }
            set { this.ShowLabels = value; }
	    }
	    
	    /// <summary>
	    /// Clones this instance.
	    /// </summary>
	    /// <returns>The result of the cloning operation.</returns>
	    object ICloneable.Clone()
	    {
	        return this.Clone();
	    }

		#endregion

		private delegate void AddDelegate1(double[] values);

		private delegate void AddDelegate2(double[] xValues, double[] yValues);
	}
}
