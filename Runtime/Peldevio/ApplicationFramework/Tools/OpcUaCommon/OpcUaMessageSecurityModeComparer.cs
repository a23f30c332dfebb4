/*
 * Compares an endpoint's OPC UA message security mode with the configured mode, one case per mode.
 * A null configured mode is read as the enum value zero, and any configured value other than None,
 * Sign or SignAndEncrypt never matches.
 */
using Peldevio.ApplicationFramework.Interfaces.OpcUaCommon;
using System.Collections.Generic;
using Ua = Opc.Ua;

namespace Peldevio.ApplicationFramework.Tools.OpcUaCommon
{
    public static class OpcUaMessageSecurityModeComparer
    {
        public static bool AreEqual(Ua.MessageSecurityMode endpointSecurityMode, OpcUaMessageSecurityMode? configuredSecurityMode)
        {
            switch (configuredSecurityMode.GetValueOrDefault())
            {
                case OpcUaMessageSecurityMode.None:
                    return endpointSecurityMode == Ua.MessageSecurityMode.None;
                case OpcUaMessageSecurityMode.Sign:
                    return endpointSecurityMode == Ua.MessageSecurityMode.Sign;
                case OpcUaMessageSecurityMode.SignAndEncrypt:
                    return endpointSecurityMode == Ua.MessageSecurityMode.SignAndEncrypt;
                default:
                    return false;
            }
        }
    }
}
