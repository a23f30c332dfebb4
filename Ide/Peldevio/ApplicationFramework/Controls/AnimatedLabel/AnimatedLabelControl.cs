/*
 * Wraps the third-party animated label so platform code can drive it through IAnimatedLabel,
 * IRescoControl and IThirdPartyControl. Each member is an explicit interface implementation that
 * forwards to the inherited label, so callers reach it only through an interface reference.
 * Starting the animation acts as a toggle, and a start that throws NullReferenceException is
 * queued to be tried again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using log4net;
using Resco.UIElements.Controls;
using Core.Api.DI.PlatformFactory;
using Peldevio.ApplicationFramework.Controls.Extensions;

namespace Peldevio.ApplicationFramework.Controls.AnimatedLabel
{
    /// <summary>
    /// Registers this class as the implementation created for IAnimatedLabel, including in the
    /// designer and in simulation.
    /// </summary>
    [PlatformFactory(typeof(AnimatedLabelControl), typeof(IAnimatedLabel))]
    [PlatformFactoryDesignTimeUsage]
    [PlatformFactorySimulationUsage]
    public class AnimatedLabelControl : UIAnimatedLabelControl, IAnimatedLabel, IRescoControl, IThirdPartyControl
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(AnimatedLabelControl));

        #region ThirdPartyControl

        Font IThirdPartyControl.Font
        {
            get { return ((Control)this).Font; }
            set { ((Control)this).Font = value; }
        }

        Common.Graphics.Logic.BrushCF IRescoControl.Background
        {
            get
            {
                // Converts between the label's gradient and the platform brush in both directions;
                // the setter receives the gradient from DoGradient through an out parameter.
                return this.BackgroundGradient.ToBrushCF();
            }
            set
            {
                Resco.Drawing.GradientColor rescoBackground;
                value.DoGradient(out rescoBackground);
                this.BackgroundGradient = rescoBackground;
            }
        }

        Color IRescoControl.BorderColor
        {
            get { return this.BorderColor; }
            set { this.BorderColor = value; }
        }

        Color IRescoControl.Foreground
        {
            get { return ((Control)this).ForeColor; }
            set { ((Control)this).ForeColor = value; }
        }

        int IRescoControl.BorderThickness
        {
            get { return this.BorderThickness; }
            set { this.BorderThickness = value; }
        }

        int IRescoControl.TouchScrollSensitivity
        {
            // Touch scroll sensitivity is not passed on to the label: reads always give 0 and
            // writes are discarded.
            get { return 0; }
            set { }
        }
        #endregion

        #region IAnimatedLabel

        string IAnimatedLabel.Text
        {
            get { return ((Control)this).Text; }
            set { ((Control)this).Text = value; }
        }

        bool IAnimatedLabel.AnimationStarted
        {
            get { return this.AnimationStarted; }
        }

        void IAnimatedLabel.StartAnimation()
        {
            // Calling start while the animation runs stops it instead, so repeated calls alternate
            // between running and stopped.
            if (AnimationStarted)
            {
                StopAnimation();
                return;
            }

            try
            {
                  base.StartAnimation();
            }
            catch (NullReferenceException ex)
            {
                    Log.Error("Animation could not be started. Will try to start it again in a sec", ex);
                    // BeginInvoke posts the retry to the control's message loop, so it runs after
                    // this call returns and repeats for as long as the exception recurs.
                    base.BeginInvoke(new System.Action(() => ((IAnimatedLabel) this).StartAnimation()));
            }
        }

        void IAnimatedLabel.StopAnimation()
        {
            if (AnimationStarted)
            {
                StopAnimation();
            }
        }

        int IAnimatedLabel.AnimationSpeed
        {
            get { return this.AnimationSpeed; }
            set { this.AnimationSpeed = value; }
        }

        AnimationDirection IAnimatedLabel.AnimationDirection
        {
            // The conversion is a plain cast in both directions, so it relies on
            // AnimationDirection and the third-party AnimationType having matching numeric values.
            get { return (AnimationDirection)this.AnimationType; }
            set { this.AnimationType = (Resco.UIElements.Controls.AnimationType)value; }
        }

        void IAnimatedLabel.ResetTextPosition()
        {
            this.ResetTextPosition();
        }
        #endregion
    }
}
