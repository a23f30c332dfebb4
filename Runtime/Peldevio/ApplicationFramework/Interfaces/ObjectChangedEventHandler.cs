/*
 * A delegate with the same sender and EventArgs signature as EventHandler.
 */
using System;


namespace Peldevio.ApplicationFramework.Interfaces
{
    public delegate void ObjectChangedEventHandler(object sender, EventArgs eventArgs);
}
