using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Suppress Auditrail logging at the Audit server, for the given control
    /// </summary>
    [AttributeUsage( AttributeTargets.All,
                     Inherited = true,
                     AllowMultiple = true )]
    public class SuppressAuditTrailloggingAttribute : Attribute
    {
        /// <summary>
        /// Constructor of the SuppressAuditTrailloggingAttribute class.
        /// </summary>
        public SuppressAuditTrailloggingAttribute()
        { }               
    }
}
