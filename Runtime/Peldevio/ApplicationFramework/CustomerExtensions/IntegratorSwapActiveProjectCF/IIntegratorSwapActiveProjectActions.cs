namespace Peldevio.ApplicationFramework.CustomerExtensions.IntegratorSwapActiveProjectCF
{
    /// <summary>
    /// Swaps the project the panel runs: the template project unpacked from the active project's
    /// folder, or back to the extension project (the integrator's own).
    /// </summary>
    public interface IIntegratorSwapActiveProjectActions
    {
        /// <summary>
        /// Makes the template project the active one and starts it.
        /// </summary>
        void RunTemplateProject();

        /// <summary>
        /// Makes the extension project the active one again and starts it.
        /// </summary>
        void RunExtensionProject();
    }
}
