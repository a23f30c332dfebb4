using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Controls.Dynamics
{
    /// <summary>
    /// A dynamic on one property of one element: the converter that maps the tag value to the property value.
    /// </summary>
    public interface IDynamicsBinder
    {
        IValueConverter Converter { get; set; }
    }
}
