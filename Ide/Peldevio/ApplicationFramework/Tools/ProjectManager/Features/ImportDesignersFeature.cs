namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Features
{
    /// <summary>
    /// This class represents the ImportDesignersFeature feature: importing designers into the project.
    /// </summary>
    public class ImportDesignersFeature : Peldevio.ApplicationFramework.Common.Features.Feature
    {
        public ImportDesignersFeature(bool isEnabled) : base(false, isEnabled) { }
    }
}
