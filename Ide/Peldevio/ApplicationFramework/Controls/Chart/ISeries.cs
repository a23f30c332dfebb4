/*
 * Describes one plotted series: its X and Y values, a data-connection string for each set of
 * values, display styling, labels, and which of the two Y axes it is drawn against.
 */
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Drawing;

namespace Peldevio.ApplicationFramework.Controls.Chart
{
    /// <summary>
    /// Extends ICloneable so a series can be copied.
    /// </summary>
    public interface ISeries: ICloneable
    {
        bool IsActive { get; set; }

        Color Color { get; set; }

        Color[] ColorSet { get; set; }

        int Thickness { get; set; }

		string DisplayName { get; set; }

		string XValuesDataConnection { get; set; }

		string YValuesDataConnection { get; set; }

        VariantValue[] XValues { get; set; }

        VariantValue[] YValues { get; set; }

        YAxisTypes YAxisType { get; set; }

        LabelsList Labels { get; set; }

        int? Size { get; set; }

        int GetLowestCommonSize();

		bool ShowLabels { get; set; }
	}
}
