/*
 * Base class for components that get a process-wide integer identity and a name that follows their
 * site. The constructor takes the next identifier from a shared counter. GetHashCode returns that
 * identifier, and Equals compares hash codes, so identity rather than state decides equality.
 * Setting Name renames the site if there is one, stores the value and raises PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace Core.Component.Api.ComponentModel
{
    #region Using Statements

    #endregion

    public abstract class RootComponent : System.ComponentModel.Component, INotifyPropertyChanged
    {
        private readonly int m_UniqueIdentifier;
        private string m_Name;

        protected RootComponent()
        {
            m_Name = string.Empty;

            m_UniqueIdentifier = UniqueIdentifier.GetUniqueIdentifier();
        }

        [PeldevioBrowsable(false)]
        public event PropertyChangedEventHandler PropertyChanged;

        [PeldevioDisplayName("Property_Name")]
        public virtual string Name
        {
            // When the component is sited, the site's name takes precedence over the stored field.
            get
            {
                if (Site != null)
                {
                    return Site.Name;
                }
                return m_Name;
            }
            set
            {
                // The no-change check reads the stored field, not the site. Setting an unchanged
                // value raises no event.
                if (m_Name == value)
                {
                    return;
                }

                if (Site != null)
                {
                    Site.Name = value;
                }

                m_Name = value;

                FirePropertyChanged("Name");
            }
        }

        protected void FirePropertyChanged(string propertyChanged)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyChanged));
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            return GetHashCode() == obj.GetHashCode();
        }

        public override int GetHashCode()
        {
            return m_UniqueIdentifier;
        }

        //Threadsafe generator of hashcodes.
        private static class UniqueIdentifier
        {
            public static int GetUniqueIdentifier()
            {
                // Interlocked.Increment keeps identifiers distinct across threads. The first
                // identifier is Int32.MinValue + 1, and the counter wraps after Int32.MaxValue, so
                // identifiers repeat after about 4.29 billion instances.
                return Interlocked.Increment(ref m_Identifier);
            }

            private static int m_Identifier = Int32.MinValue;
        }
    }
}
