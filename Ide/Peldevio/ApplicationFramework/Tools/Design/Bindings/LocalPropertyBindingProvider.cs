using System;
using System.Linq;
using System.Windows.Data;
using Core.Controls.Api.Bindings.BindingProviders;
using Core.Controls.Api.Bindings.DataSources;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Controls.Screen.Bindings;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Design.Bindings
{
    /// <summary>
    /// Provides a binding to local properties in the current screen.
    /// </summary>
    public class LocalPropertyBindingProvider : IBindingProvider
    {
        /// <summary>
        /// Determine whether the given binding can be supported by this provider instance.
        /// </summary>
        /// <param name="bindingSourceDescription">The binding source description.</param>
        /// <returns>True if this provider can support the binding source.</returns>
        public bool IsSupporting(BindingSourceDescription bindingSourceDescription)
        {
            // Matches by description type only; the property name is not checked here.
            return bindingSourceDescription is LocalPropertyBindingSourceDescription;
        }

        /// <summary>
        /// Determine whether the given binding can be supported by this provider instance.
        /// </summary>
        /// <param name="binding">The WPF binding.</param>
        /// <returns>True if this provider can support the binding source.</returns>
        public bool IsSupporting(System.Windows.Data.Binding binding)
        {
            // Each check below returns false rather than throwing, so any binding can be probed
            // safely.
            if(binding == null)
            {
                return false;
            }

            if(binding.RelativeSource == null)
            {
                return false;
            }

            if(binding.RelativeSource.Mode != RelativeSourceMode.FindAncestor)
            {
                return false;
            }

            // Only a find-ancestor lookup for the screen window type counts as a local property
            // binding; this is the shape ProvideWpfBinding produces, so the two stay in step.
            return binding.RelativeSource.AncestorType == typeof(IScreenWindow);
        }

        /// <summary>
        /// Determine whether the given binding can be supported by this provider instance.
        /// </summary>
        /// <param name="binding">The Windows Forms binding.</param>
        /// <returns>True if this provider can support the binding source.</returns>
        public bool IsSupporting(System.Windows.Forms.Binding binding)
        {
            // Windows Forms bindings are never recognised, which is why the matching
            // ProvideBindingSourceDescription overload throws.
            return false;
        }

        /// <summary>
        /// Creates a WPF binding that uses the specified binding source.
        /// </summary>
        /// <param name="bindingSourceDescription">The description of the source object.</param>
        /// <returns>The configured WPF binding.</returns>
        public System.Windows.Data.Binding ProvideWpfBinding(BindingSourceDescription bindingSourceDescription)
        {
            // Callers must check IsSupporting first; any other description type fails this
            // assertion.
            Assert.IsType<LocalPropertyBindingSourceDescription>(bindingSourceDescription, "bindingSourceDescription is not type of LocalPropertyBindingSourceDescription.");

            var result = new System.Windows.Data.Binding(bindingSourceDescription.Name);
            // Ancestor level 1 binds to the nearest screen window, so the property is resolved on
            // the screen that contains the control.
            result.RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(IScreenWindow), 1);
            result.Converter = new RawConverter();
            return result;
        }

        /// <summary>
        /// Creates a WinForms binding that uses the specified description of binding source.
        /// </summary>
        /// <param name="bindingSourceDescription">The description of binding source.</param>
        /// <param name="targetPropertyName">The name of target property.</param>
        /// <param name="dataSource">The data source object.</param>
        /// <param name="converter">The converter to use for converting between the target property and the description of binding source</param>
        /// <param name="twoWayBinding">Whether 2-way binding has to be built.</param>
        /// <returns>The configured WinForms binding.</returns>
        public System.Windows.Forms.Binding ProvideWinFormsBinding(
            BindingSourceDescription bindingSourceDescription,
            string targetPropertyName,
            object dataSource,
            Core.Controls.Api.Bindings.PropertyBinders.IValueConverterCF converter,
            bool twoWayBinding)
        {
            // Same precondition as the WPF overload.
            Assert.IsType<LocalPropertyBindingSourceDescription>(bindingSourceDescription, "bindingSourceDescription is not type of LocalPropertyBindingSourceDescription.");

            return new Common.Data.DynamicBinding(
                targetPropertyName,
                dataSource,
                bindingSourceDescription.Name,
                false,
                twoWayBinding ? System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged : System.Windows.Forms.DataSourceUpdateMode.Never,
                converter);
        }

        /// <summary>
        /// Creates a <see cref="LocalPropertyBindingSourceDescription" /> and initializes it with items obtained from the given WPF binding. 
        /// </summary>
        /// <param name="binding">The WPF binding.</param>
        /// <returns>The configured BindingSourceDescription.</returns>
        public BindingSourceDescription ProvideBindingSourceDescription(System.Windows.Data.Binding binding)
        {
            // Precondition: the binding must have passed IsSupporting, so RelativeSource is known
            // to be a screen-window lookup.
            Assert.IsTrue(IsSupporting(binding));

            // Only the path is kept; the round trip back through ProvideWpfBinding rebuilds the
            // same relative source.
            return new LocalPropertyBindingSourceDescription(binding.Path.Path);
        }

        /// <summary>
        /// WinForms bindings are not supported by this provider; always throws.
        /// </summary>
        /// <param name="binding">The WinForms binding.</param>
        /// <returns>Never returns.</returns>
        public BindingSourceDescription ProvideBindingSourceDescription(System.Windows.Forms.Binding binding)
        {
            throw new InvalidOperationException("This binding provider does not support WPS bindings.");
        }
    }
}
