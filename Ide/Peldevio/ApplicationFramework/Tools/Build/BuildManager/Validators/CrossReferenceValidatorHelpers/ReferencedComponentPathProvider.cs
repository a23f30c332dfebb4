/*
 * Builds a cross-reference path for a component that consists of a single element, the name under
 * which the component is sited.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Common;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.Validators.CrossReferenceValidatorHelpers
{
    /// <summary>
    /// Cross-reference path provider for an IComponent
    /// </summary>
    internal class ReferencedComponentPathProvider : ICrossReferencedPathProvider
    {
        private readonly IComponent _component;

        public ReferencedComponentPathProvider(IComponent component) => _component = component;

        public IEnumerable<string> GetPath()
        {
            // Because this is an iterator, the site name is read only when the path is enumerated,
            // not when the provider is constructed.
            yield return _component.Site.Name;
        }
    }
}
