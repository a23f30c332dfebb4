/*
 * Declares a helper that applies or removes text dynamics on one target or on the selected
 * elements, using a binding source description and a default text.
 */
using Core.Controls.Api.Bindings.DataSources;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ITextIdDynamicsHelper
    {
        string DesignTimeValue { get; }
        BindingSourceDescription BindingSource { get; set; }
        void SetDynamicsOnTarget(string defaultText);
        void SetDynamicsOnSelectedElements(string defaultText);
        void RemoveDynamicsFromTarget();
        void RemoveDynamicsFromSelectedElements();
        void ClearExpression();
        void AddConverterToResources();
    }
}
