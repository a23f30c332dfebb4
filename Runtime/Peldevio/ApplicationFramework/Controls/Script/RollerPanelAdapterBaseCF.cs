using System.ComponentModel;
using Peldevio.ApplicationFramework.Controls.RollerPanel;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    /// <summary>
    /// Base Adapter class for the roller panel.
    /// </summary>
    public class RollerPanelAdapterBaseCF : RescoCFAdapter
    {
        /// <summary>
        /// Gets the roller panel base object.
        /// </summary>
        /// <value>
        /// The roller panel base object.
        /// </value>
        public RollerPanelHostBaseCF RollerPanelBaseObject
        {
            get { return (RollerPanelHostBaseCF)AdaptedObject; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [loop scroll].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [loop scroll]; otherwise, <c>false</c>.
        /// </value>
        [EditorBrowsable( EditorBrowsableState.Always )]
        public bool LoopScroll
        {
            get
            {
                return RollerPanelBaseObject.IsLoopScrollEnabled;
            }
            set
            {
                RollerPanelBaseObject.IsLoopScrollEnabled = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [disable operator input].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [disable operator input]; otherwise, <c>false</c>.
        /// </value>
        [EditorBrowsable( EditorBrowsableState.Always )]
        public bool DisableOperatorInput
        {
            get
            {
                return !RollerPanelBaseObject.Enabled;
            }
            set
            {
                RollerPanelBaseObject.Enabled = !value;
            }
        }
    }
}
