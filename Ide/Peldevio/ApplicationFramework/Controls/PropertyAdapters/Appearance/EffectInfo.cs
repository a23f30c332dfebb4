/*
 * Keeps the drop shadow of an element as four separately tracked values (angle, color, depth and
 * opacity) backed by a single Effect. Every setter builds a whole new DropShadowEffect from the
 * new value and the current other three, and raises that value's flag. The getters read the held
 * effect or fall back to the DropShadowEffect property defaults. Apply and Clear act only when
 * some flag is set and skip elements that carry a BitmapEffect. Clone replays just the changed
 * values onto a fresh info for another owner.
 */
namespace Peldevio.ApplicationFramework.Controls.PropertyAdapters.Appearance
{
    using System;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Effects;
    using Peldevio.ApplicationFramework.Interfaces;

    public class EffectInfo : AppearanceInfo, IEffectInfo
    {
        #region instance fields

        /// <summary>
        /// There is one flag per shadow value; the constructors leave all four false.
        /// </summary>
        private bool isShadowAngleChanged;
        private bool isShadowColorChanged;
        private bool isShadowDepthChanged;
        private bool isShadowOpacityChanged;
        private Effect effect;
        #endregion

        #region constructors
        public EffectInfo(DependencyObject dependencyObject, DependencyProperty dependencyProperty)
            : base(dependencyObject, dependencyProperty)
        {
            // The current effect is held by reference, and setting it through the private setter
            // raises no flag.
            this.Effect = dependencyObject.GetValue(dependencyProperty) as Effect;
        }

        public EffectInfo(DependencyObject dependencyObject, DependencyProperty dependencyProperty, BaseValueSource baseValueSource)
            : base(dependencyObject, dependencyProperty, baseValueSource)
        {
            this.Effect = dependencyObject.GetValue(dependencyProperty) as Effect;
        }

        #endregion

        #region public methods

        protected virtual bool IsShadowAngleChanged
        {
            get { return this.isShadowAngleChanged; }
            private set { this.isShadowAngleChanged = value; }
        }

        protected virtual bool IsShadowColorChanged
        {
            get { return this.isShadowColorChanged; }
            private set { this.isShadowColorChanged = value; }
        }

        protected virtual bool IsShadowDepthChanged
        {
            get { return this.isShadowDepthChanged; }
            private set { this.isShadowDepthChanged = value; }
        }

        protected virtual bool IsShadowOpacityChanged
        {
            get { return this.isShadowOpacityChanged; }
            private set { this.isShadowOpacityChanged = value; }
        }

        protected override bool IsChanged
        {
            get
            {
                if (base.IsChanged) return true;
                return IsShadowAngleChanged || IsShadowDepthChanged || IsShadowColorChanged || IsShadowOpacityChanged;
            }
        }

        protected virtual Effect Effect
        {
            get { return this.effect;}
            private set{this.effect = value;}
        }

        protected virtual ShadowAngle ShadowAngle
        {
            set
            {
                if (ShadowAngle == value) return;
                // Choosing NoShadow makes the rebuilt effect null. After that, color, depth and
                // opacity read back as DropShadowEffect defaults, so values set before are lost.
                Effect = CreateDropShadowEffect(value, ShadowColor, ShadowDepth, ShadowOpacity);
                IsShadowAngleChanged = true;
            }
            get
            {
                DropShadowEffect drop = Effect as DropShadowEffect;
                if (drop == null)
                    return ShadowAngle.NoShadow;
                // The direction is truncated to int before the check. Any direction that is not a
                // defined ShadowAngle, or any effect other than a drop shadow, reads as NoShadow.
                if (!Enum.IsDefined(typeof(ShadowAngle), (int)drop.Direction))
                    return ShadowAngle.NoShadow;
                return (ShadowAngle)drop.Direction;
            }

        }

        protected virtual Color ShadowColor
        {
            set
            {
                if (ShadowColor == value) return;
                // While the angle reads as NoShadow the rebuilt effect is null, so the color is
                // not kept although its flag is raised; the same holds for depth and opacity.
                Effect = CreateDropShadowEffect(ShadowAngle, value, ShadowDepth, ShadowOpacity);
                IsShadowColorChanged = true;
            }
            get
            {
                DropShadowEffect drop = Effect as DropShadowEffect;
                if (drop != null)
                    return drop.Color;
                // The default color comes from the dependency property's default metadata when no
                // drop shadow is held.
                return (Color)DropShadowEffect.ColorProperty.DefaultMetadata.DefaultValue;
            }
        }

        protected virtual double ShadowDepth
        {
            set
            {
                if (ShadowDepth == value) return;
                Effect = CreateDropShadowEffect(ShadowAngle, ShadowColor, value, ShadowOpacity);
                IsShadowDepthChanged = true;
            }
            get
            {
                DropShadowEffect drop = Effect as DropShadowEffect;
                if (drop != null)
                    return drop.ShadowDepth;

                return (double)DropShadowEffect.ShadowDepthProperty.DefaultMetadata.DefaultValue;
            }
        }

