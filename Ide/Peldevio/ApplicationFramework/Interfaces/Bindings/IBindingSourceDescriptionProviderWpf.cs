/*
 * Declares a lookup of the source type behind a WPF binding or a binding source description,
 * resolved against a target element, in Try style.
 */
using System;
using Core.Controls.Api.Bindings.DataSources;
using System.Windows;
using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Interfaces.Bindings
{
    public interface IBindingSourceDescriptionProviderWpf
    {
        bool TryGetTypeOfSource(Binding binding, DependencyObject target, out Type type);
        bool TryGetTypeOfSource(BindingSourceDescription bindingSourceDescription, DependencyObject target, out Type type);
    }
}
