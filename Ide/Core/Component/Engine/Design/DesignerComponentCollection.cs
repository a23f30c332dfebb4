/*
 * Component list for a DesignerHost. The constructor copies the component of each site in the
 * host's Sites table, and Add, Remove and Clear update the copy. The name indexer reads the live
 * Sites table instead, and treats an empty name as a request for the root component.
 */
using System.ComponentModel;

namespace Core.Component.Engine.Design
{
    internal sealed class DesignerComponentCollection : ComponentCollection
    {
        #region Members

        private readonly DesignerHost m_Host;

        #endregion

        #region Constructors

        internal DesignerComponentCollection(DesignerHost host):
            base(new IComponent[0])
        {
            m_Host = host;

            // ReSharper disable ConditionIsAlwaysTrueOrFalse
            if (host.Sites != null)
            // ReSharper restore ConditionIsAlwaysTrueOrFalse
            {
                foreach (ISite site in host.Sites.Values)
                {
                    // Fills the base list directly, in the enumeration order of the Sites values.
                    InnerList.Add(site.Component);
                }
            }
        }

        #endregion

        #region Properties

        public override IComponent this[string name]
        {
            get
            {
                // A null name yields null rather than an exception. An empty name returns the root
                // component; any other name returns the matching site's component, or null if no
                // site has that name.
                if (name == null)
                {
                    return null;
                }
                if (name.Length == 0)
                {
                    return m_Host.RootComponent;
                }
                var site = (ISite)m_Host.Sites[name];
                return site == null ? null : site.Component;
            }
        }

        #endregion

        #region Methods

        internal void Add(ISite site)
        {
            InnerList.Add(site.Component);
        }

        internal void Clear()
        {
            InnerList.Clear();
        }

        internal void Remove(ISite site)
        {
            InnerList.Remove(site.Component);
        }

        #endregion
    }
}
