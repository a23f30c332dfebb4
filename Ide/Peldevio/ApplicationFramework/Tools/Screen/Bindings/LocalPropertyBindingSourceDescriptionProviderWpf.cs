/*
 * Answers what type the local-property source of a WPF binding has, for a given target. The
 * binding overload first asks the binding provider whether it handles the binding and, if so,
 * turns it into a source description. The description overload accepts only local-property
 * descriptions and passes them, with their name, to the type resolver. Both overloads return false
 * with a null type whenever a step yields nothing.
 */
using System;
using System.Windows;
using System.Windows.Data;
using log4net;

using Core.Controls.Api.Bindings.BindingProviders;
using Core.Controls.Api.Bindings.DataSources;

using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Controls.Screen.Bindings;
using Peldevio.ApplicationFramework.Interfaces.Bindings;

namespace Peldevio.ApplicationFramework.Tools.Screen.Bindings
{
    public class LocalPropertyBindingSourceDescriptionProviderWpf : IBindingSourceDescriptionProviderWpf
    {
        private readonly ILocalPropertyTypeResolver localPropertyTypeResolver;
        private readonly IBindingProvider bindingProvider;

        public LocalPropertyBindingSourceDescriptionProviderWpf(
            ILocalPropertyTypeResolver localPropertyTypeResolver, IBindingProvider bindingProvider)
        {
            Assert.IsNotNull(localPropertyTypeResolver, nameof(localPropertyTypeResolver));
            this.localPropertyTypeResolver = localPropertyTypeResolver;
            this.bindingProvider = bindingProvider;
            Assert.IsNotNull(bindingProvider, nameof(bindingProvider));
        }

        public bool TryGetTypeOfSource(Binding binding, DependencyObject target, out Type type)
        {         
            type = null;

            // Bindings the provider does not support end here with false, before any description
            // is built.
            if (!bindingProvider.IsSupporting(binding))
            {
                return false;
            }

            var bindingSourceDescription = bindingProvider.ProvideBindingSourceDescription(binding);

            // On failure the description overload has already set type to null, so the out value
            // stays null.
            if (TryGetTypeOfSource(bindingSourceDescription, target, out type))
            {
                return true;
            }
            
            return false;
        }

        public bool TryGetTypeOfSource(BindingSourceDescription bindingSourceDescription, DependencyObject target, out Type type)
        {
            type = null;
            // A null description, or one of another kind, fails the cast and gives false.
            var description = bindingSourceDescription as LocalPropertyBindingSourceDescription;

            if (description == null)
            {
                return false;
            }

            // The description's Name is used as the binding path that the resolver looks up; a
            // null result from the resolver means false.
            type = localPropertyTypeResolver.GetSourceType(description, target, bindingSourceDescription.Name);
            
            if (type == null)
            {
                return false;
            }

            return true;
        }
    }
}
