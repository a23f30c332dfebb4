using System;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.StructuredTag.Validation
{
    internal sealed partial class ValidateStructuredTagsInSynchWithStructuredTypes
    {
        /// <summary>
        /// The OPC client service whose global controller holds the structured tags checked.
        /// </summary>
        private readonly Lazy<IOpcClientServiceIde> opcClientServiceIde;
    }
}
