/*
 * Exported through MEF as a cross-reference provider that runs TextLibraryMetadataFinder, with the
 * text library name passed to its base.
 */
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference;
using System.ComponentModel.Composition;

namespace Peldevio.ApplicationFramework.Tools.MessageLibrary.CrossReference
{
    [Export(typeof(ICrossReferenceProvider))]
    internal class TextLibraryMetadataProvider : DesignerProjectItemMetadataProvider<TextLibraryMetadataFinder>
    {
        #region Constructors

        public TextLibraryMetadataProvider()
            : base(TextLibraryConstants.TextLibraryNameString)
        {
        }

        #endregion
    }
}
