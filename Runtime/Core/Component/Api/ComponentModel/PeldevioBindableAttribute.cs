using System;

namespace Core.Component.Api.ComponentModel
{
    #region Using Statements

    #endregion

    public enum PeldevioBindingDirection
    {
        OneWay,
        TwoWay,
        /// <summary>Not bound.</summary>
        None,
        /// <summary>Only read from: the property is the source of its bindings.</summary>
        Source,
        /// <summary>Bound to a real-time data item, updated on every change.</summary>
        Realtime,
        /// <summary>Bound both ways: read from the data source and written back to it.</summary>
        Mixed
    }

    /// <summary>
    /// Property-only and single-use. There is no Equals override, so instances compare by
    /// Attribute's default field comparison, which here means by Direction.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class PeldevioBindableAttribute : Attribute
    {
        private readonly PeldevioBindingDirection m_Direction;

        public PeldevioBindableAttribute(PeldevioBindingDirection direction)
        {
            m_Direction = direction;
        }

        public PeldevioBindingDirection Direction
        {
            get { return m_Direction; }
        }
    };
}
