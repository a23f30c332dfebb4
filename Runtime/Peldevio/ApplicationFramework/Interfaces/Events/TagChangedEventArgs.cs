/*
 * Event data naming a changed global data item, with a subclass that also names which of its
 * properties changed.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    public class TagChangedEventArgs : EventArgs
    {
        public IGlobalDataItem GlobalDataItem { get; private set; }

        public TagChangedEventArgs(IGlobalDataItem globalDataItem)
        {
            GlobalDataItem = globalDataItem;
        }
    }

    /// <summary>
    /// A handler given TagChangedEventArgs can test for this type to learn which property changed.
    /// </summary>
    public class TagPropertyChangedEventArgs : TagChangedEventArgs
    {
        public string PropertyName { get; private set; }
        public TagPropertyChangedEventArgs(IGlobalDataItem globalDataItem, string propertyName) : base(globalDataItem)
        {
            PropertyName = propertyName;
        }
    }
}
