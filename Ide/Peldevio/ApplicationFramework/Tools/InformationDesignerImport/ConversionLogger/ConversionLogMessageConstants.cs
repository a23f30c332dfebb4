using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConversionLogger.Resources;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConversionLogger
{
    /// <summary>
    /// Provides constants for the several conversion log messages
    /// </summary>
    /// <remarks>Additional constants for warnings and errors can be defined here</remarks>
    public static class ConversionLogMessageConstants
    {
        /// <summary>
        ///  Gets the string resource 'ConversionDiscardedDynamics' from Resources.resx.
        /// </summary>
        public static readonly string ConversionDiscardedDynamics = LabelResources.ConversionDiscardedDynamics;
        /// <summary>
        ///  Gets the string resource 'ConversionDiscarded' from Resources.resx.
        /// </summary>
        public static readonly string ConversionDiscarded = LabelResources.ConversionDiscarded;

        /// <summary>
        ///  Gets the string resource 'ConvertingBlock' from Resources.resx.
        /// </summary>
        public static readonly string ConvertingBlock = LabelResources.ConvertingBlock;

        /// <summary>
        /// Gets the delimiter of messages
        /// </summary>
        public static readonly Char Delimiter = LogEntry.Delimiter;

        /// <summary>
        /// Gets all message constants
        /// </summary>
        /// <returns>List of message constants</returns>
        public static List<string> GetAllMessageConstants()
        {
            // LogEntry matches message parts by prefix in this order and stops at the first match,
            // so a constant that is a prefix of another must come after the longer one.
            // ConversionDiscardedDynamics is listed before ConversionDiscarded so that its part is
            // not matched by the shorter prefix.
            return new List<string>()
            {
                ConversionDiscardedDynamics,
                ConversionDiscarded,
                ConvertingBlock
            };
        }
    }
}
