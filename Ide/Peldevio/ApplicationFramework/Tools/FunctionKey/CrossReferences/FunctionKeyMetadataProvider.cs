/*
 * Exported through MEF as a cross-reference provider, it pairs the "function key" name passed to
 * its base with FunctionKeyMetadataFinder, which supplies the actual entries.
 */
using System.ComponentModel.Composition;
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference;

namespace Peldevio.ApplicationFramework.Tools.FunctionKey.CrossReferences
{
    [Export(typeof(ICrossReferenceProvider))]
    internal class FunctionKeyMetadataProvider : DesignerProjectItemMetadataProvider<FunctionKeyMetadataFinder>
    {
        public FunctionKeyMetadataProvider()
            : base("function key")
        {
        }
    }
}
