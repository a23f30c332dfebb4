using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions
{
    /// <summary>
    /// Generates the project resources an places them inside a resource file.
    /// </summary>
    internal interface IResourceGenerator
    {
        /// <summary>
        /// Cleans the old resources and replaces them with new ones from the project.
        /// </summary>
        void GenerateIdeProjectResources();

        /// <summary>
        /// Adds the resource of the specified project item to the resource file.
        /// </summary>
        /// <param name="projectItem">Resource created from the project item</param>
        /// <param name="isFinalBuild">True if the resources should be fixed at build time, false by default meaning they will be overwritten.</param>
        void AddResourceToIdeProjectResourceFile(IProjectItem projectItem, bool isFinalBuild = false);

        /// <summary>
        /// Appends a runtime resource to resource file for runtime localization. Replaces the existing one if a conflict arises.
        /// </summary>
        /// <param name="projectItem">Resource created from the project item</param>
        /// <param name="isFinalBuild">True if the resources should be fixed at build time, false by default meaning they will be overwritten.</param>
        /// <param name="renderableControlResources">A helper class used for saving runtime renderable control reusable resources.</param>
        void AddResourceToIdeProjectResourceFile(IProjectItem projectItem, bool isFinalBuild, RenderableControlResourcesHelper renderableControlResources);
    }
}
