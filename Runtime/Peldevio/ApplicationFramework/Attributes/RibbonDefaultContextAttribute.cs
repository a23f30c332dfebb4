using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Specifies the default display context when a application is opened.
    /// </summary>
    /// <remarks>
    /// A value of null or empty specifies that the default display context should be empty.
    /// </remarks>
    [AttributeUsage( AttributeTargets.All,
                     Inherited = true,
                     AllowMultiple = false )]
    public sealed class RibbonDefaultContextAttribute : Attribute
    {
        private readonly string m_DefaultContext;        

        /// <summary>
        /// Constructor of RibbonDefaultContextAttribute class.
        /// </summary>
        /// <param name="defaultContext">Default display context.</param>
        public RibbonDefaultContextAttribute(string defaultContext)
        {
            // Null or empty is kept as given and means the default context is empty, so it is not
            // validated.
            m_DefaultContext = defaultContext;            
        }

        /// <summary>
        /// Gets the default display context when an application is opened.
        /// </summary>
        /// <remarks>
        /// Empty or null string indicates that the default context shall be empty.
        /// </remarks>
        public string DefaultContext
        {
            // Readers should treat null and empty the same, as no default context.
            get { return m_DefaultContext; }            
        }
    }
}
