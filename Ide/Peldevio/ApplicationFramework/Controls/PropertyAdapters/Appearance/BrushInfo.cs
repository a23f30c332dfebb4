/*
 * Keeps an editable copy of a brush property so the value can be changed, inspected and then
 * applied back to, or cleared from, the owning object. The constructors copy the current brush
 * without raising the change flag. Only assigning through the Brush setter, or
 * SetAllPropertiesChanged, raises it, and Apply and Clear do nothing until it is set. Gradient
 * colors and fill direction are derived from whatever brush is held.
 */
using System.Windows;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Common.TypeConverters;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.PropertyAdapters.Appearance
{
    public class BrushInfo : AppearanceInfo, IBrushInfo
    {
        #region instance fields

        private bool isBrushChanged;
        private Brush brush;

        #endregion

        #region constructors

        public BrushInfo(DependencyObject dependencyObject, DependencyProperty dependencyProperty)
            : base(dependencyObject, dependencyProperty)
        {
            this.UpdateBrushFromDependency(dependencyObject, dependencyProperty);
        }

        public BrushInfo(DependencyObject dependencyObject, DependencyProperty dependencyProperty, BaseValueSource baseValueSource)
            : base(dependencyObject, dependencyProperty, baseValueSource)
        {
            this.UpdateBrushFromDependency(dependencyObject, dependencyProperty);
        }

        private void UpdateBrushFromDependency(DependencyObject dependencyObject, DependencyProperty dependencyProperty)
        {
            // A value that is not a Brush, including null, leaves the held brush null.
            this.brush = dependencyObject.GetValue(dependencyProperty) as Brush;
            if (this.brush != null)
            {
                // Cloning a Freezable gives a separate modifiable copy, so edits here do not reach
                // the element's brush before Apply.
                this.brush = this.Brush.Clone();
            }
        }

        #endregion

        #region protected methods

        protected virtual Color StartGradientColor
        {
            get { return this.GetColor(GradientColorType.Start); }
        }

        protected virtual Color EndGradientColor
        {
            get { return this.GetColor(GradientColorType.End); }
        }

        protected virtual FillDirection FillDirection
        {
            get
            {
                // A solid brush has no direction; any other non-gradient brush, or null, also
                // yields None.
                if (this.Brush is SolidColorBrush)
                    return FillDirection.None;
                else if (this.Brush is GradientBrush)
                    return WPFToCFBrushConverter.GetFillDirection(this.Brush as GradientBrush);
                return FillDirection.None;
            }
        }

        protected override IAppearanceInfo Clone(DependencyObject newOwner, DependencyProperty dependencyProperty)
        {
            // The clone starts from the new owner's own brush and keeps the base value source of
            // this info.
            BrushInfo brushInfo = new BrushInfo(newOwner, dependencyProperty, this.BaseValueSource);
            if (this.IsBrushChanged)
                brushInfo.Brush = this.Brush;
            return brushInfo;
        }

        protected override void SetAllPropertiesChanged()
        {
            this.isBrushChanged = true;
        }
        #endregion

        #region public methods

        protected virtual Brush Brush
        {
            set
            {
                // This is a reference comparison: assigning the same instance neither stores nor
                // flags anything, while an equal but separate brush does.
                if (this.brush == value) return;

                this.brush = value;
                this.isBrushChanged = true;
            }
            get { return this.brush; }
        }

        protected virtual bool IsBrushChanged
        {
            get { return this.isBrushChanged; }
        }

        protected override bool IsChanged
        {
            get
            {
                if (base.IsChanged) return true;
                return IsBrushChanged;
            }
        }
        #endregion

        #region AppearanceInfo
        protected override void Clear()
        {
            if (this.IsBrushChanged)
            {
                // A bound property is left untouched so its binding survives; ClearValue would
                // remove it.
                if (!this.IsDataBound)
                {
                    // Removing the local value lets the style, inheritance or default supply the
                    // brush again.
                    this.DependencyObject.ClearValue(this.DependencyProperty);
                }
            }
        }

        protected override void Apply()
        {
            if (this.IsBrushChanged)
            {
                if (!this.IsDataBound)
                {
                    // Writes the held instance itself as the local value.
                    this.DependencyObject.SetValue(this.DependencyProperty, this.Brush);
                }
            }
        }
        #endregion

        #region helperMethods
        private Color GetColor(GradientColorType gradientColorType)
        {
            // Color lookup for both ends of a gradient is delegated to the helper.
            return GradientBrushHelper.GetBrushColor(Brush, gradientColorType);
        }
        #endregion

        #region Base Class Overrides
        public override string ToString()
        {
            return string.Format("BrushInfo: Brush: {0} {1} StartGradient: {2} EndGradient: {3} FillDirection: {4}",
                                 Brush, IsBrushChanged, StartGradientColor, EndGradientColor, FillDirection);
        }
        #endregion

        #region IBrushInfo
        Brush IBrushInfo.Brush
        {
            get { return Brush; }
            set { this.Brush = value; }
        }

        bool IBrushInfo.IsBrushChanged
        {
            get { return IsBrushChanged; }
        }

        Color IBrushInfo.StartGradientColor
        {
            get { return StartGradientColor; }
        }

        Color IBrushInfo.EndGradientColor
        {
            get { return EndGradientColor; }
        }

        FillDirection IBrushInfo.FillDirection
        {
            get { return FillDirection; }
        }
        #endregion
    }
}
