using System.ComponentModel;
using Peldevio.ApplicationFramework.Controls.RollerPanel;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    /// <summary>
    /// Adapter class for the roller panel.
    /// </summary>
    public class RollerPanelCFAdapter : RollerPanelAdapterBaseCF
    {
        /// <summary>
        /// Gets the roller panel object.
        /// </summary>
        /// <value>
        /// The roller panel object.
        /// </value>
        public RollerPanelHostCF RollerPanelObject
        {
            get { return (RollerPanelHostCF)AdaptedObject; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [title visible].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [title visible]; otherwise, <c>false</c>.
        /// </value>
        [EditorBrowsable( EditorBrowsableState.Always )]
        public bool TitleVisible
        {
            get
            {
                return RollerPanelObject.IsTitleVisible;
            }
            set
            {
                RollerPanelObject.IsTitleVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        [EditorBrowsable( EditorBrowsableState.Always )]
        public string Title
        {
            get
            {
                return RollerPanelObject.Title;
            }
            set
            {
                RollerPanelObject.Title = value;
            }
        }
    }
}
