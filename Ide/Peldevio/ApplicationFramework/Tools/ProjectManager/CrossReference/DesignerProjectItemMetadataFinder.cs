/*
 * Abstract cross-reference finder whose only code passes its fixed name to the base constructor.
 */
namespace Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference
{
    abstract class DesignerProjectItemMetadataFinder : Peldevio.ApplicationFramework.Common.CrossReference.CrossReferenceFinder
    {
        public DesignerProjectItemMetadataFinder() : base("DesignerProjectItemMetadataFinder")
        {
        }
    }
}
