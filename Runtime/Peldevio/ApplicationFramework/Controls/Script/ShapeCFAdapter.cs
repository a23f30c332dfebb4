/*
 * Exposes a ShapeCF to scripts under generic names, mapping Fill, Outline and OutlineThickness
 * onto the shape's Fill, Stroke and StrokeThickness. It also translates those script names into
 * the shape's property names for the base adapter's property lookup.
 */
using System.ComponentModel;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Controls.Controls;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public class ShapeCFAdapter : ColorControlCFAdapter
    {
        private const string PropFill = "Fill";
        private const string PropStroke = "Stroke";
        private const string PropStrokeThickness = "StrokeThickness";

        /// <summary>
        /// The cast throws if AdaptedObject is not a ShapeCF, so every shape property needs a shape
        /// to be adapted first.
        /// </summary>
        private ShapeCF AdaptedShape => (ShapeCF)AdaptedObject;

        [EditorBrowsable(EditorBrowsableState.Always)]
        public override BrushCF Fill
        {
            get => AdaptedShape.Fill;

            set => AdaptedShape.Fill = value;
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public override BrushCF Outline
        {
            get => AdaptedShape.Stroke;

            set => AdaptedShape.Stroke = value;
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public override double OutlineThickness
        {
            get => AdaptedShape.StrokeThickness;

            // The cast truncates toward zero, so a script value of 2.7 becomes a thickness of 2.
            set => AdaptedShape.StrokeThickness = (int)value;
        }

        public override string GetAdaptedProperty(string propertyName)
        {
            if (propertyName == "Fill")
            {
                return PropFill;
            }

            if (propertyName == "Outline")
            {
                return PropStroke;
            }

            if (propertyName == "OutlineThickness")
            {
                return PropStrokeThickness;
            }

            // Names other than the three script names fall through unchanged to the base mapping.
            return base.GetAdaptedProperty(propertyName);
        }
    }
}
