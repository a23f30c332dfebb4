/*
 * A marker attribute for classes only, with no data or behaviour.
 */
using System;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ElementHelperExcludeGroupsFromFullNameAttribute : Attribute
    {
    }
}
