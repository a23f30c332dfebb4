namespace Peldevio.ApplicationFramework.Controls.Chart
{
    using System;
    using System.Drawing;
    using Interfaces;

	/// <summary>
	/// Defines a generic data series for <see cref="IChart"/>
	/// </summary>
	public interface ISeries : ICloneable
	{
		#region Properties
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="ISeries" /> is active and plotted to the chart.
		/// </summary>
		/// <value><c>true</c> if active; otherwise, <c>false</c>.</value>
		bool IsActive
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the color to plot <see cref="ISeries" />'s values with.
		/// </summary>
		/// <value>The color.</value>
		Color Color
		{
			set;
			get;
		}

		/// <summary>
		/// Gets or sets the color set to plot <see cref="ISeries" />'s values with.
		/// </summary>
		/// <value>The color set with which values are plotted.</value>
		Color[] ColorSet
		{
			set;
			get;
		}

		/// <summary>
		/// Gets or sets the thickness of the line to plot <see cref="ISeries"/>'s values with.
		/// </summary>
		/// <value>The thickness.</value>
		int Thickness
		{
			set;
			get;
		}

		/// <summary>
		/// Gets or sets the display name.
		/// </summary>
		/// <value>The display name.</value>
		string DisplayName
		{
			set;
			get;
		}

		/// <summary>
		/// Gets or sets the data connection for the x values.
		/// </summary>
		/// <value>The data connection expression for the x values.</value>
		string XValuesDataConnection
		{
			set;
			get;
		}

		/// <summary>
		/// Gets or sets the data connection for the y values.
		/// </summary>
		/// <value>The data connection expression for the y values.</value>
		string YValuesDataConnection
		{
			set;
			get;
		}

		/// <summary>
		/// Gets the x values to plot.
		/// </summary>
		/// <value>The array of x values to plot.</value>
		VariantValue[] XValues
		{
			get;

			set;
		}

		/// <summary>
		/// Gets the y values to plot.
		/// </summary>
		/// <value>The array of y values to plot.</value>
		VariantValue[] YValues
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the y axis type to plot the y values with.
		/// </summary>
		/// <value>The y axis type.</value>
		YAxisTypes YAxisType
		{
			get;
			set;
		}

        /// <summary>
        /// Gets or sets the labels for the data points.
        /// </summary>
        /// <value>The labels.</value>
        LabelsList Labels
        {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the size of the point symbols.
        /// </summary>
        /// <value>The size of the symbols.</value>
        int? Size
        {
            get;
            set;
        }

        int GetLowestCommonSize();

        /// <summary>
        /// Gets or sets a value indicating whether the labels of the current series should be shown in the chart.
        /// </summary>
        /// <value><c>true</c> if the labels are shown; otherwise, <c>false</c>.</value>
        bool ShowLabels
        {
            get;
            set;
        }

		#endregion
	}
}
