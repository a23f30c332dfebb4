namespace Peldevio.ApplicationFramework.Controls.Script
{
    #region Using Directives

    using System;
    using System.ComponentModel;

    using Peldevio.ApplicationFramework.Common.Converters;
    using Peldevio.ApplicationFramework.Common.Graphics.Logic;
    using Peldevio.ApplicationFramework.Common.Utilities;

    #endregion

    /// <summary>
    /// Control adapter for the <see cref="Peldevio.ApplicationFramework.Controls.RescoHostCFContentHost" />.
    /// </summary>
    public class RescoAdapter : RenderableAdapter
    {
        #region Properties

        /// <summary>
        /// Gets or sets the Script object being bridged.
        /// </summary>
        /// <value>The Script object being bridged.</value>
        public override object AdaptedObject
        {
            set
            {
                // The adapted object may be set only once; the mouse handlers below are attached
                // in this setter.
                ThrowIfAdaptedObjectInitialized();

                // A null value or any non-host type fails the check below and throws an
                // ArgumentException with the value in the message.
                var rescoHost = value as RescoHostCFContentHost;
                if (rescoHost == null)
                {
                    throw new ArgumentException(string.Format(Properties.Resources.InvalidAdaptedObject, value));
                }

                // The base value is stored before the handlers are attached, so an event raised
                // during a handler call already sees the host.
                base.AdaptedObject = rescoHost;

                // The host's hosted mouse events are forwarded to the adapter's own mouse
                // handlers.
                rescoHost.HostedMouseUp += this.OnMouseUp;
                rescoHost.HostedMouseDown += this.OnMouseDown;
            }
        }

        /// <summary>
        /// Gets the underlying Resco control object
        /// </summary>
        /// <remarks>The object returned from this property is excluded from the project's
        /// lifetime; i.e. its lifetime is NOT managed by the project (not disposed when the
        /// project is closed.)</remarks>
        public RescoHostCFContentHost RescoObject
        {
            get
            {
                // Uses "as", so this returns null instead of throwing when the adapted object is
                // some other type.
                return this.AdaptedObject as RescoHostCFContentHost;
            }

            set
            {
                this.AdaptedObject = value;
            }
        }

        /// <summary>
        /// Gets or sets the brush for the control's background
        /// </summary>
        /// <value>The Fill brush for the control.</value>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public BrushCF Fill
        {
            get
            {
                // The host uses framework brushes; the converter turns them into the script
                // BrushCF type and back.
                return BrushConverterHelper.ConvertToBrushCF(this.RescoObject.Background);
            }

            set
            {
                this.RescoObject.Background = BrushConverterHelper.ConvertFromBrushCF(value);
            }
        }

        /// <summary>
        /// Gets or sets the brush for the control's font.
        /// </summary>
        /// <value>The font brush for the control.</value>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        public BrushCF FontColor
        {
            get
            {
                return BrushConverterHelper.ConvertToBrushCF(this.RescoObject.Foreground);
            }

            set
            {
                this.RescoObject.Foreground = BrushConverterHelper.ConvertFromBrushCF(value);
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Occurs when the mouse pointer enters the control.
        /// </summary>
        /// <remarks>Hides base event (block's from user script.)</remarks>
        [Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override event EventHandler MouseEnter
        {
            // Both accessors do nothing, so script handlers for this event are silently dropped.
            add { } //ignore
            remove { } //ignore
        }

        /// <summary>
        /// Occurs when the mouse pointer leaves the control.
        /// </summary>
        /// <remarks>Hides base event (block's from user script.)</remarks>
        [Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override event EventHandler MouseLeave
        {
            // Both accessors do nothing, so script handlers for this event are silently dropped.
            add { } //ignore
            remove { } //ignore
        }

        #endregion
    }
}
