/*
 * Declares a named trend viewer that adds and removes curves, toggles grid visibility and sets the
 * time-scale major tick count.
 */
using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ITrendViewer
        : ITrendViewerCF,
          ITrendViewerCanvas
    {
        #region Properties

        string Name { get; set; }
        Visibility GridVisible { get; set; }
        int TimeScaleMajorTickCount { get; set; }

        #endregion

        ICurve AddCurve(ICurve curve);

        bool RemoveCurve(ICurve curve);
    }
}
