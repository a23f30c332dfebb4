/*
 * Records a cross-reference for each action that has an event name, translating that event name
 * through the MappedCFEventAttribute entries declared on the target's runtime type. The
 * translation table for each type is built once and kept in a static cache that all instances
 * share, so later lookups on the same type skip reflection.
 */
using System;
using JetBrains.Annotations;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using Core.Api.Actions.Interfaces;
using Core.Api.CrossReference;
using Core.Controls.Api.Mappings;
using DevExpress.Utils.Extensions;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;
using Peldevio.ApplicationFramework.Tools.CrossReference.Providers;

namespace Peldevio.ApplicationFramework.Tools.Action.CrossReference
{
    public class EventActionCrossReferenceFinder : ActionCrossReferenceFinder<IDesignerProjectItem>
    {
        //                                 VisualType  map: [EventName, MappedEventName]
        private static readonly Dictionary<Type, Dictionary<String, String>> eventNameMappings = new();
        
        public EventActionCrossReferenceFinder()
            : base(EventActionCrossReferenceProvider.CrossReferenceProviderName)
        {
        }

        protected override void FindReferences<TTarget, TSource>([NotNull] ICrossReferenceContainerSignature storageContainer, IAction action,
            [NotNull] object target,
            [NotNull] System.Action<TTarget, String, TSource> actionToPerform, String propertyPath = null)
        {
            var actionMethodInfo = action?.ActionMethodInfo;
            // If any of these is null, no reference is recorded.
            if (actionMethodInfo == null || actionMethodInfo.EventName == null
                || action == null || action.Name == null || target == null)
            {
                return;
            }
            
            // Attributes with a null EventName or MappedEventName are skipped. If two attributes
            // on one type share an EventName, ToDictionary throws ArgumentException.
            var eventNameMapping = eventNameMappings.GetOrAdd(target.GetType(), type =>
                target.GetType().GetCustomAttributes<MappedCFEventAttribute>()
                    .Where(mappedAttribute => mappedAttribute.EventName != null && mappedAttribute.MappedEventName != null)
                    .ToDictionary(mappedAttribute => mappedAttribute.EventName, mappedAttribute => mappedAttribute.MappedEventName));

            // Unmapped names fall back to the original. For example, an attribute mapping "Click"
            // to "Pressed" makes a "Click" action be recorded under "Pressed", while "Release"
            // stays "Release".
            var mappedEventName = eventNameMapping.GetValueOrDefault(actionMethodInfo.EventName, actionMethodInfo.EventName);
            if (mappedEventName != null)
            {
                var item = CreateActionCrossReferenceItem(target, null, action.Name, mappedEventName, null, null);
                storageContainer.AddReference(item);
            }
        }
    }

    [Export(typeof(ICrossReferenceProvider))]
    internal sealed class EventActionCrossReferenceProvider : DesignerCrossReferenceProvider<EventActionCrossReferenceFinder>
    {
        internal static string CrossReferenceProviderName => Properties.Resources.EventActionCrossReferenceName;

        protected override string CategoryName => CrossReferenceProviderName;
    }
}
