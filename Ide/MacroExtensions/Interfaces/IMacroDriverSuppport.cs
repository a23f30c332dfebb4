using Peldevio.ApplicationFramework.Interfaces;

namespace MacroExtensions.Interfaces
{
    /// <summary>
    /// The contract MacroDriverSuppport implements; the members its callers use.
    /// </summary>
    public interface IMacroDriverSuppport
    {
        bool Exists();
    }
}
