/*
 * Summarises the project's security setup as one metadata entry for the project item
 * cross-reference view. Only a SecurityManager target is handled. The entry always lists the user
 * and group counts. When domain login is set to anything but None, it adds two more rows about
 * domain login.
 */
namespace Peldevio.ApplicationFramework.Tools.Security.CrossReferences
{
    using System;
    using Core.Api.CrossReference;
    using Interfaces.Security;
    using ProjectManager.CrossReference;
    
    internal class SecurityMetadataFinder : DesignerProjectItemMetadataFinder
    {
        public override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature container, object target, Action<TTarget, string, TSource> action)
        {
            if (target is not SecurityManager sm)
            {
                return;
            }

            var metadata = new DesignerProjectItemMetadata
            {
                ItemName = CrossReferenceStrings.SecuritySubCategoryProjectItemMetadata,
                Details =
                [
                    new DesignerProjectItemMetadataDetail(CrossReferenceStrings.SecurityDetailUsersConfigured, sm.Users.Count.ToString()),
                    new DesignerProjectItemMetadataDetail(CrossReferenceStrings.SecurityDetailGroupsConfigured, sm.Groups.Count.ToString()),
                ]
            };

            // With DomainLoginType None the entry carries only the two count rows.
            if (sm.DomainLoginConfiguration.DomainLoginType != DomainLoginType.None)
            {
                metadata.Details.Add(new DesignerProjectItemMetadataDetail(CrossReferenceStrings.SecurityDetailDomainLoginEnabled, CrossReferenceStrings.MetaDataBooleanYes));
                // Shows Yes when LocalUsersEnabled is true and No otherwise.
                metadata.Details.Add(new DesignerProjectItemMetadataDetail(CrossReferenceStrings.SecurityDetailDomainOverridesLocalUsers, (sm.DomainLoginConfiguration.LocalUsersEnabled) ? CrossReferenceStrings.MetaDataBooleanYes : CrossReferenceStrings.MetaDataBooleanNo));
            }

            // One entry per call, added after all of its detail rows are in place.
            container.AddReference(metadata);
        }
    }
}
