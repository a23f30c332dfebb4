using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Controls.Dynamics
{
    /// <summary>
    /// A dynamic on one property of one element: the converter that maps the tag value to the property value.
    /// </summary>
    public interface IDynamicsBinder
    {
        IValueConverter Converter { get; set; }

        /// <summary>
        /// True while the property is bound to a tag.
        /// </summary>
        bool HasDynamics { get; }

        /// <summary>
        /// Removes the tag binding; with clearValue the property goes back to its default, else it
        /// keeps the value it shows.
        /// </summary>
        void Clear(bool clearValue);
    }
}
