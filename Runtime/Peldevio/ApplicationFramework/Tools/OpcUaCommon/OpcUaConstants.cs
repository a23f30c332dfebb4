/*
 * Derives per-project names: a subject such as CN=Demo#Peldevio.AT for a project named Demo, and a
 * CurrentUser store path keyed by the project GUID.
 */
using System;

namespace Peldevio.ApplicationFramework.Tools.OpcUaCommon
{
    public static class OpcUaConstants
    {
        public static string GetApplicationSubjectName(string projectName)
        {
            return "CN=" + projectName + "#Peldevio.AT";
        }
        public static string GetApplicationStoreName(Guid projectGuid)
        {
            return $"CurrentUser\\Peldevio.At.OpcUaServer.{projectGuid}\\OpcUa";
        }
    }
}
