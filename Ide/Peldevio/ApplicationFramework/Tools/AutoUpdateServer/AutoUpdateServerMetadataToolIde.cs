/*
 * At build time, writes the names of the controllers held by IOpcClientServiceIde into an XML file
 * in the source folder and returns that file's path as the only build file. Each controller
 * becomes a ControllerInfo carrying just its name, and the array is written with one static
 * XmlSerializer shared by all instances.
 */
using System.Linq;
using Core.Api.DI;
using Core.Api.Platform;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using System.IO;
using System.Xml.Serialization;

namespace Peldevio.ApplicationFramework.Tools.AutoUpdateServer
{
    [PeldevioTool]
    internal sealed class AutoUpdateServerMetadataToolIde : ToolBaseIde
    {
        private const string controllersSerializationFileName = "ControllersSerialization.xml";

        private static readonly XmlSerializer serializerName 
            = new XmlSerializer(typeof(ControllerInfo[]), new[] { typeof(ControllerInfo) });

        protected override string[] GetBuildFiles(string sourceFolder, string destinationFolder, TargetPlatform targetPlatform)
        {
            var opcClientService = ServiceContainerCF.GetService<IOpcClientServiceIde>();
            var controllers = opcClientService.Controllers;

            

            ControllerInfo[] controllerInfo = controllers.Select(x => new ControllerInfo { Name = x.Name }).ToArray();
            string newFilePath = Path.Combine(sourceFolder, controllersSerializationFileName);

            // FileMode.Create overwrites any file already at that path, so the XML lists only the
            // current controllers.
            using (Stream outStream = File.Open(newFilePath, FileMode.Create))
            {
                (serializerName).Serialize(outStream, controllerInfo);
            }

            return new string[] { newFilePath };
        }
    }
}
