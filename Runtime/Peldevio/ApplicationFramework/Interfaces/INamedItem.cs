using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A named component, such as a tag, kept in an owned list under its name.
    /// </summary>
    public interface INamedItem : IComponent, IName
    {
    }
}
