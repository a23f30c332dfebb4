/*
 * Registers the zip service as a tool and adds its archive to builds as additional storage. Only
 * GetBuildFiles does work. Load, save and delete do nothing, and no build directories or ignored
 * files are reported.
 */
using System.IO;
using Peldevio.ApplicationFramework.Common.Tools;
using Core.Api.DI;
using Core.Api.ProjectOutput;
using Core.Api.Platform;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.RenderableControl
{
    [PeldevioTool]
    public class RenderableControlTool : ToolBaseIde, IAdditionalStorage
    {
        private IRenderableControlServiceIde _service;

        /// <summary>
        /// Resolved on first access and then cached.
        /// </summary>
        private IRenderableControlServiceIde Service => _service ??= GetService<IRenderableControlServiceIde>();

        protected override void RegisterServices()
        {
            // The service is constructed only when it is first requested.
            RegisterServiceLazy<IRenderableControlServiceIde>(() => new RenderableControlServiceIde());
        }

        void IAdditionalStorage.Load(string projectDirectory, string tempDirectory)
        {
            // Don't need to implement this
        }

        void IAdditionalStorage.Save(string projectDirectory, string tempDirectory)
        {
            // Don't need to implement this
        }

        void IAdditionalStorage.Delete(string projectDirectory, string tempDirectory)
        {
            // Don't need to implement this
        }

        string[] IAdditionalStorage.GetBuildFiles(string projectDirectory, string tempDirectory, TargetPlatform targetPlatform)
        {
            // Existence is checked on each call, so builds get an empty list until the archive
            // file exists.
            return File.Exists(Service.ZipFilePath) ? new string[] { Service.ZipFilePath } : new string[] { };
        }

        string[] IAdditionalStorage.GetBuildDirectories(string projectDirectory, string tempDirectory, TargetPlatform targetPlatform)
        {
            // Returns null here, not an empty array.
            return null;
        }

        string[] IAdditionalStorage.GetFilesToIgnore(string projectDirectory, TargetPlatform targetPlatform)
        {
            return new string[] { };
        }
    }
}
