/*
 * Lets an owned control blink or show through dynamics values, recompute its visibility, or turn
 * visibility dynamics off.
 */
namespace Peldevio.ApplicationFramework.Controls.Controls
{
    public interface IVisibilityBasedDynamicsSupport : IOwnedControl
    {
        bool IsBlinkEnabled { get; set; }

        int BlinkInterval { get; set; }

        bool BlinkDynamicsValue { get; set; }

        bool VisibleDynamicsValue { get; set; }

        void ReevaluateVisibility();

        void DisableVisibleDynamics();
    }
}
