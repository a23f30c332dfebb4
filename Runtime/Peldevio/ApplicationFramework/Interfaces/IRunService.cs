/*
 * Service with one legacy action that runs a file path with arguments.
 */
using Peldevio.ApplicationFramework.Interfaces.Features;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IRunService
    {
        /// <summary>
        /// The attribute names an editor view model by its assembly-qualified type name, and it
        /// allows headless panels, panels with displays and key panels.
        /// </summary>
        [Action(Name = "Run", ActionName = "Run", FeatureType = typeof(IRunActionFeature), EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.ViewModels.RunViewModel, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null",
            HeadlessIsSupported = HeadlessSupport.HeadlessAndDisplaysSupported, KeyPanelIsSupported = KeyPanelSupport.Supported,
            Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/Run.png", ReferenceType=ReferenceType.Service)]
        void LegacyRun(string filePath, string arguments);
    }
}
