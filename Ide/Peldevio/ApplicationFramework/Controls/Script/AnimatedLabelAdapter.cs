using System.ComponentModel;
using Peldevio.ApplicationFramework.Controls.AnimatedLabel;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    /// <summary>
    /// Script adapter that forwards each property unchanged to the wrapped animated label host.
    /// </summary>
    public class AnimatedLabelAdapter : RescoAdapter
    {
        /// <summary>
        /// Gets or sets the indication whether to animate the text.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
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
        /// Gets or sets the speed of animation in Hertz.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public int AnimationSpeed
        {
            // The value passes to the host as is, with no range check here.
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
        /// Gets or sets the direction of animation.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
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
        /// Gets or sets the text of the animated label.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public string Text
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

        /// <summary>
        /// Get associated AnimatedLabelHost object.
        /// </summary>
        public AnimatedLabelHost AnimatedLabelObject
        {
            get
            {
                // The cast throws when the adapter wraps something other than an
                // AnimatedLabelHost.
                return (AnimatedLabelHost)AdaptedObject;
            }
        }
    }
}
