/*
 * Adapts the base UIAnimatedLabelControl to the framework's IAnimatedLabel, IRescoControl and
 * IThirdPartyControl interfaces, and its attributes mark it as the platform factory's
 * IAnimatedLabel implementation for the client runtime on all CPU architectures. Nearly every
 * interface member is an explicit implementation that forwards to the matching base property or
 * method, so callers holding an interface see the control's own state. The only translations are
 * between BrushCF and GradientColor for the background, and between AnimationDirection and
 * AnimationType for the direction.
 */
using System.Drawing;
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Controls.Extensions;
using Resco.Drawing;
using Resco.UIElements.Controls;


namespace Peldevio.ApplicationFramework.Controls.AnimatedLabel
{
    [PlatformFactory(typeof(AnimatedLabelControlCF), typeof(IAnimatedLabel)), PlatformFactoryUsage(TargetPlatform.ClientRuntime, CpuArchitecture.All)]
    public class AnimatedLabelControlCF : UIAnimatedLabelControl, IAnimatedLabel, IRescoControl, IThirdPartyControl
    {
        #region IRescoControl Members
        /// <summary>
        /// Touch-scroll sensitivity is not supported: the getter always returns 0 and the setter
        /// discards the value; the explicit IRescoControl member forwards here, so a derived class
        /// can override it.
        /// </summary>
        protected virtual int TouchScrollSensitivity
        {
            get { return 0; }
            set { }
        }
        #endregion

        #region Implementation of IThirdPartyControl

        Font IThirdPartyControl.Font
        {
            get
            {
                return this.Font;
            }
            set
            {
                this.Font = value;
            }
        }

        #endregion

        #region Implementation of IRescoControl
        BrushCF IRescoControl.Background
        {
            get
            {
                // Built from the base gradient on each read; the setter converts the other way
                // through ToGradientColor before assigning.
                return this.BackgroundGradient.ToBrushCF();
            }
            set
            {
                GradientColor gradient;
                value.ToGradientColor(out gradient);
                this.BackgroundGradient = gradient;
            }
        }

        Color IRescoControl.BorderColor
        {
            get
            {
                return this.BorderColor;
            }
            set
            {
                this.BorderColor = value;
            }
        }

        Color IRescoControl.Foreground
        {
            get
            {
                return this.ForeColor;
            }
            set
            {
                this.ForeColor = value;
            }
        }
        #endregion

        int IRescoControl.BorderThickness
        {
            get
            {
                return BorderThickness;
            }
            set
            {
                BorderThickness = value;
            }
        }

        int IRescoControl.TouchScrollSensitivity
        {
            get
            {
                return this.TouchScrollSensitivity;
            }
            set
            {
                this.TouchScrollSensitivity = value;
            }
        }

        string IAnimatedLabel.Text
        {
            get
            {
                return this.Text;
            }
            set
            {
                this.Text = value;
            }
        }

        bool IAnimatedLabel.AnimationStarted
        {
            get
            {
                return this.AnimationStarted;
            }
        }

        /// <summary>
        /// Works as a toggle: if the animation is already running, this call stops it instead of
        /// restarting it.
        /// </summary>
        void IAnimatedLabel.StartAnimation()
        {
            if (this.AnimationStarted)
            {
                this.StopAnimation();
            }
            else
            {
                this.StartAnimation();
            }
        }

        /// <summary>
        /// Only stops a running animation, so calling it while stopped does nothing.
        /// </summary>
        void IAnimatedLabel.StopAnimation()
        {
            if (this.AnimationStarted)
            {
                this.StopAnimation();
            }
        }

        int IAnimatedLabel.AnimationSpeed
        {
            get
            {
                return this.AnimationSpeed;
            }
            set
            {
                this.AnimationSpeed = value;
            }
        }

        AnimationDirection IAnimatedLabel.AnimationDirection
        {
            get
            {
                // Both casts map by underlying integer value, so AnimationDirection and
                // AnimationType must keep members with the same numbers.
                return (AnimationDirection)this.AnimationType;
            }
            set
            {
                this.AnimationType = (AnimationType)value;
            }
        }

        public AnimatedLabelControlCF()
        {

        }
        void IAnimatedLabel.ResetTextPosition()
        {
            this.ResetTextPosition();
        }
    }
}
