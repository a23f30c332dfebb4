/*
 * Holds what the screen merge works on: the template and extension directories and screen lists,
 * and the template's forced parent screen. It also holds whether scripts on extension project
 * screens are allowed.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Screen
{
    using System.Collections.Generic;
    using Peldevio.ApplicationFramework.Interfaces;

    public interface IScreenSettings
    {
        string TemplateDirectory { get; set; }

        string ExtensionDirectory { get; set; }

        IEnumerable<ScreenCoreInfo> TemplateScreensInfo { get; set; }

        IEnumerable<ScreenCoreInfo> ExtensionScreensInfo { get; set; }

        ITemplateScreen TemplateProjectForcedParentScreen { get; set; }

        bool PermitExtensionProjectScreenScripts { get; set; }
    }
}
