/*
 * A cloneable WPF value converter configured by start and end data values, start and end property
 * values, and two further settable doubles, K and M.
 */
using System;
using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ILinearConverter : IValueConverter, ICloneable
    {
        #region Properties

        double StartDataValue { get; set; }
        double EndDataValue { get; set; }
        double StartPropertyValue { get; set; }
        double EndPropertyValue { get; set; }
        double K { get; set; }
        double M { get; set; }


        #endregion Properties
    }
}
