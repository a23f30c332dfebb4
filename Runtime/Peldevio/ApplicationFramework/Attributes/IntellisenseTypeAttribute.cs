using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Custom attribute that indicates if you should display a replacement type in class browser.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface,  
                    AllowMultiple = false )]
    public sealed class IntellisenseTypeAttribute : Attribute
    {        
        /// <summary>
        /// Constructor of <see cref="IntellisenseTypeAttribute"/> class.
        /// </summary>
        /// <param name="replacementType">Custom type that is replacement.</param>
        public IntellisenseTypeAttribute( Type replacementType )
        {
            // The type is stored as given and may be null; it is not checked to be related to the
            // decorated class or interface.
            this.ReplacementType = replacementType;
        }

        /// <summary>
        /// Gets a value indicating custom type that is replacement.
        /// </summary>
        public Type ReplacementType { get; private set; }
    }
}
