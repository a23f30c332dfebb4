/*
 * Event data naming a controller and its unconnected data items. The IList is stored as given, so
 * the raiser and the handlers share one list and any of them can change it.
 */
using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    public class UnconnectedDataItemsChangedEventArgs : EventArgs
    {
        public string ControllerName { get; private set; }
        public IList<string> UnconnectedDataItemNames { get; private set; }

        public UnconnectedDataItemsChangedEventArgs(string controllerName, IList<string> unconnectedDataItemNames)
        {
            ControllerName = controllerName;
            UnconnectedDataItemNames = unconnectedDataItemNames;
        }
    }
}
