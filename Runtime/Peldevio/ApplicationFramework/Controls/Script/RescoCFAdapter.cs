using System;
using System.ComponentModel;
using System.Drawing;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Controls.Logic;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    /// <summary>
    /// Adapter for Resco Objects, eg. ActionMenuCFAdapter, CalculatorCFAdapter, etc.
    /// </summary>
    public class RescoCFAdapter : WindowsControlCFAdapter
    {
        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>
        /// The text.
        /// </value>
        [EditorBrowsable( EditorBrowsableState.Never )]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the fill.
        /// </summary>
        /// <value>
        /// The fill.
        /// </value>
        [EditorBrowsable( EditorBrowsableState.Always )]
        public BrushCF Fill
        {
            get
            {
                return RescoObject.Background;
            }

            set
            {
                RescoObject.Background = value;
            }
        }

        /// <summary>
        /// Gets or sets the font color.
        /// </summary>
        /// <value>
        /// The font color.
        /// </value>
        [EditorBrowsable( EditorBrowsableState.Always )]
        public Color FontColor
        {
            get
            {
                return RescoObject.Foreground;
            }
            set
            {
                RescoObject.Foreground = value;
            }
        }

        /// <summary>
        /// Gets or sets the adapted Resco host object.
        /// </summary>
        /// <value>
        /// The resco object.
        /// </value>
        public RescoHostCF RescoObject
        {
            get { return AdaptedObject as RescoHostCF; }
            set { AdaptedObject = value; }
        }

        /// <summary>
        /// (Override) Event occured when the pointing device is hovered on the control.
        /// </summary>
        [PeldevioBrowsable( false )]
        [EditorBrowsable( EditorBrowsableState.Never )]
        public override event EventHandler MouseEnter
        {
            add
            {
                // do nothing
            }
            remove
            {
                // do nothing
            }
        }

        /// <summary>
        /// (Override) Event occured when the pointing device is leaved from the control.
        /// </summary>
        [PeldevioBrowsable( false )]
        [EditorBrowsable( EditorBrowsableState.Never )]
        public override event EventHandler MouseLeave
        {
            add
            {
                // do nothing
            }
            remove
            {
                // do nothing
            }
        }
    }
}
