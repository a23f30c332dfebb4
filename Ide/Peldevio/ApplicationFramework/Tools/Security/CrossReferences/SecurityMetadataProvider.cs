/*
 * Exports the security metadata finder through MEF as a cross-reference provider and places its
 * entries under the security subcategory.
 */
namespace Peldevio.ApplicationFramework.Tools.Security.CrossReferences
{
    using System.ComponentModel.Composition;
    using Core.Api.CrossReference;
    using ProjectManager.CrossReference;

    [Export(typeof(ICrossReferenceProvider))]
    internal class SecurityMetadataProvider : DesignerProjectItemMetadataProvider<SecurityMetadataFinder>
    {
        public SecurityMetadataProvider()
            : base(CrossReferenceStrings.CrossReferenceSecuritySubCategory)
        {
        }
    }
}
