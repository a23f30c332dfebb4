/*
 * Exposes one handler method matching the standard EventHandler signature.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IEventSubscriber
    {
        void Handler(object sender, EventArgs e);
    }
}
