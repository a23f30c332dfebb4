using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools
{
    /// <summary>
    /// The texts of the system generation tool's checks, looked up in the IDE's text table.
    /// </summary>
    internal static class ToolsStringResources
    {
        internal static string SystemGenerationServiceNoBrandService
        {
            get { return TextsIde.ResourceManager.GetString("SystemGenerationServiceNoBrandService", TextsIde.Culture); }
        }

        internal static string SystemGenerationServiceNoFeatureService
        {
            get { return TextsIde.ResourceManager.GetString("SystemGenerationServiceNoFeatureService", TextsIde.Culture); }
        }

        internal static string SystemGenerationServiceNoTargetService
        {
            get { return TextsIde.ResourceManager.GetString("SystemGenerationServiceNoTargetService", TextsIde.Culture); }
        }

        internal static string SystemGenerationToolNoBrandService
        {
            get { return TextsIde.ResourceManager.GetString("SystemGenerationToolNoBrandService", TextsIde.Culture); }
        }

        internal static string SystemGenerationToolNoFeatureService
        {
            get { return TextsIde.ResourceManager.GetString("SystemGenerationToolNoFeatureService", TextsIde.Culture); }
        }

        internal static string SystemGenerationToolNoTargetService
        {
            get { return TextsIde.ResourceManager.GetString("SystemGenerationToolNoTargetService", TextsIde.Culture); }
        }

        internal static string TargetServieToProviderWrapperNullTargetService
        {
            get { return TextsIde.ResourceManager.GetString("TargetServieToProviderWrapperNullTargetService", TextsIde.Culture); }
        }
    }
}
