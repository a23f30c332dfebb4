/*
 * Declares a member-less attribute that can mark any target.
 */
using System;

namespace Peldevio.ApplicationFramework.Controls.Chart
{
    public class ChartTypeMulticolorSeriesAttribute : Attribute
    {
    }
}
