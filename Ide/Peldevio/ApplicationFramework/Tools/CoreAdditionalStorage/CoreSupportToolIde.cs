/*
 * An IDE tool marked with PeldevioTool that adds no files to a build: GetBuildFiles returns an
 * empty array for every target platform.
 */
using System;
using Peldevio.ApplicationFramework.Common.Tools;
using Core.Api.DI;
using Core.Api.Platform;
using Core.Api.Tools;

namespace Peldevio.ApplicationFramework.Tools.CoreAdditionalStorage
{
    [PeldevioTool]
    public class CoreSupportToolIde : ToolBaseIde
    {
        protected override string[] GetBuildFiles(string sourcePath, string fileName, TargetPlatform buildTarget)
        {
            return Array.Empty<string>();
        }
    }
}
