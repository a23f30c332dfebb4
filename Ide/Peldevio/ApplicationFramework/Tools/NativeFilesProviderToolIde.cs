/*
 * Provides an IDE tool that tells the build which native interop files to carry along. Init fills
 * a list of five files under the unexpanded MSBuild $(TargetDir) macro, all in the
 * ReferenceCopyLocalPaths item group. Both build-file methods answer from that list whatever
 * source path, file name or target platform they are given. Init must therefore run before either
 * method is called.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Peldevio.ApplicationFramework.Common.Tools;
using Core.Api.DI;
using Core.Api.Platform;
using Core.Utilities.Assertion;
using Core.Api.ProjectOutput;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools
{
    [PeldevioTool]
    public sealed class NativeFilesProviderToolIde : ToolBaseIde, IAdditionalStorageExtended
    {
        private readonly ILazy<ISystemGenerationService> systemGeneratorLazy;

        private List<BuildFileInfo> _nativeFilesDesktop;

        public NativeFilesProviderToolIde() : this(GetServiceLazy<ISystemGenerationService>()) {}

        /// <summary>
        /// The lazy service holder must be non-null; the public constructor obtains it from
        /// GetServiceLazy.
        /// </summary>
        private NativeFilesProviderToolIde(ILazy<ISystemGenerationService> systemGeneratorLazy)
        {
            Assert.IsNotNull(systemGeneratorLazy, "systemGeneratorLazy");

            this.systemGeneratorLazy = systemGeneratorLazy;
        }

        protected override void Init()
        {
            base.Init();

            // Path.Combine inserts the platform directory separator, giving for example
            // $(TargetDir)\DB_IOInterface.dll on Windows.
            _nativeFilesDesktop = new List<BuildFileInfo>
            {
                new BuildFileInfo(Path.Combine("$(TargetDir)", "DataSourceInterop.dll"), "ReferenceCopyLocalPaths"),
                new BuildFileInfo(Path.Combine("$(TargetDir)", "DataSourceInterop.dll.config"), "ReferenceCopyLocalPaths"),
                new BuildFileInfo(Path.Combine("$(TargetDir)", "DB_IOInterface.dll"), "ReferenceCopyLocalPaths"),
                new BuildFileInfo(Path.Combine("$(TargetDir)", "DB_IAsyncGpsAdapter.dll"), "ReferenceCopyLocalPaths"),
                new BuildFileInfo(Path.Combine("$(TargetDir)", "DB_IBarcodeReaderAdapter.dll"), "ReferenceCopyLocalPaths")
            };
        }

        protected override string[] GetBuildFiles(string sourcePath, string fileName, TargetPlatform buildTarget)
        {
            return _nativeFilesDesktop.Select(file => file.FileName).ToArray();
        }

        /// <summary>
        /// Returns a fresh array on each call, so callers can't alter the stored list;
        /// GetBuildFiles exposes the same entries as bare paths.
        /// </summary>
        BuildFileInfo[] IAdditionalStorageExtended.GetBuildFileInfos(string sourcePath, string fileName, TargetPlatform buildTarget)
        {
            return _nativeFilesDesktop.ToArray();
        }
    }
}
