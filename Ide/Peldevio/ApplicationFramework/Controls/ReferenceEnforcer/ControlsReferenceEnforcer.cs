namespace Peldevio.ApplicationFramework.Controls.ReferenceEnforcer
{
    /// <summary>
    /// Calling the empty method from another assembly forces the compiler to keep a reference to
    /// this assembly.
    /// </summary>
    public static class ControlsReferenceEnforcer
    {
        /// <summary>
        /// By calling the empty method Controls will register to Requirements.
        /// </summary>
        public static void EnforceAssemblyManifestReference()
        {
        }
    }
}
