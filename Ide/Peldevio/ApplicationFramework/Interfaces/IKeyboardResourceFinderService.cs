using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Finds the on-screen keyboard's resources (KeyboardResourceFinderService implements it).
    /// </summary>
    public interface IKeyboardResourceFinderService
    {
        ResourceDictionary GetKeyboardResource();
    }
}
