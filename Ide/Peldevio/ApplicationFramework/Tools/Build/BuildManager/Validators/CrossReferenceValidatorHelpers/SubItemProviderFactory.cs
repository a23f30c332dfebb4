/*
 * Pairs each component with a path provider, so callers get one provider per component, in input
 * order.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.Validators.CrossReferenceValidatorHelpers
{
    internal class SubItemProviderFactory
    {
        /// <summary>
        /// Evaluated lazily, so providers are created only as the caller enumerates the result.
        /// </summary>
        public static IEnumerable<ICrossReferencedPathProvider> GetSubItemPathProviders(IEnumerable<IComponent> components)
        {
            foreach (var iComponent in components)
            {
                switch (iComponent)
                {
                    // A component that implements ITag gets only the structured-type provider,
                    // never the site-name provider used for all other components.
                    case ITag tag:
                        yield return new StructuredTypeReferenceCrossReferencedPathProvider(tag);
                        break;

                    default:
                        yield return new ReferencedComponentPathProvider(iComponent);
                        break;
                }
            }
        }
    }
}
