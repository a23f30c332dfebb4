/*
 * Forms the application URI as a URN, e.g. urn:PeldevioAt:OpcUa: followed by the GUID in its
 * default hyphenated form.
 */
using System;

namespace Peldevio.ApplicationFramework.Tools.OpcUaCommon
{
    public static class ApplicationUriBuilder
    {
        private const string ApplicationName = "PeldevioAt";

        public static string Build(Guid applicationGuid)
        {
            return $"urn:{ApplicationName}:OpcUa:{applicationGuid}";
        }
    }
}
