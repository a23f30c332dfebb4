/*
 * Exposes a trend viewer to scripts through the ITrendViewerCF interface of the adapted object. It
 * forwards the curve list, value scale tick counts and limits, legend display and history mode.
 * The explicit ITrendAdapter members route to the public members rather than to the viewer, so
 * interface callers and scripts go through the same code path. IPublicAccessibleAdapter reports
 * this adapter as publicly accessible.
 */
using System.ComponentModel;

using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public class TrendCFAdapterBase : RenderableCFAdapter, ITrendAdapter, IPublicAccessibleAdapter
    {
        private ITrendViewerCF TrendViewer
        {
            // Casts on every access. An adapted object that does not implement ITrendViewerCF
            // throws InvalidCastException; with none assigned, the cast yields null and the member
            // access throws NullReferenceException.
            get { return (ITrendViewerCF)this.AdaptedObject; }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ICurveList Curves
        {
            get { return this.TrendViewer.Curves; }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int ValueScaleMajorTickCount
        {
            get { return this.TrendViewer.ValueScaleMajorTickCount; }
            set { this.TrendViewer.ValueScaleMajorTickCount = value; }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int ValueScaleMinorTickCount
        {
            get { return this.TrendViewer.ValueScaleMinorTickCount; }
            set { this.TrendViewer.ValueScaleMinorTickCount = value; }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public double ValueScaleMinimum
        {
            get { return this.TrendViewer.ValueScaleMinimum; }
            set { this.TrendViewer.ValueScaleMinimum = value; }
        }
        /// <summary>
        /// Minimum and maximum are set independently with no check here that the minimum stays
        /// below the maximum.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public double ValueScaleMaximum
        {
            get { return this.TrendViewer.ValueScaleMaximum; }
            set { this.TrendViewer.ValueScaleMaximum = value; }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Start()
        {
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Stop()
        {
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ShowLegend(int xPos, int yPos)
        {
            // Legend coordinates are passed to the viewer unchanged; the parameterless overload
            // below gives none.
            this.TrendViewer.ShowLegend(xPos, yPos);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ShowLegend()
        {
            this.TrendViewer.ShowLegend();
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ShowHistory(string trendHistoryMode)
        {
            // The history mode is a string handed over as is; this adapter does not validate it.
            this.TrendViewer.ShowHistory(trendHistoryMode);
        }
        ICurveList ITrendAdapter.Curves
        {
            get { return this.Curves; }
        }
        /// <summary>
        /// Each explicit interface member calls the matching public member, so behaviour added to a
        /// public member also applies through ITrendAdapter.
        /// </summary>
        int ITrendAdapter.ValueScaleMajorTickCount
        {
            get
            {
                return this.ValueScaleMajorTickCount;
            }
            set
            {
                this.ValueScaleMajorTickCount = value;
            }
        }
        int ITrendAdapter.ValueScaleMinorTickCount
        {
            get
            {
                return this.ValueScaleMinorTickCount;
            }
            set
            {
                this.ValueScaleMinorTickCount = value;
            }
        }
        double ITrendAdapter.ValueScaleMinimum
        {
            get
            {
                return this.ValueScaleMinimum;
            }
            set
            {
                this.ValueScaleMinimum = value;
            }
        }
        double ITrendAdapter.ValueScaleMaximum
        {
            get
            {
                return this.ValueScaleMaximum;
            }
            set
            {
                this.ValueScaleMaximum = value;
            }
        }
        void ITrendAdapter.Start()
        {
            this.Start();
        }
        void ITrendAdapter.Stop()
        {
            this.Stop();
        }
        void ITrendAdapter.ShowLegend()
        {
            this.ShowLegend();
        }
        void ITrendAdapter.ShowHistory(string trendHistoryMode)
        {
            this.ShowHistory(trendHistoryMode);
        }
        /// <summary>
        /// Fixed at true for every instance.
        /// </summary>
        bool IPublicAccessibleAdapter.IsPublicAccessible
        {
            get { return true; }
        }
    }
}
