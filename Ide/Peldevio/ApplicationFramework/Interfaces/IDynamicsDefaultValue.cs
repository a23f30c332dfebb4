/*
 * Holds one settable default value, typed as object so it accepts any value.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IDynamicsDefaultValue
    {
        object DefaultValue { get; set; }
    }

}
