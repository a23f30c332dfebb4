namespace Peldevio.ApplicationFramework.Tools.Screen
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;

    using Peldevio.ApplicationFramework.Common;
    using Peldevio.ApplicationFramework.Controls.Layout;
    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// This helper class supports rotation.
    /// </summary>
    public class RotationHelper
    {
        private readonly double initialAngle;
        private Point center;
        private readonly UIElement relativeElement;
        private readonly UIElement element;
        private readonly ILayoutObjectAdapter layout;
        private IModifierKeysInfo hasModifierKeyInfo;

        /// <summary>
        /// Gets or sets the modifier key info.
        /// </summary>
        /// <value>The modifier key info.</value>
        public IModifierKeysInfo ModifierKeysInfo
        {
            get {
                if (this.hasModifierKeyInfo == null)
                {
                    // A default instance is created on first use when none was assigned.
                    this.hasModifierKeyInfo = new ModifierKeysInfo();
                }

                return this.hasModifierKeyInfo;
            }

            set => this.hasModifierKeyInfo = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RotationHelper"/> class.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="relativeElement">The relative element.</param>
        /// <param name="startPoint">The start point.</param>
        public RotationHelper(UIElement element, UIElement relativeElement, Point startPoint)
        {
            this.element = element;
            this.layout = LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter(element);
            Point transformOrigin = this.layout.TransformOrigin;
            // TransformOrigin is relative to the size, so it is scaled to element units. For
            // example, (0.5, 0.5) on a 200×100 layout gives (100, 50).
            transformOrigin.X *= ((ILayoutObjectAdapterCF)this.layout).Width;
            transformOrigin.Y *= ((ILayoutObjectAdapterCF)this.layout).Height;
            this.center = element.TranslatePoint(transformOrigin, relativeElement);
            this.relativeElement = relativeElement;
            // This is the pointer angle around the pivot in degrees, from -180 to 180, with Y
            // pointing down.
            double initialAngle = Math.Atan2(startPoint.Y - center.Y, startPoint.X - center.X) * 180.0 / Math.PI;
            // The current rotation is subtracted so that calling Rotate with startPoint reproduces
            // the existing angle and the element does not jump.
            initialAngle = initialAngle - this.layout.RotationAngle;
            this.initialAngle = initialAngle;
        }

        /// <summary>
        /// This method applies the rotation.
        /// </summary>
        /// <param name="newPoint">The new point.</param>
        public void Rotate(Point newPoint)
        {
            // The result is the element's new absolute angle: the pointer angle minus the grab
            // offset. It is not limited to one turn.
            double a = Math.Atan2(newPoint.Y - center.Y, newPoint.X - center.X) *
                       180.0 / Math.PI - initialAngle;

            a = FixAngle(a);

            this.layout.RotationAngle = a;
            this.element.InvalidateArrange();
        }

        private double FixAngle(double a)
        {
            if (!this.ModifierKeysInfo.CtrlKeyDown)
            {
                return a;
            }

            const int divisor = 45;

            // This rounds to the nearest 45° step. For example, 30 becomes Floor(52.5/45)=1,
            // giving 45. Floor rounds down, so -40 becomes Floor(-17.5/45)=-1, giving
            // -45.
            return Math.Floor((a + (divisor / 2.0)) / divisor) * divisor;
        }
    }
}
