/*
 * WPF control that acts as a renderable symbol surface. Its IRenderable.Render call goes to a
 * lazily created RenderableControlHelper, which renders the control itself to a BitmapSource. The
 * class attributes map it to a CF type together with its visibility and mouse events, and name the
 * brushes used for fill, stroke and font. Transparency starts as required but not forced, and
 * FontFamily is hidden from the property grid.
 */
using Peldevio.ApplicationFramework.Common.Graphics.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Core.Controls.Api.Mappings;
using Core.Controls.Api.Platform;
using Core.Controls.Api.Attributes;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Script;



namespace Peldevio.ApplicationFramework.Controls.Symbol
{
    [MappedCFType(typeof(SymbolViewboxCF))]
    [MappedCFProperty("Visibility", "Visible")]
    [MappedCFEvent("MouseEnter", "MouseEnter")]
    [MappedCFEvent("MouseLeave", "MouseLeave")]
    [MappedCFEvent("PreviewMouseUp", "MouseUp")]
    [MappedCFEvent("PreviewMouseDown", "MouseDown")]

    [ScriptAdapter(typeof(RenderableAdapter))]
    [FillProperty("Background")]
    [StrokeProperty("BorderBrush")]
    [FontProperty("Foreground")]
    public class SymbolControl : Control, IRenderable, ISupportsTransparency
    {
        private RenderableControlHelper renderableControlHelper;
        /// <summary>
        /// New instances ask for transparency but do not force it; both flags are plain
        /// auto-properties with no other logic here.
        /// </summary>
        public SymbolControl()
        {
            RequiresTransparency = true;
            ForceTransparency = false;
        }
        /// <summary>
        /// Virtual so derived controls can supply their own bitmap; the explicit IRenderable.Render
        /// calls this method.
        /// </summary>
        protected virtual BitmapSource Render()
        {
            return this.RenderableControlHelper.Render(this);
        }

        /// <summary>
        /// Built on the first render and reused afterwards.
        /// </summary>
        private RenderableControlHelper RenderableControlHelper
        {
            get
            {
                if (this.renderableControlHelper == null)
                {
                    this.renderableControlHelper = new RenderableControlHelper();
                }

                return this.renderableControlHelper;
            }
        }

        #region Hide of font-related properties to prevent unwanted property grid entries

        /// <summary>
        /// Gets or sets the FontFamily for this control.
        /// NOTE: This property is hidden from the user
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new FontFamily FontFamily
        {
            // The new property exists only to carry the hiding attributes; reads and writes go
            // straight to the base value.
            get { return base.FontFamily; }
            set { base.FontFamily = value; }
        }

        #endregion

        #region Implementation of IRenderable

        BitmapSource IRenderable.Render()
        {
            return this.Render();
        }

        [Browsable(false)]
        public bool RequiresTransparency { get; set; }

        /// <summary>
        /// Of the two transparency flags, only this one is shown in the property grid.
        /// </summary>
        [Browsable(true)]
        [Category("PropertyCategory_Appearance")]
        [DisplayName("Property_ForceTransparency")]
        public bool ForceTransparency { get; set; }

        #endregion
    }
}
