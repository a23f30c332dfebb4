/*
 * Exports a provider for event-hooked script tags in the EventHookedScripts category that inherits
 * every base behavior, including reflective finder creation.
 */
using System.ComponentModel.Composition;

using Core.Api.CrossReference;

using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Providers
{
    /// <summary>
    /// Left unsealed, unlike the other concrete providers here.
    /// </summary>
    [Export(typeof(ICrossReferenceProvider))]
    internal class EventHookedScriptTagCrossReferenceProvider : DesignerCrossReferenceProvider<EventHookedScriptTagCrossReferenceFinder>
    {
        protected override string CategoryName { get { return CrossReferenceTypes.EventHookedScripts.ToString(); } }
    }
}
