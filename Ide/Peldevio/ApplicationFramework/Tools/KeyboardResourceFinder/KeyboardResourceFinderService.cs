/*
 * Supplies a keyboard ResourceDictionary through IKeyboardResourceFinderService by forwarding to a
 * protected virtual method, which returns a new empty dictionary unless a subclass overrides it.
 */
using System.Windows;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.KeyboardResourceFinder
{
    public class KeyboardResourceFinderService : IKeyboardResourceFinderService
    {
        protected virtual ResourceDictionary GetKeyboardResource()
        {
            return new ResourceDictionary();
        }

        /// <summary>
        /// Explicit interface implementation, so callers of the interface reach any override.
        /// </summary>
        ResourceDictionary IKeyboardResourceFinderService.GetKeyboardResource()
        {
            return GetKeyboardResource();
        }
    }
}
