/*
 * A versioned XAML conversion step that handles cross-reference files by deleting them and returns
 * DeleteFiles' result.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("2.41.10066")]
    public class RemoveCrossReferenceFilesConverter : XamlConverter
    {
        protected override bool ConvertCrossReferenceFiles(IEnumerable<string> fileNames)
        {
            return DeleteFiles(fileNames);
        }
    }
}
