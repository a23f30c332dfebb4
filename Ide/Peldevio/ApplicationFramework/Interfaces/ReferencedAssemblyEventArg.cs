namespace Peldevio.ApplicationFramework.Interfaces
{
    using System;

    /// <summary>
    /// Argument class for event triggered when a reference is added or removed.
    /// </summary>
    public class ReferencedAssemblyEventArg : EventArgs
    {
        /// <summary>
        /// The references file information.
        /// </summary>
        public IReferencedAssemblyInfo AssemblyFileInfo { get; private set; }

        /// <summary>
        /// Creates a new instance of a ReferencedAssemblyEventArg.
        /// </summary>
        /// <param name="assemblyFileInfo">References file information.</param>
        public ReferencedAssemblyEventArg(IReferencedAssemblyInfo assemblyFileInfo)
        {
            // Stored as given with no null check; the same argument type is used for both
            // ReferencedAssemblyAdded and ReferencedAssemblyRemoved on IProject.
            this.AssemblyFileInfo = assemblyFileInfo;
        }
    }
}
