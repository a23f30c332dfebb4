/*
 * Builds the list of assembly file paths an OPC UA service needs: the three shared assemblies come
 * first, followed by the caller's service-specific names. Each name is prefixed with the relative
 * folder Program; for example, foo.dll becomes Program\foo.dll on Windows.
 */
using Core.Api.Service;
using Core.Api.Application;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.OpcUaCommon
{
    public static class OpcUaDllNameHelper
    {
        public static List<string> GetFilePathNames(List<string> serviceSpecificFileNames)
        {
            var allFileNames = new List<string>();

            allFileNames.AddRange(GetCommonDllNames());
            // Duplicates are kept, so a name already in the shared list appears twice.
            allFileNames.AddRange(serviceSpecificFileNames);

            return GetPathAppendedFileNames(allFileNames);
        }

        private static List<string> GetCommonDllNames()
        {
            return new List<string>() { "Peldevio.ApplicationFramework.Tools.OpcUa.dll",
                                        "Peldevio.ApplicationFramework.Tools.OpcUaCommon.dll",
                                        "OPCFoundation.NetStandard.Opc.Ua.Core.dll"};
        }

        private static List<string> GetPathAppendedFileNames(List<string> fileNames)
        {
            var serviceLocator = ServiceContainerCF.GetService<IFileLocationService>();
            var serviceSpecificPathAppendedFileNames = new List<string>();
            // The paths stay relative, because Path.Combine only joins the folder and the name. An
            // entry that is already rooted replaces the prefix entirely, and a null entry throws.
            serviceSpecificPathAppendedFileNames.AddRange(fileNames.Select(x => Path.Combine(@"Program", x)));

            return serviceSpecificPathAppendedFileNames;
        }
    }
}
