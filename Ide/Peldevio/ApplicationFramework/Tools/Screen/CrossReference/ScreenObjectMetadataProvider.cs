namespace Peldevio.ApplicationFramework.Tools.Screen.CrossReference
{
    using System.ComponentModel.Composition;

    using Core.Api.CrossReference;
    using Peldevio.ApplicationFramework.Interfaces.CrossReference;
    using Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference;
    using Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign;

    /// <summary>
    /// Defines a component for extracting counted registered screen objects metadata contained in a screen window.
    /// </summary>
    [Export(typeof(ICrossReferenceProvider))]
    public class ScreenObjectMetadataProvider : DesignerProjectItemMetadataProvider<ScreenObjectMetadataFinder>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScreenObjectMetadataProvider"/> class.
        /// </summary>
        public ScreenObjectMetadataProvider()
            : base(nameof(ScreenObjectMetadataProvider))
        {
        }
    }
}
