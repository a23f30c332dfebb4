using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Marks a property whose binding is not shown as a dynamics.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public sealed class BindingIsNotDynamicsAttribute : Attribute
    {
    }
}
