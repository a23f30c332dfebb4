namespace Peldevio.ApplicationFramework.Tools.Security.CrossReferences
{
    using System;
    using Peldevio.ApplicationFramework.Common.CrossReference;
    using Peldevio.ApplicationFramework.Controls.FunctionKey;
    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// Find cross references for <see cref="IFunctionKey.SecurityProperties" />.
    /// </summary>
    public class FunctionKeySecurityGroupCrossReferenceFinder : CrossReferenceFinder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionKeySecurityGroupCrossReferenceFinder" /> class.
        /// </summary>
        public FunctionKeySecurityGroupCrossReferenceFinder()
          : base(CommonTexts.CommentFinderSecurityGroup)
        {
        }

        /// <summary>
        /// Performs the finding.
        /// </summary>
        /// <typeparam name="TTarget">The type of the target.</typeparam>
        /// <typeparam name="TSource">The type of the source.</typeparam>
        /// <param name="storageContainer">The cross reference container.</param>
        /// <param name="target">The target.</param>
        /// <param name="actionToPerform">The action performed with all found cross references.</param>
        public override void FindReferences<TTarget, TSource>(
          Core.Api.CrossReference.ICrossReferenceContainerSignature storageContainer,
          object target,
          Action<TTarget, string, TSource> actionToPerform)
        {
            // Targets other than a FunctionKey produce no references.
            var functionKey = target as FunctionKey;

            if (functionKey == null)
            {
                return;
            }

            // A key with no security groups set is skipped, so only keys that require groups show
            // up as references.
            if (functionKey.SecurityProperties.SecurityGroups != 0)
            {
                // The source is the security property name joined with the key name by a dot, e.g.
                // "SecurityProperties.F1" when the property name is "SecurityProperties" and the
                // key is "F1".
                string source = FunctionKey.SecurityPropertiesElementName + '.' + functionKey.Name;
                string target1 = "SecurityProperties." + SecurityProperties.SecurityGroupsRequiredProperty.Name;

                var crossReferenceItem = new CrossReferenceItem(source, target1, functionKey.SecurityProperties.SecurityGroupsRequired);
                // The required-group value is stored with the item so a later rename can rebind
                // it.
                storageContainer.AddReference(crossReferenceItem);
            }
        }
    }
}