        protected virtual double ShadowOpacity
        {
            set
            {
                if (ShadowOpacity == value) return;
                Effect = CreateDropShadowEffect(ShadowAngle, ShadowColor, ShadowDepth, value);
                IsShadowOpacityChanged = true;
            }
            get
            {
                DropShadowEffect drop = Effect as DropShadowEffect;
                if (drop != null)
                    return drop.Opacity;
                return (double)DropShadowEffect.OpacityProperty.DefaultMetadata.DefaultValue;
            }
        }
        #endregion

        #region AppearanceInfo

        protected override void Clear()
        {
            // With no flag set, the property keeps whatever value it has, including a value set
            // elsewhere.
            if (!IsShadowAngleChanged && !IsShadowDepthChanged && !IsShadowColorChanged && !IsShadowOpacityChanged) return;

            // An element with a bitmap effect set is left alone in both Clear and Apply.
            if (HasBitmapEffect)
                return;

            DependencyObject.ClearValue(DependencyProperty);
        }

        protected override void Apply()
        {
            if (!IsShadowAngleChanged && !IsShadowDepthChanged && !IsShadowColorChanged && !IsShadowOpacityChanged) return;

            if (HasBitmapEffect)
                return;

            // A null effect, from NoShadow, is written as a local null and so removes any shadow
            // from the element.
            DependencyObject.SetValue(DependencyProperty, Effect);
        }

        protected override IAppearanceInfo Clone(DependencyObject newOwner, DependencyProperty dependencyProperty)
        {
            // The new info starts from the new owner's current effect and takes this info's value
            // source.
            IEffectInfo effectInfo = new EffectInfo(newOwner, dependencyProperty, BaseValueSource);
            // The angle is replayed first so that the later setters rebuild an effect that carries
            // it. Each setter compares with the new owner's value, so a value that already matches
            // there stays unflagged.
            if (IsShadowAngleChanged)
                effectInfo.ShadowAngle = ShadowAngle;
            if (IsShadowColorChanged)
                effectInfo.ShadowColor = ShadowColor;
            if (IsShadowDepthChanged)
                effectInfo.ShadowDepth = ShadowDepth;
            if (IsShadowOpacityChanged)
                effectInfo.ShadowOpacity = ShadowOpacity;

            return effectInfo;
        }

        protected override void SetAllPropertiesChanged()
        {
            // Raising all four flags makes Apply write the held effect even if no value was
            // edited.
            IsShadowAngleChanged = true;
            IsShadowColorChanged = true;
            IsShadowDepthChanged = true;
            IsShadowOpacityChanged = true;
        }
        #endregion

        #region helperMethods

        private bool HasBitmapEffect
        {
            get
            {
                if( ( DependencyObject.GetValue( UIElement.BitmapEffectProperty ) as BitmapEffect ) != null )
                {
                    return true;
                }
                return false;
            }
        }

        private DropShadowEffect CreateDropShadowEffect(ShadowAngle shadowAngle, Color shadowColor, double shadowDepth, double shadowOpacity)
        {
            // NoShadow is the only angle that yields no effect; every other angle makes a new
            // instance and never changes the held one.
            if (shadowAngle == ShadowAngle.NoShadow)
                return null;
            return new DropShadowEffect
            {
                Color = shadowColor,
                Direction = (double)shadowAngle,
                Opacity = shadowOpacity,
                ShadowDepth = shadowDepth
            };
        }
        #endregion

        #region IEffectInfo
        /// <summary>
        /// These forward to the protected members. After construction, Effect is read-only to
        /// callers and changes only through the four shadow setters.
        /// </summary>
        Effect IEffectInfo.Effect { get { return Effect; } }
        ShadowAngle IEffectInfo.ShadowAngle { get { return ShadowAngle; } set { ShadowAngle = value; } }
        Color IEffectInfo.ShadowColor { get { return ShadowColor; } set { ShadowColor = value; } }
        double IEffectInfo.ShadowDepth { get { return ShadowDepth; } set { ShadowDepth = value; } }
        double IEffectInfo.ShadowOpacity { get { return ShadowOpacity; } set { ShadowOpacity = value; } }

        bool IEffectInfo.IsShadowAngleChanged { get { return IsShadowAngleChanged; } }
        bool IEffectInfo.IsShadowDepthChanged { get { return IsShadowDepthChanged; } }

        bool IEffectInfo.IsShadowColorChanged { get { return IsShadowColorChanged; } }
        bool IEffectInfo.IsShadowOpacityChanged { get { return IsShadowOpacityChanged; } }
        #endregion
    }
}
