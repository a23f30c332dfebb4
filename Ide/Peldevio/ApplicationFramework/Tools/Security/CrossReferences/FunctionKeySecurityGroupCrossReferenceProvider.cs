namespace Peldevio.ApplicationFramework.Tools.Security.CrossReferences
{
    using System.ComponentModel.Composition;
    using Core.Api.CrossReference;
    using Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference;

    /// <summary>
    /// Cross reference provider for <see cref="FunctionKeySecurityGroupCrossReferenceFinder" />.
    /// </summary>
    [Export(typeof(ICrossReferenceProvider))]
    internal class FunctionKeySecurityGroupCrossReferenceProvider : DesignerProjectItemMetadataProvider<FunctionKeySecurityGroupCrossReferenceFinder>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionKeySecurityGroupCrossReferenceProvider" /> class.
        /// </summary>
        public FunctionKeySecurityGroupCrossReferenceProvider()
            : base(CommonTexts.CommentFinderSecurityGroup)
        {
        }

        /// <summary>
        /// Gets the name of the category.
        /// </summary>
        /// <value>
        /// The name of the category.
        /// </value>
        protected override string CategoryName => CommonTexts.ComponentCategoryReferences;
    }
}
