/*
 * Contract for converting between a BindingSourceDescription and concrete WPF or Windows Forms
 * bindings, in both directions. The IsSupporting overloads report whether a given description or
 * binding is one this provider handles, and each Provide method turns one form into the other.
 */
namespace Core.Controls.Api.Bindings.BindingProviders
{
#region

using DataSources;
using PropertyBinders;

using System.Windows.Data;

#endregion

public interface IBindingProvider
{
    bool IsSupporting(BindingSourceDescription bindingSourceDescription);
    bool IsSupporting(System.Windows.Data.Binding binding);
    bool IsSupporting(System.Windows.Forms.Binding binding);

    System.Windows.Data.Binding ProvideWpfBinding(BindingSourceDescription bindingSourceDescription);
    System.Windows.Forms.Binding ProvideWinFormsBinding(
        BindingSourceDescription bindingSourceDescription, 
        string targetPropertyName, 
        object dataSource, 
        IValueConverterCF converter, 
        bool twoWayBinding);

    BindingSourceDescription ProvideBindingSourceDescription(System.Windows.Data.Binding binding);
    BindingSourceDescription ProvideBindingSourceDescription(System.Windows.Forms.Binding binding);
}

}
