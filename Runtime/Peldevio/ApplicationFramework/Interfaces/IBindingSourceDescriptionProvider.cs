using System;
using System.Windows.Forms;
using Core.Controls.Api.Bindings.DataSources;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Finds the type of a binding's source. Returns false when it is not a source this provider knows.
    /// </summary>
    public interface IBindingSourceDescriptionProvider
    {
        /// <summary>
        /// Finds the type of the source of the given binding.
        /// </summary>
        bool TryGetTypeOfSource(Binding binding, out Type type);

        /// <summary>
        /// Finds the type of the source described for the given target.
        /// </summary>
        bool TryGetTypeOfSource(BindingSourceDescription bindingSourceDescription, BindingTargetDescription bindingTargetDescription, out Type type);
    }
}
