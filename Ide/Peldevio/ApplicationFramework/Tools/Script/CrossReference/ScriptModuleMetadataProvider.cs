using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference;

namespace Peldevio.ApplicationFramework.Tools.Script.CrossReference
{
    /// <summary>
    /// ScriptModuleMetadataProvider
    /// </summary>
    [Export(typeof(Core.Api.CrossReference.ICrossReferenceProvider))]
    class ScriptModuleMetadataProvider : DesignerProjectItemMetadataProvider<ScriptModuleMetadataFinder>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptModuleMetadataProvider" /> class.
        /// </summary>
        public ScriptModuleMetadataProvider() : base("Scripts")
        {
        }
    }
}
