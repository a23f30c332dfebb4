/*
 * A build tool that sets its Name in Init. For Windows Store targets it writes a one-byte file
 * named WinRT.empty into the source folder and returns that path as the only build file. Every
 * other platform gets the base tool's build files.
 */
using Core.Api.DI;
using Core.Api.Platform;
using Peldevio.ApplicationFramework.Common.Tools;
using System.IO;

namespace Peldevio.ApplicationFramework.Tools.Build.ComRegistrationConfigTool
{
    [PeldevioTool]
    internal sealed class ComRegistrationConfigTool : ToolBaseIde
    {
        protected override void Init()
        {
            base.Init();
            base.Name = "ComRegistrationConfigTool";
        }

        protected override string[] GetBuildFiles(string sourceFolder, string destinationFolder, TargetPlatform targetPlatform)
        {
            if(targetPlatform == TargetPlatform.WindowsStore)
            {
                var filePath = Path.Combine(sourceFolder, "WinRT.empty");
                var output = new FileInfo(filePath);
                using (var fileStream = output.OpenWrite())
                {
                    fileStream.WriteByte(0x01);
                }
                return new[] { filePath };
            }
            return base.GetBuildFiles(sourceFolder, destinationFolder, targetPlatform);
        }
    }
}
