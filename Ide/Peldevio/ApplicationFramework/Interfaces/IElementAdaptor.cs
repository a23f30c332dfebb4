/*
 * Exposes a single MouseDown event with the plain EventHandler signature.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IElementAdaptor
    {
        event EventHandler MouseDown;
    }
}
