/*
 * Lists, for the screen designer's cross-reference view, which security groups a screen and its
 * elements require. FindReferences accepts only a ScreenWindow. It reads the required-groups value
 * from the screen itself, then from each element that GetScreenObjects takes from the designer
 * host's root Screen. The security service turns each nonzero value into group names, and each
 * name list becomes one CrossReferenceItem added to the container.
 */
namespace Peldevio.ApplicationFramework.Tools.Security.CrossReferences
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Design;
    using System.Linq;
    using System.Windows;
    using Common.CrossReference;
    using Common.Security;
    using Common.Utilities;
    using Core.Api.CrossReference;
    using Core.Api.Service;
    using Interfaces;
    using Tools.Screen.ScreenDesign;
    using Peldevio.ApplicationFramework.Controls.Screen;
    using Screen = Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.Screen;

    internal class SecurityGroupCrossReferenceFinder : CrossReferenceFinder
    {
        /// <summary>
        /// Turns required-group values into group names; the parameterless constructor gets it from
        /// the service container.
        /// </summary>
        private readonly ISecurityServiceCF securityService;

        public SecurityGroupCrossReferenceFinder()
            : this(ServiceContainerCF.GetService<ISecurityServiceCF>())
        {
        }

        public SecurityGroupCrossReferenceFinder(ISecurityServiceCF service)
            : base(CrossReferenceEventTypes.SecurityGroups)
        {
            this.securityService = service;
        }

        public override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature container, object target, Action<TTarget, string, TSource> action)
        {
            // Any other target adds nothing to the container.
            if (target is not ScreenWindow screen)
            {
                return;
            }

            var elements = this.GetScreenObjects(screen);
            // Prefixes the required-groups property name with the security group marker; every
            // item from this call shares this name.
            var securityPropertyName = TargetTypeReferences.SecurityGroupProperty + Peldevio.ApplicationFramework.Interfaces.SecurityProperties.SecurityGroupsRequiredProperty.Name;

            var screenBehaviorGroups = SecurityProperties.GetSecurityGroupsRequired(screen);
            // A value of zero means the screen requires no group, so no item is recorded for it.
            if (screenBehaviorGroups != 0)
            {
                var screenBehaviorGroupNames = this.securityService.GetSecurityGroupsRequired(screenBehaviorGroups);
                var screenBehaviorCrossReferenceItem = new CrossReferenceItem(screen.Name, securityPropertyName, screenBehaviorGroupNames);
                container.AddReference(screenBehaviorCrossReferenceItem);
            }

            foreach (var element in elements)
            {
                var elementSecurityGroups = SecurityProperties.GetSecurityGroupsRequired(element);
                if (elementSecurityGroups == 0)
                {
                    continue;
                }

                // Elements are named by their full name, while the screen item uses screen.Name.
                var targetName = element.GetFullName();

                var elementBehaviorGroupNames = this.securityService.GetSecurityGroupsRequired(elementSecurityGroups);
                var elementCrossReferenceItem = new CrossReferenceItem(targetName, securityPropertyName, elementBehaviorGroupNames);
                container.AddReference(elementCrossReferenceItem);
            }
        }

        protected IList<FrameworkElement> GetScreenObjects(ScreenWindow screen)
        {
            // A null screen, a service provider that is not a designer host, or a root that is not
            // a Screen each give an empty list, never null.
            if (screen?.ServiceProvider is IDesignerHost host && host.RootComponent is Screen rootScreen)
            {
                var list = new List<FrameworkElement>();
                // Elements that implement IGroup are skipped, so only the remaining elements are
                // checked for required groups.
                var screenObjects = rootScreen.ScreenRootDesigner.Elements.Where(e => e is not IGroup);

                list.AddRange(screenObjects);

                return list;
            }

            return new List<FrameworkElement>();
        }
    }
}
