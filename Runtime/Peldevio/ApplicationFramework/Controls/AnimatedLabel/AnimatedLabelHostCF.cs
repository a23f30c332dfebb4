/*
 * Wraps an animated label control, created through the platform factory service, so that the
 * designer and scripts can set its text, speed, direction and animation flag. Each property setter
 * stops any running animation, applies the value to the label, then calls ShouldAnimate to decide
 * whether to restart it. ShouldAnimate does nothing in design mode or before the first EndInit, so
 * values assigned during initialization take effect only once EndInit runs. Activation and
 * deactivation resume or pause the animation when IsAnimated is set.
 */
namespace Peldevio.ApplicationFramework.Controls.AnimatedLabel
{
    using Core.Component.Api.ComponentModel;
    using Core.Api.ProjectOutput;
    using Core.Api.Service;
    using Core.Api.DI.PlatformFactory;
    using Core.Controls.Api;
    using Core.Controls.Api.Designer;
    using Attributes;
    using Peldevio.ApplicationFramework.Resources.Texts;
    using Script;
    using System.Windows.Forms;

    [ScriptAdapter(typeof(AnimatedLabelCFAdapter))]
    [CopyToOutput("Resco.Core.CF3.dll")]
    [CopyToOutput("Resco.UIElements.CF3.dll")]
    [CopyToOutput("Resco.UIElements.Controls.CF3.dll")]
    public class AnimatedLabelHostCF : RescoHostCF
    {
        /// <summary>
        /// Stays false until the first EndInit. While it is false, ShouldAnimate returns without
        /// starting or stopping anything.
        /// </summary>
        private bool scripted;

        public AnimatedLabelHostCF()
        {
            Width = 10;
            Height = 10;
            scripted = false;
            // Goes through the Text setter, but its ShouldAnimate call returns early because
            // scripted is still false.
            Text = TextsCF.DefaultAnimatedLabelText;
        }

        // Make it non-editable.
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public override int TouchScrollSensitivity
        {
            get { return base.TouchScrollSensitivity; }
            set { base.TouchScrollSensitivity = value; }
        }

        override protected void EndInit()
        {
            base.EndInit();
            // Only the first EndInit applies the animation state. Later calls only run the base
            // logic.
            if (!scripted)
            {
                scripted = true;
                ShouldAnimate();
            }
        }

        protected override Control CreateHostedControl()
        {
            // The Label property casts this hosted control back to IAnimatedLabel for every
            // animation call.
            return ServiceContainerCF.GetService<IPlatformFactoryService>().Create<IAnimatedLabel>() as Control;
        }
        private IAnimatedLabel Label
        {
            get
            {
                return (IAnimatedLabel)HostedControl;
            }
        }

        /// <summary>
        /// Raises the set font event.
        /// </summary>
        /// <param name="newFont">The new font.</param>
        protected override void SetFont(System.Drawing.Font newFont)
        {
            //We need to clone the font because if we set the same font without scripting we don't get the font size >= 24pt (could be a resco bug)
            base.SetFont((System.Drawing.Font)newFont.Clone());
        }

        public void StartAnimation()
        {
            // The guard keeps an already running animation from being restarted.
            if (!Label.AnimationStarted)
            {
                Label.StartAnimation();
            }
        }

        public void StopAnimation()
        {
            if (Label.AnimationStarted)
            {
                Label.StopAnimation();
            }
        }

        /// <summary>
        /// These bounds are inclusive. The int value of AnimationSpeed is compared against them as
        /// a double.
        /// </summary>
        public const double MinimumAnimationSpeed = 1d;
        public const double MaximumAnimationSpeed = 32767d;

        public int AnimationSpeed
        {
            get
            {
                return Label.AnimationSpeed;
            }
            set
            {
                if (Label.AnimationSpeed != value)
                {
                    // Out-of-range values are silently ignored. For example, 0 or 40000 leaves
                    // both the speed and any running animation unchanged.
                    if (value < MinimumAnimationSpeed)
                    {
                        return;
                    }
                    if (value > MaximumAnimationSpeed)
                    {
                        return;
                    }
                    StopAnimation();
                    Label.AnimationSpeed = value;
                    ShouldAnimate();
                }
            }
        }

        [PeldevioLocalizable(true)]
        public override string Text
        {
            get
            {
                return Label.Text;
            }
            set
            {
                StopAnimation();
                Label.Text = value;
                ShouldAnimate();
            }
        }

        /// <summary>
        /// Text is always serialized, even when it still holds the default text.
        /// </summary>
        public bool ShouldSerializeText()
        {
            return true;
        }
        bool animationEnabled = false;
        public bool IsAnimated
        {
            get { return animationEnabled;  }
            set {
                // Assigning the same value again still re-evaluates the animation state.
                animationEnabled = value;
                ShouldAnimate();
            }
        }

        private void ShouldAnimate()
        {
            if (PeldevioDesignerProperties.IsInDesignMode || scripted == false)
                return;

            // Null or empty text stops the animation even when IsAnimated is true.
            if (IsAnimated && !string.IsNullOrEmpty(Text))
                StartAnimation();
            else
                StopAnimation();
        }

        public AnimationDirection AnimationDirection
        {
            get
            {
                return Label.AnimationDirection;
            }
            set
            {
                StopAnimation();
                Label.AnimationDirection = value;
                ShouldAnimate();
            }
        }

        protected override bool KeyPanelIsEditable
        {
            get
            {
                return false;
            }
        }

        protected override bool KeyPanelIsSelectable
        {
            get
            {
                return false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The animation is stopped before base.Dispose runs.
            StopAnimation();
            base.Dispose(disposing);
        }

        public override void OnDeactivated()
        {
            // Leaves the IsAnimated flag unchanged, so OnActivated can resume the animation.
            if (IsAnimated)
                StopAnimation();
            base.OnDeactivated();
        }

        public override void OnActivated()
        {
            // Unlike ShouldAnimate, this path does not check the text, design mode or the scripted
            // flag before starting.
            if (IsAnimated)
            {
                StartAnimation();
            }

            base.OnActivated();
        }
    }
}
