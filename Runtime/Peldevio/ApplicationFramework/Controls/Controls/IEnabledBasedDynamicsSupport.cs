/*
 * Lets an owned control recompute its enabled state or turn off enabled dynamics.
 */
namespace Peldevio.ApplicationFramework.Controls.Controls
{
    public interface IEnabledBasedDynamicsSupport : IOwnedControl
    {
        void ReevaluateEnabled();
        
        void DisableEnabledDynamics();
    }
}
