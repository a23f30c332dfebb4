namespace Peldevio.ApplicationFramework.Controls.Script
{
    #region Using Directives

    using System;

    using RollerPanel;

    #endregion

    /// <summary>
    /// Control adapter for the roller panel.
    /// </summary>
    public class RollerPanelAdapter : RollerPanelAdapterBase
    {
        #region Index

        /// <summary>
        /// Gets or sets TitleVisible
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public bool TitleVisible
        {
            get
            {
                // Direct cast through RollerPanelObject; an adapted object that is not a
                // RollerPanelHost throws here.
                return this.RollerPanelObject.IsTitleVisible;
            }

            set
            {
                // The script name TitleVisible maps onto the host's IsTitleVisible property.
                this.RollerPanelObject.IsTitleVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets the title of the roller panel.
        /// </summary>
        /// <value>The title text.</value>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public string Title
        {
            get
            {
                return this.RollerPanelObject.Title;
            }

            set
            {
                this.RollerPanelObject.Title = value;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the underlying Roller object.
        /// </summary>
        /// <remarks>The object returned from this property is excluded from the project's
        /// lifetime; i.e. its lifetime is NOT managed by the project (not disposed when the
        /// project is closed.)</remarks>
        public RollerPanelHost RollerPanelObject
        {
            get
            {
                // Direct cast, so subclasses with a different host type must not call this
                // property.
                return (RollerPanelHost)this.AdaptedObject;
            }
        }
        #endregion
    }
}
