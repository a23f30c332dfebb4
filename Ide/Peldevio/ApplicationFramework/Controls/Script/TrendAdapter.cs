using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    /// <summary>
    /// Represents trend control adapter which used in animation editor.
    /// </summary>
    public class TrendAdapter : RenderableAdapter, ITrendAdapter, IPublicAccessibleAdapter
    {
        #region Properties

        /// <summary>
        /// Re-casts AdaptedObject on every access, so an adapted object that is not an ITrendViewer
        /// fails at first use, not when assigned.
        /// </summary>
        private ITrendViewer ProtectedAdapter
        {
            get { return (ITrendViewer)this.AdaptedObject; }
        }

        /// <summary>
        /// Returns an instance of ICurveList.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public ICurveList Curves
        {
            get
            {
                // The viewer's curve collection must also implement ICurveList, or this cast
                // throws.
                return (ICurveList)this.ProtectedAdapter.Curves;
            }
        }

        /// <summary>
        /// Gets or sets the number of major tick intervals on the y-axis. Valid range is bigger than 0.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public int ValueScaleMajorTickCount
        {
            // No range check here; the count is handed to the viewer unvalidated, so values of
            // zero or less are not rejected by the adapter.
            get { return this.ProtectedAdapter.ValueScaleMajorTickCount; }
            set { this.ProtectedAdapter.ValueScaleMajorTickCount = value; }
        }

        /// <summary>
        /// Gets or sets the number of minor tick intervals on the y-axis. Valid range is bigger than 0.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public int ValueScaleMinorTickCount
        {
            get { return this.ProtectedAdapter.ValueScaleMinorTickCount; }
            set { this.ProtectedAdapter.ValueScaleMinorTickCount = value;  }
        }

        /// <summary>
        /// Gets or sets the minimum value of the y-axis.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public double ValueScaleMinimum
        {
            // Minimum and maximum are set independently with no ordering check, so a script can
            // leave minimum above maximum.
            get { return this.ProtectedAdapter.ValueScaleMinimum; }
            set { this.ProtectedAdapter.ValueScaleMinimum = value;  }
        }

        /// <summary>
        /// Gets or sets the maximum value of the y-axis.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public double ValueScaleMaximum
        {
            get { return this.ProtectedAdapter.ValueScaleMaximum; }
            set { this.ProtectedAdapter.ValueScaleMaximum = value;  }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Starts the plot.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void Start()
        {
        }

        /// <summary>
        /// Stops the plot.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void Stop()
        {
        }

        /// <summary>
        /// Shows the legend. The legend will be placed in the default position.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void ShowLegend()
        {
            this.ProtectedAdapter.ShowLegend();
        }

        /// <summary>
        /// Shows the legend at given position.
        /// </summary>
        /// <param name="xPos">The horizontal offset of where the legend would be placed.</param>
        /// <param name="yPos">The vertical offset of where the legend would be placed.</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void ShowLegend(int xPos, int yPos)
        {
            this.ProtectedAdapter.ShowLegend(xPos, yPos);
        }

        /// <summary>
        /// Shows the history viewer.
        /// </summary>
        /// <param name="trendHistoryMode">The history mode that decides which history is loaded into the history viewer.</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void ShowHistory(string trendHistoryMode)
        {
            // The mode string is forwarded as is; which values are accepted is decided by the
            // viewer.
            this.ProtectedAdapter.ShowHistory(trendHistoryMode);
        }

        /// <summary>
        /// Returns an instance of ICurveList.
        /// </summary>
        ICurveList ITrendAdapter.Curves
        {
            // The explicit interface members below only delegate to the public ones, so behaviour
            // changes belong in the public members.
            get { return this.Curves; }
        }

        /// <summary>
        /// Gets or sets the number of major tick intervals on the y-axis. Valid range is bigger than 0.
        /// </summary>
        int ITrendAdapter.ValueScaleMajorTickCount
        {
            get { return this.ValueScaleMajorTickCount; }
            set { this.ValueScaleMajorTickCount = value; }
        }

        /// <summary>
        /// Gets or sets the number of minor tick intervals on the y-axis. Valid range is bigger than 0.
        /// </summary>
        int ITrendAdapter.ValueScaleMinorTickCount
        {
            get { return this.ValueScaleMinorTickCount; }
            set { this.ValueScaleMinorTickCount = value; }
        }

        /// <summary>
        /// Gets or sets the minimum value of the y-axis.
        /// </summary>
        double ITrendAdapter.ValueScaleMinimum
        {
            get { return this.ValueScaleMinimum; }
            set { this.ValueScaleMinimum = value; }
        }

        /// <summary>
        /// Gets or sets the maximum value of the y-axis.
        /// </summary>
        double ITrendAdapter.ValueScaleMaximum
        {
            get { return this.ValueScaleMaximum; }
            set { this.ValueScaleMaximum = value; }
        }

        /// <summary>
        /// Starts the plot.
        /// </summary>
        void ITrendAdapter.Start()
        {
            this.Start();
        }

        /// <summary>
        /// Stops the plot.
        /// </summary>
        void ITrendAdapter.Stop()
        {
            this.Stop();
        }

        /// <summary>
        /// Shows the legend.
        /// </summary>
        void ITrendAdapter.ShowLegend()
        {
            this.ShowLegend();
        }

        /// <summary>
        /// Shows the legend at given position.
        /// </summary>
        /// <param name="xPos">The horizontal offset of where the legend would be placed.</param>
        /// <param name="yPos">The vertical offset of where the legend would be placed.</param>
        void ITrendAdapter.ShowLegend(int xPos, int yPos)
        {
            this.ShowLegend(xPos, yPos);
        }

        /// <summary>
        /// Shows the history viewer.
        /// </summary>
        /// <param name="trendHistoryMode">The history mode that decides which history is loaded into the history viewer.</param>
        void ITrendAdapter.ShowHistory(string trendHistoryMode)
        {
            this.ShowHistory(trendHistoryMode);
        }

        #endregion Methods

        #region Interface Implementation


        /// <summary>
        /// Gets a value indicating that this Adapter support public access by user.
        /// </summary>
        /// <returns>If the adapter support accessing by user then return true; otherwise return false</returns>
        public bool IsPublicAccessible
        {
            // Always true: this adapter is always exposed for user access.
            get { return true; }
        }

        #endregion Interface Implementation
    }
}
