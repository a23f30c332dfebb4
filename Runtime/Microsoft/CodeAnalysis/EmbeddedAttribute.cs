namespace Microsoft.CodeAnalysis
{
    using System;

    /// <summary>
    /// An embedded attribute.
    /// </summary>
    internal sealed class EmbeddedAttribute :
        System.Attribute
    {
        #region  Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EmbeddedAttribute"/> class.
        /// </summary>
        public EmbeddedAttribute()
        {
        }

        #endregion
    }
}
