namespace System.Runtime.CompilerServices
{
    using System;

    /// <summary>
    /// A ref safety rules attribute.
    /// </summary>
    [System.AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    internal sealed class RefSafetyRulesAttribute :
        System.Attribute
    {
        /// <summary>
        /// The version.
        /// </summary>
        public readonly int Version;

        #region  Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RefSafetyRulesAttribute"/> class.
        /// </summary>
        /// <param name="version">
        /// The version.
        /// </param>
        public RefSafetyRulesAttribute(int version)
        {
            this.Version = version;
        }

        #endregion
    }
}
