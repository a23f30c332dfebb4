/*
 * Marker attribute with no data. A class takes at most one, and subclasses do not inherit it.
 */
using System;

namespace Core.Component.Api.ComponentModel
{
    #region Using Statements

    #endregion

    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public sealed class NotRenamableAttribute : Attribute
    {
        public NotRenamableAttribute()
        {
        }
    }
}
