/*
 * Describes a label that scrolls its text, with start, stop and reset calls, a speed and an
 * AnimationDirection. AnimationStarted reports whether it is running.
 */
namespace Peldevio.ApplicationFramework.Controls.AnimatedLabel
{
    public interface IAnimatedLabel : IRescoControl
    {
        string Text { get; set; }

        bool AnimationStarted { get; }

        void StartAnimation();
		
        void StopAnimation();

        void ResetTextPosition();

        int AnimationSpeed { get; set; }

        AnimationDirection AnimationDirection
        {
            get;
            set;
        }
	}
}
