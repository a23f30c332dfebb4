/*
 * Declares stroke appearance as a thickness value, flags for whether it is writable or changed,
 * and its WPF dependency property.
 */
using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IStrokeInfo : IBrushInfo, IAppearanceInfo
    {
        #region Helper

        double Thickness { get; set; }
        bool IsThicknessWritable { get; }
        bool IsThicknessChanged { get; }
        DependencyProperty ThicknessDependencyProperty { get; }

        #endregion
    }
}
