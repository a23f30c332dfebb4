using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient.Validation
{
    public sealed partial class PasswordEncryptionValidator
    {
        /// <summary>
        /// The OPC client service whose controllers are checked.
        /// </summary>
        private readonly ILazy<IOpcClientServiceIde> _opcClientServiceIde;
    }
}
