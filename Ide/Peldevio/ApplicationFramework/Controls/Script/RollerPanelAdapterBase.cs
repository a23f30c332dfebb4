namespace Peldevio.ApplicationFramework.Controls.Script
{
    #region Using Directives


    using RollerPanel;

    #endregion

    /// <summary>
    /// Base control adapter for the roller panels.
    /// </summary>
    public class RollerPanelAdapterBase : RescoAdapter
    {
        #region Properties

        /// <summary>
        /// Gets the underlying Roller object.
        /// </summary>
        /// <remarks>The object returned from this property is excluded from the project's
        /// lifetime; i.e. its lifetime is NOT managed by the project (not disposed when the
        /// project is closed.)</remarks>
        public RollerPanelHostBase RollerPanelBaseObject
        {
            get
            {
                // Shared by all roller adapters, so every roller host must derive from
                // RollerPanelHostBase.
                return (RollerPanelHostBase)this.AdaptedObject;
            }
        }

        /// <summary>
        /// Gets or sets the operator input state of the Roller.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public bool DisableOperatorInput
        {
            get
            {
                // The value maps onto the inverse of the host's IsEnabled.
                return this.RollerPanelBaseObject.IsEnabled == false;
            }

            set
            {
                this.RollerPanelBaseObject.IsEnabled = value == false;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether loop scrolling is enabled.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public bool LoopScroll
        {
            get
            {
                // The script name LoopScroll maps onto the host's IsLoopScrollEnabled property.
                return this.RollerPanelBaseObject.IsLoopScrollEnabled;
            }

            set
            {
                this.RollerPanelBaseObject.IsLoopScrollEnabled = value;
            }
        }
        #endregion
    }
}
