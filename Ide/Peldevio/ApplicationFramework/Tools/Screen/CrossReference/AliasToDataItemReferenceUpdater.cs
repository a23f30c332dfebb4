/*
 * Writes a new expression into the alias entry that a data item reference targets.
 * UpdateTargetReference picks a route by the alias instance name. The definition route finds the
 * target screen designer by name, takes its root Screen and sets the default value of the alias
 * definition named by the reference's target property. The value route sets the matching value
 * entry on the given instance.
 */
using Core.Api.Service;
using JetBrains.Annotations;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Controls.Screen.Alias;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign;
using System.ComponentModel.Design;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.Screen.CrossReference
{
    internal class AliasToDataItemReferenceUpdater : IUpdateAliasReferencesToDataItems
    {
        #region Implementation of IUpdateAliasReferencesToDataItems

        public void UpdateTargetReference(IAliasDataItemReferenceItem referenceItem, [NotNull] AliasInstance aliasInstance, string oldExpression, string newExpression)
        {
            // Only an instance carrying the definition name constant goes to the screen-level
            // definition; every other instance is changed in place.
            if (aliasInstance.Name == NameConstants.AliasDefinitionName)
            {
                UpdateAliasDefinitionTargetReference(referenceItem, oldExpression, newExpression);
            }
            else
            {
                UpdateAliasValueTargetReference(referenceItem, aliasInstance, oldExpression, newExpression);
            }
        }

        private static void UpdateAliasDefinitionTargetReference(IAliasDataItemReferenceItem referenceItem, string oldExpression, string newExpression)
        {
            // Each failed lookup below (no project item, a root that is not a Screen, no matching
            // definition) returns quietly and leaves everything unchanged.
            var screenDesignerProjectItem = ServiceContainerCF.GetService<IProjectItemFinder>().GetProjectItem(referenceItem.TargetDesignerName) as IScreenDesignerProjectItem;
            if (screenDesignerProjectItem == null) return;

            var screen = screenDesignerProjectItem.DesignerHost.RootComponent as ScreenDesign.Screen;
            if (screen == null) return;

            var definition = screen.AliasConfiguration.Definitions.FirstOrDefault(d => d.Name == referenceItem.TargetPropertyName);
            if (definition == null) return;

            definition.DefaultValue = newExpression;
        }

        private static void UpdateAliasValueTargetReference(IAliasDataItemReferenceItem referenceItem, AliasInstance aliasInstance, string oldExpression, string newExpression)
        {
            // Names are compared case-sensitively, and if names repeat only the first match is
            // updated.
            var value = aliasInstance.Values.FirstOrDefault(v => v.Name == referenceItem.TargetPropertyName);
            if (value == null) return;

            value.Value = newExpression;
        }

        #endregion
    }
}
