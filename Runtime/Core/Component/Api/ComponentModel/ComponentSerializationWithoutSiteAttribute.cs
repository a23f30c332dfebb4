/*
 * Marker attribute for classes. It holds no data, so only its presence on a type carries meaning.
 */
using System;

namespace Core.Component.Api.ComponentModel
{
    #region Using Statements

    #endregion

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ComponentSerializationWithoutSiteAttribute : Attribute
    {
        public ComponentSerializationWithoutSiteAttribute()
        {
        }
    }
}
