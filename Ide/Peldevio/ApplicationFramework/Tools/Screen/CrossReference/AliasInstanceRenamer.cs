/*
 * Renames a single alias instance on a screen and updates the cross-references that point at it.
 * Rename checks its arguments, then asks the cross-reference rename service whether to proceed,
 * using a lookup of the screen's alias-instance references. Only on a yes does it set the
 * instance's name and have the service rewrite those references; otherwise nothing changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Api.Utilities;
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Controls.Screen.Alias;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.CrossReference;

namespace Peldevio.ApplicationFramework.Tools.Screen.CrossReference
{
    internal class AliasInstanceRenamer : IRenameAliasInstances
    {
        private readonly ILazy<ICrossReferenceRenameService> _crossReferenceRenameService;
        private readonly ILazy<ICrossReferenceQueryService> _crossReferenceQueryService;
        public AliasInstanceRenamer(ILazy<ICrossReferenceRenameService> crossReferenceRenameService, ILazy<ICrossReferenceQueryService> crossReferenceQueryService)
        {
            // Only the lazy wrappers are checked here. The services inside them are reached later,
            // through Value.
            if (crossReferenceRenameService == null)
            {
                throw new ArgumentNullException("crossReferenceRenameService");
            }
            if (crossReferenceQueryService == null)
            {
                throw new ArgumentNullException("crossReferenceQueryService");
            }

            _crossReferenceRenameService = crossReferenceRenameService;
            _crossReferenceQueryService = crossReferenceQueryService;
        }

        public bool CanRename(IPeldevioDesignerHost host, AliasInstance aliasInstance)
        {
            // Checks only for nulls and does not look at names, so any non-null instance on a
            // non-null host counts as renamable.
            return host != null && aliasInstance != null;
        }

        public void Rename(IPeldevioDesignerHost host, AliasInstance aliasInstance, string oldName, string name)
        {
            if (host == null)
            {
                throw new ArgumentNullException("host");
            }
            if (aliasInstance == null)
            {
                throw new ArgumentNullException("aliasInstance");
            }
            if (_crossReferenceRenameService.Value.NameShouldBeUpdated<IActionCrossReferenceItem>(oldName, (string item) => GetAliasCrossReferenceItems(host.RootComponentClassName, item), CrossReferenceTypes.Alias.ToString()))
            {
                // The name is set before the references are updated. oldName is passed separately
                // so the service can still find references stored under the previous name.
                aliasInstance.Name = name;
                _crossReferenceRenameService.Value.UpdateNameByCrossReferences<IActionCrossReferenceItem>(oldName, name, (string item) => GetAliasCrossReferenceItems(host.RootComponentClassName, item), CrossReferenceTypes.Alias.ToString());
            }
        }

        private IEnumerable<IActionCrossReferenceItem> GetAliasCrossReferenceItems(string fromScreenName, string toAliasInstanceName)
        {
            // Here the screen's class name is matched against SourceFullName and the instance name
            // against ActionParam. Alias definition references are matched the other way, with the
            // screen as TargetDesignerName.
            return from crossReferenceItem in _crossReferenceQueryService.Value.GetScreenAliasInstanceReferences()
                where crossReferenceItem.SourceFullName == fromScreenName && crossReferenceItem.ActionParam == toAliasInstanceName
                select crossReferenceItem;
        }
    }
}
