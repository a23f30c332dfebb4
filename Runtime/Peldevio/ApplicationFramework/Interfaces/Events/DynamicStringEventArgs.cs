/*
 * Event data carrying one IDynamicStringItem, stored in a readonly field at construction and
 * returned unchanged by DynamicItem.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    public class DynamicStringEventArgs : EventArgs
    {
        readonly IDynamicStringItem m_DynamicItem;

        public DynamicStringEventArgs(IDynamicStringItem dynamicItem)
        {
            this.m_DynamicItem = dynamicItem;
        }

        public IDynamicStringItem DynamicItem
        {
            get
            {
                return m_DynamicItem;
            }
        }
    }
}
