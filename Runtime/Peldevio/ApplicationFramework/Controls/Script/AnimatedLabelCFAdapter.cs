using System;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Controls.AnimatedLabel;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    /// <summary>
    /// Adapter class for the AnimatedLabel.
    /// </summary>
    public class AnimatedLabelCFAdapter : RescoCFAdapter
    {
        /// <summary>
        /// Gets the animated label object.
        /// </summary>
        /// <value>
        /// The animated label object.
        /// </value>
        public AnimatedLabelHostCF AnimatedLabelObject
        {
            get { return (AnimatedLabelHostCF)AdaptedObject; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [animated].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [animated]; otherwise, <c>false</c>.
        /// </value>
        [EditorBrowsable( EditorBrowsableState.Always )]
        public bool Animated
        {
            get
            {
                return AnimatedLabelObject.IsAnimated;
            }
            set
            {
                AnimatedLabelObject.IsAnimated = value;
            }
        }

        /// <summary>
        /// Gets or sets the animation speed.
        /// </summary>
        /// <value>
        /// The animation speed.
        /// </value>
        [EditorBrowsable( EditorBrowsableState.Always )]
        public int AnimationSpeed
        {
            get
            {
                return AnimatedLabelObject.AnimationSpeed;
            }
            set
            {
                AnimatedLabelObject.AnimationSpeed = value;
            }
        }

        /// <summary>
        /// Gets or sets the animation direction.
        /// </summary>
        /// <value>
        /// The animation direction.
        /// </value>
        [EditorBrowsable( EditorBrowsableState.Always )]
        public AnimationDirection AnimationDirection
        {
            get
            {
                return AnimatedLabelObject.AnimationDirection;
            }
            set
            {
                AnimatedLabelObject.AnimationDirection = value;
            }
        }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>
        /// The text.
        /// </value>
        [EditorBrowsable( EditorBrowsableState.Always )]
        public override String Text
        {
            get
            {
                return AnimatedLabelObject.Text;
            }
            set
            {
                AnimatedLabelObject.Text = value;
            }
        }
    }
}
