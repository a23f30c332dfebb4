using System;

namespace Peldevio.ApplicationFramework.Attributes
{

    /// <summary>
    /// Instructs the underlying framework or tags that a type
    /// should not been renamed during a rename operation.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited=false, AllowMultiple=false)]
    public sealed class NotRenamableAttribute : System.Attribute
    {

        /// <summary>
        /// Instantiate the NotRenamableAttribute
        /// </summary>
        public NotRenamableAttribute()
        {}
    
    }

}
