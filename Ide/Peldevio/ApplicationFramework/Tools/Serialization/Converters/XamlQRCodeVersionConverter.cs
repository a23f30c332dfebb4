/*
 * Conversion to this version deletes every type reference file path passed in and returns whatever
 * DeleteFiles reports. This class overrides no other conversion step.
 */
using Peldevio.ApplicationFramework.Tools.Serialization;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Deletes all type reference files
    /// </summary>
    [XmlConverterVersion("2.38.1526")]
    internal class XamlQRCodeVersionConverter : XamlConverter
    {
        protected override bool ConvertTypeReferenceFiles(IEnumerable<string> typeReferenceFilePaths)
        {
            return DeleteFiles(typeReferenceFilePaths);
        }
    }
}
