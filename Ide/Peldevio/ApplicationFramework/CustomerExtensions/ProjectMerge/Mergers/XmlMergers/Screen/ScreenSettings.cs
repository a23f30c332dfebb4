/*
 * Holds screen merge state as plain get/set properties with no validation: the template and
 * extension project directories, the screens listed in each project, the template project's forced
 * parent screen, and whether extension project screen scripts are permitted. ScreenMerger writes
 * every value before running its screen commands; nothing here computes or checks them.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Screen
{
    /// <summary>
    /// Until they are set, the reference properties stay null and the script permission flag stays
    /// false.
    /// </summary>
    [Export(typeof(IScreenSettings))]
    public class ScreenSettings : IScreenSettings
    {
        #region Implementation of IScreenSettings

        private string templateDirectory;
        public string TemplateDirectory { get { return this.templateDirectory; } set { this.templateDirectory = value; } }

        private string extensionDirectory;
        public string ExtensionDirectory { get { return this.extensionDirectory; } set { this.extensionDirectory = value; } }

        private IEnumerable<ScreenCoreInfo> templateScreensInfo;
        public IEnumerable<ScreenCoreInfo> TemplateScreensInfo { get { return this.templateScreensInfo; } set { this.templateScreensInfo = value; } }

        private IEnumerable<ScreenCoreInfo> extensionScreensInfo;
        public IEnumerable<ScreenCoreInfo> ExtensionScreensInfo { get { return this.extensionScreensInfo; } set { this.extensionScreensInfo = value ; } }

        private ITemplateScreen templateProjectForcedParentScreen;
        public ITemplateScreen TemplateProjectForcedParentScreen { get { return this.templateProjectForcedParentScreen; } set { this.templateProjectForcedParentScreen = value; } }
    
        private bool permitExtensionProjectScreenScripts;
        public bool PermitExtensionProjectScreenScripts { get { return this.permitExtensionProjectScreenScripts; } set { this.permitExtensionProjectScreenScripts = value; } }

        #endregion
    
    }
}
