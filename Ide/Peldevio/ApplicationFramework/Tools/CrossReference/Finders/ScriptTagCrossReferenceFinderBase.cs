/*
 * Shared base for script tag finders. It decides whether a target is a scriptable designer, checks
 * candidate tag names against C# identifier rules, and adds script references to a container. Each
 * instance creates its own C# CodeDomProvider for the identifier check, which is why
 * IsValidIdentifier is an instance method while the other helpers are static.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Linq;
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Script;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Finders
{
    public abstract class ScriptTagCrossReferenceFinderBase : ICrossReferenceFinder
    {
        private readonly CodeDomProvider provider;
        public abstract string CategoryName { get; }
        public abstract void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature storageContainer, object target, System.Action<TTarget, string, TSource> actionToPerform);

        protected ScriptTagCrossReferenceFinderBase()
        {
            provider = CodeDomProvider.CreateProvider("CSharp");
        }
        protected static void AddScriptReferenceToContainer(ICrossReferenceContainerSignature storageContainer, string scriptFileName, string tagName)
        {
            // The property-name slot is left empty, so a script reference is identified only by
            // file name and tag name.
            storageContainer.AddReference(new CrossReferenceItem(scriptFileName, string.Empty, tagName));
        }

        /// <summary>
        /// A target is scriptable if ScriptFileHelper reports it as a designer. Otherwise it must
        /// be a sited, named component whose type carries a DesignerMetadata attribute with
        /// Scriptable set or, failing that, any DesignerIsScript attribute. All other targets
        /// return false.
        /// </summary>
        protected static bool IsTargetScriptableDesigner(object target)
        {
            if (ScriptFileHelper.IsDesigner(target)) return true;
            if (IsDevControl(target))
            {
                // HACK:  This is the only way to check if a designer is scriptable!!!
                var metadata = target.GetType().GetCustomAttributes(typeof(Core.Component.Api.ComponentModel.DesignerMetadataAttribute), true).OfType<Core.Component.Api.ComponentModel.DesignerMetadataAttribute>().ToArray();
                var scriptable = target.GetType().GetCustomAttributes(typeof(DesignerIsScriptAttribute), true).OfType<DesignerIsScriptAttribute>().ToArray();
                if (!metadata.Any(x => x.Scriptable)) // Yes, this might have a legacy attribute too.
                {
                    return scriptable.Any();
                }

                return true;
            }

            return false;
        }

        protected bool IsValidIdentifier(string candidate)
        {
            // Every "TAGS." occurrence is removed, not only a leading one. So "TAGS.Pump1" is
            // checked as "Pump1", while "TAGS.A.B" becomes "A.B" and fails.
            candidate = candidate.Replace("TAGS.", string.Empty);
            return this.provider.IsValidIdentifier(candidate);
        }

        private static bool IsDevControl(object target)
        {
            // Only a component whose site has a non-null name counts. A null target fails the type
            // test.
            if ((target is IComponent targetComponent) && (targetComponent.Site != null) && (targetComponent.Site.Name != null))
            {
                return true;
            }

            return false;
        }
    }
}
