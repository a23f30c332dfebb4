using System.IO;
using Core.Api.DI;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Screen
{
    /// <summary>
    /// The designer-side screen manager tool other tools depend upon; it knows where the screen ID
    /// file of the current project lies.
    /// </summary>
    [PeldevioTool]
    public class ScreenManagerIdeTool : ToolBaseIde
    {
        /// <summary>
        /// Offers the screen manager's actions (start, previous and next screen).
        /// </summary>
        protected override void Init()
        {
            base.Init();
            GetService<IActionService>().AddActionTypeFromTool(typeof(IScreenManager));
        }

        /// <summary>
        /// The screen ID file that ScreenIDsXmlFileWriter writes under the current target's project path.
        /// </summary>
        public static string PathToScreenIDsXmlFile
        {
            get
            {
                var targetService = ServiceContainerCF.GetService<ITargetService>();
                return ScreenIDsXmlFilePath(targetService.CurrentTargetInfo.ProjectPath);
            }
        }

        /// <summary>
        /// The screen ID file under the given project path.
        /// </summary>
        internal static string ScreenIDsXmlFilePath(string projectPath)
        {
            return Path.Combine(projectPath, @"StandardTags\ScreenIDs", ScreenIDSettings.ScreenIDFile);
        }
    }
}
