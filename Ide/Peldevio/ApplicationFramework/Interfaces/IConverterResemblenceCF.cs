/*
 * Exposes a read-only IValueConverterCF instance for the implementing object.
 */
using Core.Controls.Api.Bindings.PropertyBinders;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IConverterResemblenceCF
    {
        IValueConverterCF Converter { get; }
    }
}
