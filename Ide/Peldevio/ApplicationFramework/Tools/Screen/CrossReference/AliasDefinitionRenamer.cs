/*
 * Renames an alias definition on a screen in the designer and carries the new name to everything
 * that refers to it. Rename first asks the cross-reference rename service whether the rename
 * should go ahead, giving it a lookup of this screen's action cross-references. If the answer is
 * no, nothing changes. If it is yes, Rename sets the definition's name, renames matching alias
 * values in the screen's alias instances, rewrites WPF bindings on the designer's elements, and
 * then updates the cross-references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Core.Api.Utilities;
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Controls.Screen.Alias;
using Peldevio.ApplicationFramework.Controls.Screen.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.CrossReference;
using Peldevio.ApplicationFramework.Tools.Screen.Alias;

namespace Peldevio.ApplicationFramework.Tools.Screen.CrossReference
{
    internal class AliasDefinitionRenamer : IRenameAliases
    {
        private readonly IFindAliasWpfBindings _findAliasWpfBindings;

        private readonly IUpdateAliasBindings _updateAliasBindings;

        private readonly ILazy<ICrossReferenceRenameService> _crossReferenceRenameService;

        private readonly ILazy<ICrossReferenceQueryService> _crossReferenceQueryService;

        public AliasDefinitionRenamer(IFindAliasWpfBindings findAliasWpfBindings, IUpdateAliasBindings updateAliasBindings, ILazy<ICrossReferenceRenameService> crossReferenceRenameService, ILazy<ICrossReferenceQueryService> crossReferenceQueryService)
        {
            _findAliasWpfBindings = findAliasWpfBindings;
            _updateAliasBindings = updateAliasBindings;
            _crossReferenceRenameService = crossReferenceRenameService;
            _crossReferenceQueryService = crossReferenceQueryService;
        }

        public void Rename(IPeldevioDesignerHost host, AliasDefinition aliasDefinition, string oldName, string name)
        {
            // The root designer and its component are cast directly, so a host whose root is not a
            // screen designer throws InvalidCastException here.
            IScreenRootDesigner screenRootDesigner = (IScreenRootDesigner)host.RootDesigner;
            ScreenDesign.Screen screen = (ScreenDesign.Screen)screenRootDesigner.Component;
            // The lookup is passed as a lambda, so the service can query references for any name
            // it supplies. Both service calls use the ZoomLevel type name as the category string.
            if (!_crossReferenceRenameService.Value.NameShouldBeUpdated<IActionCrossReferenceItem>(oldName, (string item) => GetAliasDefinitionCrossReferenceItems(screen.Name, item), CrossReferenceTypes.ZoomLevel.ToString()))
            {
                return;
            }
            aliasDefinition.Name = name;
            // These steps run only after the service agreed. The old name is passed in, not read
            // back from the definition, because it has just been overwritten and is still needed
            // to match values, bindings and references.
            UpdateDescendantBindings(screen.AliasConfiguration.Instances, oldName, name);
            UpdateAliasBindings(screenRootDesigner.Elements, oldName, name);
            _crossReferenceRenameService.Value.UpdateNameByCrossReferences<IActionCrossReferenceItem>(oldName, name, (string item) => GetAliasDefinitionCrossReferenceItems(screen.Name, item), CrossReferenceTypes.ZoomLevel.ToString());
        }

        private IEnumerable<IActionCrossReferenceItem> GetAliasDefinitionCrossReferenceItems(string fromScreenName, string toAliasName)
        {
            // The query is deferred, so it filters each time the service enumerates it. It matches
            // the screen as the target designer and the alias name as the source.
            return from crossReferenceItem in _crossReferenceQueryService.Value.GetReferences<IActionCrossReferenceItem>()
                where crossReferenceItem.TargetDesignerName == fromScreenName && crossReferenceItem.SourceFullName == toAliasName
                select crossReferenceItem;
        }

        private void UpdateDescendantBindings(IEnumerable<AliasInstance> descendantAliasInstances, string oldName, string name)
        {
            // Flattens every value of every instance and keeps those whose name equals oldName
            // exactly, using an ordinal, case-sensitive comparison. For example, with oldName
            // "Customer", a value named "Customer" is renamed but one named "customer" is not.
            IEnumerator<AliasValue> enumerator = (from ins in descendantAliasInstances
                from val in ins.Values
                select new
                {
                    Instance = ins,
                    Value = val
                } into item
                where item.Value.Name.Equals(oldName)
                select item.Value).GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    enumerator.Current.Name = name;
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    enumerator.Dispose();
                }
            }
        }

        private void UpdateAliasBindings(IEnumerable<FrameworkElement> elements, string oldName, string name)
        {
            // Each binding that the finder reports for the old alias name among the given elements
            // is rewritten by the update service.
            foreach (WpfBindingInfo item in _findAliasWpfBindings.FindAliasBindings(elements, oldName))
            {
                _updateAliasBindings.UpdateBindingWithNewAliasName(item.Binding, oldName, name);
            }
        }
    }
}
