/*
 * Holds the property connections of one owner, ignores any connection whose Key is already
 * present, and wires each accepted connection to the owner when it is inserted. A keyed dictionary
 * mirrors the list for the duplicate check. Removing or clearing deletes the keys and tears each
 * connection down before the base list changes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Peldevio.ApplicationFramework.Interfaces;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Common.Data
{
    public class PropertyConnectionCollection : Collection<IPropertyConnection>
    {
        private readonly IBindableComponent m_Owner;
        private readonly IDictionary<string, IPropertyConnection> m_Keyed;

        public PropertyConnectionCollection(IBindableComponent owner)
        {
            m_Owner = owner;
            m_Keyed = new Dictionary<string, IPropertyConnection>();
        }

        protected override void InsertItem(int index, IPropertyConnection propertyConnection)
        {
            // A duplicate is dropped silently, so adding an already bound Key leaves the first
            // connection in place.
            if (m_Keyed.ContainsKey(propertyConnection.Key))
                return;

            m_Keyed.Add(propertyConnection.Key, propertyConnection);

            base.InsertItem(index, propertyConnection);
            
            // Hookup the connection.
            propertyConnection.SetupConnection(m_Owner);
        }

        protected override void ClearItems()
        {
            m_Keyed.Clear();

            foreach (IPropertyConnection connection in this)
                connection.TearDownConnection();

            base.ClearItems();
        }

        protected override void RemoveItem(int index)
        {
            IPropertyConnection connection = this[index];

            m_Keyed.Remove(connection.Key);

            connection.TearDownConnection();

            base.RemoveItem(index);
        }
    }
}
