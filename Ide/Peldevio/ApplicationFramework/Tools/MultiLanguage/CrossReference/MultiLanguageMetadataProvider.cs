/*
 * Exports a cross-reference provider built on the designer project item metadata provider,
 * parameterized with MultiLanguageMetadataFinder and a multi-language XML namespace taken from
 * Strings.
 */
using System.ComponentModel.Composition;
using Core.Api.CrossReference;
using PMCR = Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.CrossReference
{
  [Export(typeof(ICrossReferenceProvider))]
  internal class MultiLanguageMetadataProvider : PMCR.DesignerProjectItemMetadataProvider<MultiLanguageMetadataFinder>
  {
    public MultiLanguageMetadataProvider()
      : base(Strings.MultiLanguageMetadataProviderXmlNameSpace)
    {
    }
  }
}
